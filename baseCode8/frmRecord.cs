using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// The record form of a table object, laid out from its design: the visible fields in their
    /// groups, with their custom labels; required fields are marked "*" and checked on save.
    /// </summary>
    internal class frmRecord : baseDlg
    {
        /// <summary>
        /// Only fields marked visible get an editor, so hidden fields keep the values loaded into
        /// _row when it is saved.
        /// </summary>
        private readonly objTbl _tbl;
        private DataRow _row;
        private readonly Dictionary<string, Control> _editors = new Dictionary<string, Control>();

        /// <summary>
        /// An empty keyId, or one that finds no row, starts from a blank row built from the table's
        /// field names and types.
        /// </summary>
        internal frmRecord(objTbl tbl, string keyId)
        {
            _tbl = tbl;
            Name = "frmRecord" + tbl._tableName;
            Text = tbl._formTitle + (keyId.Length == 0 ? " (new record)" : "");
            Size = new Size(480, 560);
            _row = keyId.Length > 0 ? tbl.ReadDataRow(keyId, "", "", false) : null;
            if (_row == null)
            {
                string names = tbl._fldNames, types = tbl._fldTypes;
                _row = mData.CreateEmptyTable(ref names, ref types, tbl._tableName, true).Rows[0];
            }
            var grid = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            var scroller = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            scroller.Controls.Add(grid);
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // The design strings are parallel '|' lists: entry i of each belongs to field i, and
            // each needs at least as many entries as _fldNames.
            string[] fields = tbl._fldNames.Split('|'), ctrls = tbl._fldControls.Split('|'), labels = tbl._fldLabels.Split('|');
            string[] visible = tbl._fldVisible.Split('|'), groups = tbl._fldGroups.Split('|'), required = tbl._fldRequired.Split('|');
            string group = null;
            for (int i = 0; i < fields.Length; i++)
            {
                if (visible[i] != "x")
                    continue;
                // A heading is added whenever the group changes between consecutive visible
                // fields, so groups "A|A|B|A" give headings A, B, A.
                if (groups[i] != group)
                {
                    group = groups[i];
                    var head = new Label { Text = group, AutoSize = true, Font = new Font(Font, FontStyle.Bold), Margin = new Padding(0, 10, 0, 2) };
                    grid.Controls.Add(head);
                    grid.SetColumnSpan(head, 2);
                }
                // With no custom label the field name is shown with spaces, so "First_Name" reads
                // "First Name"; required fields get " *".
                grid.Controls.Add(new Label { Text = (labels[i].Length > 0 ? labels[i] : fields[i].Replace("_", " ")) + (required[i] == "x" ? " *" : ""), AutoSize = true, Anchor = AnchorStyles.Left });
                Control ed;
                string value = _row[fields[i]].ToString();
                switch (ctrls[i])
                {
                    case "chk":
                        // Check boxes hold "Yes"/"No" text, and any stored value but "Yes" shows
                        // unchecked.
                        ed = new CheckBox { Checked = value == "Yes" };
                        break;
                    case "cbo-as":
                    case "cbo-st":
                        // DropDown lets the user type a value that is not in the list, and Text is
                        // set after the items so a stored value outside the list still shows.
                        var cbo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
                        ArrayList items = ctrls[i] == "cbo-st" ? gText.GenerateStateList(false) : gBase.SysLookupsCustomSetting(gBase.LKUP_FILLIST, tbl._tableName, fields[i]);
                        if (items != null)
                            cbo.Items.AddRange(items.ToArray());
                        cbo.Text = value;
                        ed = cbo;
                        break;
                    default:
                        ed = new TextBox { Text = value, Multiline = ctrls[i] == "memo", Height = ctrls[i] == "memo" ? 60 : 20 };
                        break;
                }
                ed.Name = fields[i];
                ed.Dock = DockStyle.Fill;
                grid.Controls.Add(ed);
                _editors[fields[i]] = ed;
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            var btnSave = new Button { Text = "Save" };
            btnSave.Click += btnSave_Click;
            buttons.Controls.Add(btnClose);
            buttons.Controls.Add(btnSave);
            Controls.Add(scroller);
            Controls.Add(buttons);
            CancelButton = btnClose;
        }

        /// <summary>
        /// Walks the fields in design order and stops at the first empty required one. Fields
        /// before it are already copied into _row, but nothing is saved.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            string[] fields = _tbl._fldNames.Split('|'), labels = _tbl._fldLabels.Split('|'), required = _tbl._fldRequired.Split('|');
            for (int i = 0; i < fields.Length; i++)
            {
                Control ed;
                if (!_editors.TryGetValue(fields[i], out ed))
                    continue;
                // Text is trimmed, and a check box always yields "Yes" or "No", so it never fails
                // the required check.
                string value = ed is CheckBox ? (((CheckBox)ed).Checked ? "Yes" : "No") : ed.Text.Trim();
                if (required[i] == "x" && value.Length == 0)
                {
                    MessageBox.Show("Please enter the " + (labels[i].Length > 0 ? labels[i] : fields[i]) + ".", "Required Field", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    ed.Focus();
                    return;
                }
                double num;
                // Double columns take 0 when the text does not parse, so "" or "abc" is stored as
                // 0.
                if (_row.Table.Columns[fields[i]].DataType == typeof(double))
                    _row[fields[i]] = double.TryParse(value, out num) ? num : 0d;
                else
                    _row[fields[i]] = value;
            }
            // The form closes with OK only when the save reports a count above zero; otherwise it
            // stays open.
            if (_tbl.SaveDataRow(ref _row, true, true, false) > 0)
                DialogResult = DialogResult.OK;
        }
    }
}
