/*
 * Edits how a form's fields appear. Each grid row holds one field's read-only name, group and
 * default label, plus an editable label and visible and required check boxes.
 * LoadFormEditorControls fills the grid from parallel pipe lists and must run before either button
 * is used, since Defaults indexes the default arrays it stores. Save joins each column back into a
 * pipe list, writes labels, visible and required settings in that order, closes the table's app
 * object and raises _OptionsUpdated. Any cell change raises _IsChanged(true) and enables Save;
 * loading and a successful save reset it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// Form-field editor: one row per field of a form with its group, default and custom label, and
    /// the visible and required flags. Saves the form's custom settings itself, then raises
    /// _OptionsUpdated; raises _IsChanged when its edits are pending or saved.
    /// </summary>
    internal class ctrlCustomOpts : UserControl
    {
        internal delegate void _IsChangedEventHandler(bool hasChanges);
        /// <summary>
        /// The field names and the label and visible lists are pipe lists in row order. The
        /// required settings are not passed to listeners.
        /// </summary>
        internal delegate void _OptionsUpdatedEventHandler(bool settingsWereUpdated, string tableName, string sectionTag, string fldNames, string customLabels, string customVisible);

        internal event _IsChangedEventHandler _IsChanged;
        internal event _OptionsUpdatedEventHandler _OptionsUpdated;

        internal readonly Label lblTitle = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
        internal readonly DataGridView dgvFields = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, SelectionMode = DataGridViewSelectionMode.CellSelect };
        internal readonly Button btnSaveOpts = new Button { Text = "Save Form Settings", Width = 130, Enabled = false };
        internal readonly Button btnDefaults = new Button { Text = "Defaults", Width = 90 };

        /// <summary>
        /// Table, section and field names are kept from the last load, so a save writes under the
        /// same table and section.
        /// </summary>
        private string _tableName = "";
        private string _sectionTag = "";
        private string _fldNames = "";
        /// <summary>
        /// Per-row defaults split from the loaded lists, indexed by row number when Defaults is
        /// clicked.
        /// </summary>
        private string[] _labelsDef, _visibleDef, _requiredDef;
        /// <summary>
        /// True while rows are being loaded, so SetChanged ignores any change events raised then.
        /// </summary>
        private bool _isLoading;

        internal ctrlCustomOpts()
        {
            dgvFields.Columns.Add(new DataGridViewTextBoxColumn { Name = "colField", HeaderText = "Field", ReadOnly = true, FillWeight = 110 });
            dgvFields.Columns.Add(new DataGridViewTextBoxColumn { Name = "colGroup", HeaderText = "Group", ReadOnly = true, FillWeight = 70 });
            dgvFields.Columns.Add(new DataGridViewTextBoxColumn { Name = "colDefault", HeaderText = "Default Label", ReadOnly = true, FillWeight = 100 });
            dgvFields.Columns.Add(new DataGridViewTextBoxColumn { Name = "colLabel", HeaderText = "Label", FillWeight = 110 });
            dgvFields.Columns.Add(new DataGridViewCheckBoxColumn { Name = "colVisible", HeaderText = "Visible", FillWeight = 45 });
            dgvFields.Columns.Add(new DataGridViewCheckBoxColumn { Name = "colRequired", HeaderText = "Required", FillWeight = 50 });
            // Commits a check-box click at once; otherwise CellValueChanged would fire only when
            // the cell is left.
            dgvFields.CurrentCellDirtyStateChanged += (s, e) => { if (dgvFields.IsCurrentCellDirty) dgvFields.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            dgvFields.CellValueChanged += (s, e) => SetChanged(true);
            btnSaveOpts.Click += btnSaveOpts_Click;
            btnDefaults.Click += btnDefaults_Click;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnSaveOpts);
            buttons.Controls.Add(btnDefaults);
            Controls.Add(dgvFields);
            Controls.Add(buttons);
            Controls.Add(lblTitle);
        }

        /// <summary>Fills the editor with a form's fields; all lists are parallel pipe lists.</summary>
        internal void LoadFormEditorControls(string fldNames, string fldLabelsDef, string fldVisibleDef, string fldGroups, string fldRequiredDef, string fldLabels, string fldVisible, string fldRequired, string tableName, string sectionTag, string formTitle)
        {
            _isLoading = true;
            try
            {
                _tableName = tableName;
                _sectionTag = sectionTag;
                _fldNames = fldNames;
                _labelsDef = fldLabelsDef.Split('|');
                _visibleDef = fldVisibleDef.Split('|');
                _requiredDef = fldRequiredDef.Split('|');
                // Every list needs at least as many entries as there are names. If one is shorter,
                // indexing throws IndexOutOfRangeException part way, leaving the grid partly
                // filled, and finally still clears _isLoading.
                string[] names = fldNames.Split('|'), groups = fldGroups.Split('|'), labels = fldLabels.Split('|'), visible = fldVisible.Split('|'), required = fldRequired.Split('|');
                lblTitle.Text = formTitle + " Form";
                dgvFields.Rows.Clear();
                // Only an exact "x" counts as checked. Example: visible "x||x" gives checked,
                // unchecked, checked for three fields.
                for (int i = 0; i < names.Length; i++)
                    dgvFields.Rows.Add(names[i], groups[i], _labelsDef[i], labels[i], visible[i] == "x", required[i] == "x");
            }
            finally
            {
                _isLoading = false;
            }
            // Runs after finally has cleared _isLoading, so it takes effect: Save is disabled and
            // listeners hear that no changes are pending.
            SetChanged(false);
        }

        private void SetChanged(bool hasChanges)
        {
            if (_isLoading)
                return;
            btnSaveOpts.Enabled = hasChanges;
            _IsChanged?.Invoke(hasChanges);
        }

        private string Column(string colName, bool asFlag)
        {
            var values = new string[dgvFields.Rows.Count];
            for (int i = 0; i < values.Length; i++)
            {
                object v = dgvFields.Rows[i].Cells[colName].Value;
                // Flags become "x" or empty. Text has "|" replaced by "/" and is trimmed, so one
                // cell cannot split the list. Example: labels "Name" and " A|B " join to
                // "Name|A/B"; a null cell gives an empty entry.
                values[i] = asFlag ? (v is bool && (bool)v ? "x" : "") : Convert.ToString(v).Replace("|", "/").Trim();
            }
            return string.Join("|", values);
        }

        private void btnSaveOpts_Click(object sender, EventArgs e)
        {
            // Commits a label cell still being typed in, so its text is included in the save.
            dgvFields.EndEdit();
            string labels = Column("colLabel", false), visible = Column("colVisible", true), required = Column("colRequired", true);
            // The && chain stops at the first failed write, so any settings after it are not
            // saved.
            bool saved = gBase.SysSaveCustomSetting(gBase.LKUP_FRMLABELS, _tableName, "", _sectionTag, new ArrayList { labels })
                && gBase.SysSaveCustomSetting(gBase.LKUP_FRMVISIBLE, _tableName, "", _sectionTag, new ArrayList { visible })
                && gBase.SysSaveCustomSetting(gBase.LKUP_FRMREQUIRED, _tableName, "", _sectionTag, new ArrayList { required });
            if (!saved)
                MessageBox.Show("The form settings were not saved.", "Unknown Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The app object is closed and _OptionsUpdated is raised whether or not the save
            // succeeded; listeners receive the result flag.
            gBase.CloseAppObject(_tableName);
            _OptionsUpdated?.Invoke(saved, _tableName, _sectionTag, _fldNames, labels, visible);
            // On failure the edits stay pending and Save stays enabled.
            if (saved)
                SetChanged(false);
        }

        /// <summary>
        /// Puts each row back to the defaults from the last load. These cell writes raise
        /// CellValueChanged, so the editor becomes changed and Save must still be pressed to store
        /// them.
        /// </summary>
        private void btnDefaults_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < dgvFields.Rows.Count; i++)
            {
                dgvFields.Rows[i].Cells["colLabel"].Value = _labelsDef[i];
                dgvFields.Rows[i].Cells["colVisible"].Value = _visibleDef[i] == "x";
                dgvFields.Rows[i].Cells["colRequired"].Value = _requiredDef[i] == "x";
            }
        }
    }
}
