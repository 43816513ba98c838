using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// Users maintenance: the users of the security table, their administrator and active flags.
    /// </summary>
    internal class frmSecurity : baseDlg
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToDeleteRows = true };
        private readonly DataTable _users;

        internal frmSecurity()
        {
            Text = "Users";
            Size = new Size(460, 360);
            _users = gData.Fill(mData.CurrentConnectionString, "SELECT KeyID, User_Name, Is_Admin, IsActive FROM " + gBase._tblSysSecurity + " WHERE IsDeleted = 'No' ORDER BY User_Name");
            // New grid rows start with an empty KeyID, which gets a GUID on save, and are
            // non-admin and active.
            _users.Columns["KeyID"].DefaultValue = "";
            _users.Columns["Is_Admin"].DefaultValue = "No";
            _users.Columns["IsActive"].DefaultValue = "Yes";
            _grid.DataSource = _users;
            // Runs after every binding pass so the KeyID column stays hidden.
            _grid.DataBindingComplete += (s, e) => _grid.Columns["KeyID"].Visible = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            var btnSave = new Button { Text = "Save" };
            btnSave.Click += btnSave_Click;
            buttons.Controls.Add(btnClose);
            buttons.Controls.Add(btnSave);
            Controls.Add(_grid);
            Controls.Add(buttons);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits the pending cell and row edit so the last typed change is in _users
                // before its rows are walked.
                _grid.EndEdit();
                BindingContext[_users].EndCurrentEdit();
                string con = mData.CurrentConnectionString;
                foreach (DataRow row in _users.Rows)
                {
                    // A deleted row exposes only its Original values. It is marked IsDeleted =
                    // 'Yes' rather than removed.
                    if (row.RowState == DataRowState.Deleted)
                        gData.Execute(con, "UPDATE " + gBase._tblSysSecurity + " SET IsDeleted = 'Yes' WHERE KeyID = @p0", row["KeyID", DataRowVersion.Original]);
                    else if (row.RowState != DataRowState.Unchanged && row["User_Name"].ToString().Trim().Length > 0)
                    {
                        if (row["KeyID"].ToString().Length == 0)
                            row["KeyID"] = Guid.NewGuid().ToString();
                        // Is_Admin is "Yes" only when exactly "Yes", and IsActive is "No" only
                        // when exactly "No". Rows with a blank user name are never written.
                        gData.Execute(con, "INSERT OR REPLACE INTO " + gBase._tblSysSecurity + " (KeyID, User_Name, Is_Admin, IsDeleted, IsActive) VALUES (@p0, @p1, @p2, 'No', @p3)", row["KeyID"], row["User_Name"].ToString().Trim(), row["Is_Admin"].ToString() == "Yes" ? "Yes" : "No", row["IsActive"].ToString() == "No" ? "No" : "Yes");
                    }
                }
                // Row states are accepted only after every write. After an exception they stay
                // pending and a later save sends them again, while writes already made remain.
                _users.AcceptChanges();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
        }
    }
}
