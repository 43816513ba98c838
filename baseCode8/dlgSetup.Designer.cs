using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.VisualBasic;

namespace baseCode8
{
    internal partial class dlgSetup : baseDlg
    {
        private IContainer components;

        private Label _Label43, _lblLocation_Group, _lblLocation_Name, _Label7, _Label9, _Label1, _Label2, _Label4, _Label6, _Label10, _Label11, _lblChg1, _lblChg2, _lblChg3, _Label8, _lblFormTitle;
        private ListBox _Location_Name, _Location_Group;
        private Button _btnLocation_Name, _btnLocation_Group, _btnSaveContact, _btnClearSettings, _btnPreview, _btnLists;
        private TableLayoutPanel _TableLayoutPanel3, _pnlFormDesigner;
        private TextBox _txtFirstName, _txtLastName, _txtCompanyName, _txtAddress, _txtEmail, _txtCity, _txtZip, _txtPhone, _txtCountry;
        private ComboBox _cboState, _cboFormName;
        private TabPage _TabPage2;
        private ctrlCustomOpts _CtrlCustomOpts1;
        private ContextMenuStrip _mnuLists;
        private ToolStripMenuItem _miMoveUp, _miMoveDown, _miListCopy, _miListPaste;
        private ToolStripSeparator _sepList1;

        private ComboBox _cboVersion;
        private TextBox _txtVersion;
        private Button _btnVersion, _btnBrowse, _btnSecurity, _btnReportSettings, _btnOK, _btnCancel;
        private CheckBox _chkSecurityEnable, _chkSecurityWinLogin;
        private Label _lblWebAddress, _lblSupport;
        private TabControl _TabControl1;
        internal Panel pnlLists, pnlSQLServer;
        internal TabPage TabPage1, TabPage3, TabPage4, TabPage5;
        internal Label lblHelp;

        // Table names: their order is the order of the cboFormName items.
        private List<string> _listTables;
        private string _contactsTblName = "Contacts";
        private string _contactNotesTblName = "Contact_Notes";
        private string _inventoryTblName = "Inventory";
        private string _inventoryItmsTblName = "Inventory_Items";
        // Pick-list fields of each table: the names of the list boxes in pnlLists.
        private string _contactListFields = "Contact_Type|Phone_Type";
        private string _contactNotesListFields = "Communication_Type";
        private string _inventoryListFields = "Current_Status|Location_Name|Location_Group";
        private string _inventoryItmsListFields = "Stock_Type|Unit_Type";
        private string[] _contactFields, _contactLabels, _contactVisible;
        private string[] _contactNotesFields, _contactNotesLabels, _contactNotesVisible;
        private string[] _inventoryFields, _inventoryLabels, _inventoryVisible;
        private string[] _inventoryItmsFields, _inventoryItmsLabels, _inventoryItmsVisible;
        private bool _generalChanged, _contactsChanged, _contactNotesChanged, _inventoryChanged, _inventoryItmsChanged, _isClosing, _isLoaded;
        private int _versionToRun;
        private Color _backcolorDark;
        // The list box the pick-list menu was opened on (Mono's ContextMenuStrip leaves SourceControl null).
        private ListBox _menuListBox;

        internal dlgSetup()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        internal virtual ComboBox cboVersion
        {
            get { return _cboVersion; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboVersion != null)
                {
                    _cboVersion.DropDownClosed -= cboVersion_DropDownClosed;
                    _cboVersion.SelectedIndexChanged -= Version_Changed;
                }
                _cboVersion = value;
                if (_cboVersion != null)
                {
                    _cboVersion.DropDownClosed += cboVersion_DropDownClosed;
                    _cboVersion.SelectedIndexChanged += Version_Changed;
                }
            }
        }

        internal virtual TextBox txtVersion
        {
            get { return _txtVersion; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtVersion != null)
                    _txtVersion.TextChanged -= Version_Changed;
                _txtVersion = value;
                if (_txtVersion != null)
                    _txtVersion.TextChanged += Version_Changed;
            }
        }

        internal virtual Button btnVersion
        {
            get { return _btnVersion; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnVersion != null)
                {
                    _btnVersion.Click -= btnVersion_Click;
                    _btnVersion.EnabledChanged -= SaveButtons_EnabledChanged;
                }
                _btnVersion = value;
                if (_btnVersion != null)
                {
                    _btnVersion.Click += btnVersion_Click;
                    _btnVersion.EnabledChanged += SaveButtons_EnabledChanged;
                }
            }
        }

        internal virtual Button btnBrowse
        {
            get { return _btnBrowse; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnBrowse != null)
                    _btnBrowse.Click -= btnBrowse_Click;
                _btnBrowse = value;
                if (_btnBrowse != null)
                    _btnBrowse.Click += btnBrowse_Click;
            }
        }

        internal virtual CheckBox chkSecurityEnable
        {
            get { return _chkSecurityEnable; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_chkSecurityEnable != null)
                    _chkSecurityEnable.CheckedChanged -= chkSecurity_CheckedChanged;
                _chkSecurityEnable = value;
                if (_chkSecurityEnable != null)
                    _chkSecurityEnable.CheckedChanged += chkSecurity_CheckedChanged;
            }
        }

        internal virtual CheckBox chkSecurityWinLogin
        {
            get { return _chkSecurityWinLogin; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_chkSecurityWinLogin != null)
                    _chkSecurityWinLogin.CheckedChanged -= chkSecurity_CheckedChanged;
                _chkSecurityWinLogin = value;
                if (_chkSecurityWinLogin != null)
                    _chkSecurityWinLogin.CheckedChanged += chkSecurity_CheckedChanged;
            }
        }

        internal virtual Button btnSecurity
        {
            get { return _btnSecurity; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSecurity != null)
                {
                    _btnSecurity.Click -= btnSecurity_Click;
                    _btnSecurity.EnabledChanged -= SaveButtons_EnabledChanged;
                }
                _btnSecurity = value;
                if (_btnSecurity != null)
                {
                    _btnSecurity.Click += btnSecurity_Click;
                    _btnSecurity.EnabledChanged += SaveButtons_EnabledChanged;
                }
            }
        }

        internal virtual Button btnReportSettings
        {
            get { return _btnReportSettings; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnReportSettings != null)
                    _btnReportSettings.Click -= btnReportSettings_Click;
                _btnReportSettings = value;
                if (_btnReportSettings != null)
                    _btnReportSettings.Click += btnReportSettings_Click;
            }
        }

        internal virtual Label lblWebAddress
        {
            get { return _lblWebAddress; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_lblWebAddress != null)
                    _lblWebAddress.Click -= lblWebAddress_Click;
                _lblWebAddress = value;
                if (_lblWebAddress != null)
                    _lblWebAddress.Click += lblWebAddress_Click;
            }
        }

        internal virtual Label lblSupport
        {
            get { return _lblSupport; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_lblSupport != null)
                    _lblSupport.Click -= lblSupport_Click;
                _lblSupport = value;
                if (_lblSupport != null)
                    _lblSupport.Click += lblSupport_Click;
            }
        }

        internal virtual Button btnOK
        {
            get { return _btnOK; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnOK != null)
                    _btnOK.Click -= btnOK_Click;
                _btnOK = value;
                if (_btnOK != null)
                    _btnOK.Click += btnOK_Click;
            }
        }

        internal virtual Button btnCancel
        {
            get { return _btnCancel; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCancel != null)
                    _btnCancel.Click -= btnCancel_Click;
                _btnCancel = value;
                if (_btnCancel != null)
                    _btnCancel.Click += btnCancel_Click;
            }
        }

        internal virtual TabControl TabControl1
        {
            get { return _TabControl1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_TabControl1 != null)
                    _TabControl1.SelectedIndexChanged -= TabControl1_SelectedIndexChanged;
                _TabControl1 = value;
                if (_TabControl1 != null)
                    _TabControl1.SelectedIndexChanged += TabControl1_SelectedIndexChanged;
            }
        }

        private void InitializeComponent()
        {
            components = new Container();
            SuspendLayout();
            Name = "dlgSetup";
            Text = "Setup Wizard";
            ClientSize = new Size(800, 560);
            MinimumSize = new Size(760, 520);
            MaximizeBox = false;

            // ---- Our company
            TabPage1 = new TabPage("Our Company") { Name = "TabPage1", Padding = new Padding(8), Tag = "Enter the name and address of your company. 'Save Company Info' stores it as the owner contact; imported inventory is assigned to it." };
            TableLayoutPanel3 = new TableLayoutPanel { Name = "TableLayoutPanel3", ColumnCount = 2, RowCount = 10, Location = new Point(12, 12), Size = new Size(460, 280) };
            for (int r = 0; r < 10; r++)
                TableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
            TableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            TableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Label1 = NewLabel("Label1", "First Name");
            Label2 = NewLabel("Label2", "Last Name");
            Label4 = NewLabel("Label4", "Company Name");
            Label6 = NewLabel("Label6", "Street Address");
            Label7 = NewLabel("Label7", "City");
            Label9 = NewLabel("Label9", "State");
            Label10 = NewLabel("Label10", "Zip Code");
            Label11 = NewLabel("Label11", "Country");
            Label43 = NewLabel("Label43", "Phone");
            txtFirstName = new TextBox { Name = "txtFirstName" };
            txtLastName = new TextBox { Name = "txtLastName" };
            txtCompanyName = new TextBox { Name = "txtCompanyName" };
            txtAddress = new TextBox { Name = "txtAddress" };
            txtCity = new TextBox { Name = "txtCity" };
            cboState = new ComboBox { Name = "cboState", DropDownStyle = ComboBoxStyle.DropDown };
            txtZip = new TextBox { Name = "txtZip" };
            txtCountry = new TextBox { Name = "txtCountry" };
            txtPhone = new TextBox { Name = "txtPhone" };
            txtEmail = new TextBox { Name = "txtEmail" };
            Control[] contactRows = { Label1, txtFirstName, Label2, txtLastName, Label4, txtCompanyName, Label6, txtAddress, Label7, txtCity, Label9, cboState, Label10, txtZip, Label11, txtCountry, Label43, txtPhone, NewLabel("lblEmail", "E-mail"), txtEmail };
            foreach (Control c in contactRows)
            {
                if (!(c is Label))
                    c.Dock = DockStyle.Fill;
                TableLayoutPanel3.Controls.Add(c);
            }
            btnSaveContact = new Button { Name = "btnSaveContact", Text = "Save Company Info", Location = new Point(142, 300), Size = new Size(150, 26) };
            TabPage1.Controls.AddRange(new Control[] { TableLayoutPanel3, btnSaveContact });

            // ---- Pick lists: label lbl<Field>, Add button btn<Field>, list box <Field> as direct children of pnlLists
            TabPage3 = new TabPage("Drop-Down Lists") { Name = "TabPage3", Padding = new Padding(4), Tag = "Values offered by the drop-down lists of the forms. 'Add' adds a value; double-click a value to change or remove it; right-click to copy or paste a list." };
            pnlLists = new Panel { Name = "pnlLists", Dock = DockStyle.Fill, AutoScroll = true };
            btnLists = new Button { Name = "btnLists", BackColor = Color.WhiteSmoke, ForeColor = SystemColors.ControlText, Visible = false };
            mnuLists = new ContextMenuStrip(components) { Name = "mnuLists" };
            miMoveUp = new ToolStripMenuItem("Move Up") { Name = "miMoveUp", Visible = false };
            miMoveDown = new ToolStripMenuItem("Move Down") { Name = "miMoveDown", Visible = false };
            sepList1 = new ToolStripSeparator { Name = "sepList1", Visible = false };
            miListCopy = new ToolStripMenuItem("Copy List") { Name = "miListCopy" };
            miListPaste = new ToolStripMenuItem("Paste into List") { Name = "miListPaste" };
            mnuLists.Items.AddRange(new ToolStripItem[] { miMoveUp, miMoveDown, sepList1, miListCopy, miListPaste });
            string[] listFields = (_contactListFields + "|" + _contactNotesListFields + "|" + _inventoryListFields + "|" + _inventoryItmsListFields).Split('|');
            for (int i = 0; i < listFields.Length; i++)
            {
                string fld = listFields[i];
                int x = 8 + (i % 4) * 186, y = 8 + (i / 4) * 214;
                var lbl = new Label { Name = "lbl" + fld, Text = fld.Replace("_", " "), Location = new Point(x, y + 4), Size = new Size(118, 18) };
                var btn = new Button { Name = "btn" + fld, Text = "Add", Location = new Point(x + 122, y), Size = new Size(52, 23), BackColor = btnLists.BackColor };
                var lst = new ListBox { Name = fld, Location = new Point(x, y + 26), Size = new Size(174, 172), IntegralHeight = false };
                if (("|" + _contactListFields + "|" + _contactNotesListFields + "|").Contains("|" + fld + "|"))
                    btn.Click += ContactsAddItem;
                else
                    btn.Click += InventorysAddItem;
                pnlLists.Controls.AddRange(new Control[] { lbl, btn, lst });
                if (fld == "Location_Name")
                {
                    lblLocation_Name = lbl;
                    btnLocation_Name = btn;
                    Location_Name = lst;
                }
                else if (fld == "Location_Group")
                {
                    lblLocation_Group = lbl;
                    btnLocation_Group = btn;
                    Location_Group = lst;
                }
            }
            TabPage3.Controls.AddRange(new Control[] { pnlLists, btnLists });

            // ---- Form designer
            TabPage2 = new TabPage("Form Designer") { Name = "TabPage2", Padding = new Padding(4), Tag = "Choose a form, then change the labels of its fields, which fields are shown and which are required, and save. 'Preview' opens the form as it will look." };
            pnlFormDesigner = new TableLayoutPanel { Name = "pnlFormDesigner", Dock = DockStyle.Fill, ColumnCount = 7, RowCount = 3 };
            pnlFormDesigner.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            pnlFormDesigner.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            pnlFormDesigner.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            lblFormTitle = new Label { Name = "lblFormTitle", Text = "Customize the fields of a form", AutoSize = true, Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold), Margin = new Padding(3, 3, 3, 6) };
            Label8 = NewLabel("Label8", "Form:");
            cboFormName = new ComboBox { Name = "cboFormName", DropDownStyle = ComboBoxStyle.DropDownList, Width = 170 };
            btnPreview = new Button { Name = "btnPreview", Text = "Preview", Size = new Size(80, 24) };
            btnClearSettings = new Button { Name = "btnClearSettings", Text = "Clear All Settings", Size = new Size(120, 24) };
            lblChg1 = new Label { Name = "lblChg1", Text = "*", AutoSize = true, ForeColor = Color.Red, Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold), Visible = false, Anchor = AnchorStyles.Left };
            lblChg2 = new Label { Name = "lblChg2", Text = "Unsaved changes", AutoSize = true, ForeColor = Color.Red, Visible = false, Anchor = AnchorStyles.Left };
            lblChg3 = new Label { Name = "lblChg3", Text = "(Save Form Settings)", AutoSize = true, ForeColor = Color.DimGray, Visible = false, Anchor = AnchorStyles.Left };
            CtrlCustomOpts1 = new ctrlCustomOpts { Name = "CtrlCustomOpts1", Dock = DockStyle.Fill };
            pnlFormDesigner.Controls.Add(lblFormTitle, 0, 0);
            pnlFormDesigner.SetColumnSpan(lblFormTitle, 7);
            pnlFormDesigner.Controls.AddRange(new Control[] { Label8, cboFormName, btnPreview, btnClearSettings, lblChg1, lblChg2, lblChg3 });
            pnlFormDesigner.Controls.Add(CtrlCustomOpts1, 0, 2);
            pnlFormDesigner.SetColumnSpan(CtrlCustomOpts1, 7);
            TabPage2.Controls.Add(pnlFormDesigner);

            // ---- Import of an old version's database
            TabPage4 = new TabPage("Import") { Name = "TabPage4", Padding = new Padding(8), Tag = "Import the contacts and inventory of a previous version: choose the version, browse to its database file and click 'Start Import'. Save your company info first." };
            cboVersion = new ComboBox { Name = "cboVersion", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 20), Width = 260 };
            txtVersion = new TextBox { Name = "txtVersion", Location = new Point(150, 56), Width = 420 };
            btnBrowse = new Button { Name = "btnBrowse", Text = "Browse...", Location = new Point(580, 54), Size = new Size(80, 24) };
            btnVersion = new Button { Name = "btnVersion", Text = "Start Import", Location = new Point(150, 96), Size = new Size(120, 26), BackColor = Color.WhiteSmoke };
            TabPage4.Controls.AddRange(new Control[] { NewLabel("lblVersion", "Previous version:", 12, 23), cboVersion, NewLabel("lblVersionFile", "Database file:", 12, 59), txtVersion, btnBrowse, btnVersion });

            // ---- Security and reports
            TabPage5 = new TabPage("Security && Reports") { Name = "TabPage5", Padding = new Padding(8), Tag = "Security asks users to sign in; only administrators can change it. 'Report Settings' opens the report designer on the inventory report." };
            chkSecurityEnable = new CheckBox { Name = "chkSecurityEnable", Text = "Enable security (users must sign in)", Location = new Point(16, 20), AutoSize = true };
            chkSecurityWinLogin = new CheckBox { Name = "chkSecurityWinLogin", Text = "Sign in with the operating system login", Location = new Point(36, 46), AutoSize = true };
            btnSecurity = new Button { Name = "btnSecurity", Text = "Users...", Location = new Point(16, 78), Size = new Size(110, 26), BackColor = Color.WhiteSmoke };
            btnReportSettings = new Button { Name = "btnReportSettings", Text = "Report Settings...", Location = new Point(16, 140), Size = new Size(140, 26) };
            pnlSQLServer = new Panel { Name = "pnlSQLServer", Location = new Point(360, 20), Size = new Size(300, 150), Visible = false };
            TabPage5.Controls.AddRange(new Control[] { chkSecurityEnable, chkSecurityWinLogin, btnSecurity, btnReportSettings, pnlSQLServer });

            TabControl1 = new TabControl { Name = "TabControl1", Dock = DockStyle.Fill };
            TabControl1.TabPages.AddRange(new[] { TabPage1, TabPage3, TabPage2, TabPage4, TabPage5 });

            // ---- Bottom: help text, links, OK / Cancel
            var pnlBottom = new Panel { Name = "pnlBottom", Dock = DockStyle.Bottom, Size = new Size(800, 70) };
            lblHelp = new Label { Name = "lblHelp", Location = new Point(8, 6), Size = new Size(590, 38), Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
            lblWebAddress = new Label { Name = "lblWebAddress", Text = "Web site", Location = new Point(8, 48), AutoSize = true, ForeColor = Color.Blue, Cursor = Cursors.Hand, Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Underline) };
            lblSupport = new Label { Name = "lblSupport", Text = "E-mail support", Location = new Point(90, 48), AutoSize = true, ForeColor = Color.Blue, Cursor = Cursors.Hand, Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Underline) };
            btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(622, 20), Size = new Size(80, 28), Anchor = AnchorStyles.Right | AnchorStyles.Top };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(710, 20), Size = new Size(80, 28), Anchor = AnchorStyles.Right | AnchorStyles.Top };
            pnlBottom.Controls.AddRange(new Control[] { lblHelp, lblWebAddress, lblSupport, btnOK, btnCancel });

            Controls.Add(TabControl1);
            Controls.Add(pnlBottom);
            AcceptButton = btnOK;
            FormClosing += dlgSetup_FormClosing;
            ResumeLayout(false);
        }

        private static Label NewLabel(string name, string text, int x = 0, int y = 0)
        {
            return new Label { Name = name, Text = text, AutoSize = true, Location = new Point(x, y), Anchor = x == 0 && y == 0 ? AnchorStyles.Left : AnchorStyles.Top | AnchorStyles.Left };
        }

        /// <summary>Enables the import button when an old version and its file are chosen.</summary>
        private void EnableDisableButtons()
        {
            btnVersion.Enabled = cboVersion.SelectedIndex > 0 && txtVersion.Text.Trim().Length > 0;
        }

        /// <summary>Shows or hides the form editor's unsaved-change marks; pending editor changes count as general changes.</summary>
        private void UpdateUIIsChanged(bool hasChanges)
        {
            lblChg1.Visible = hasChanges;
            lblChg2.Visible = hasChanges;
            lblChg3.Visible = hasChanges;
            if (hasChanges && _isLoaded)
                _generalChanged = true;
        }

        /// <summary>The help text of the selected page; on the form designer also whether custom form settings exist.</summary>
        private void ShowHelpText()
        {
            string text = Convert.ToString(TabControl1.SelectedTab?.Tag);
            if (TabControl1.SelectedTab == TabPage2)
            {
                int n = gBase.CustomFormCount();
                text += n == 0 ? " All forms use their default fields." : " " + n + " form(s) have custom settings.";
            }
            lblHelp.Text = text;
            lblHelp.BackColor = _backcolorDark;
        }

        private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowHelpText();
            if (TabControl1.SelectedTab == TabPage2 && CtrlCustomOpts1.dgvFields.Rows.Count == 0)
                cboFormName_DropDownClosed(cboFormName, EventArgs.Empty);
        }

        private void cboFormName_DropDownClosed(object sender, EventArgs e)
        {
            if (cboFormName.SelectedIndex >= 0 && _listTables != null)
                LoadFormEditor(_listTables[cboFormName.SelectedIndex]);
        }

        private void Version_Changed(object sender, EventArgs e)
        {
            EnableDisableButtons();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog { Title = "Previous Database", Filter = "Database files (*.db;*.sqlite;*.mdb)|*.db;*.sqlite;*.mdb|All files (*.*)|*.*", CheckFileExists = true })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    txtVersion.Text = dlg.FileName;
            }
            EnableDisableButtons();
        }

        private void chkSecurity_CheckedChanged(object sender, EventArgs e)
        {
            bool isOn = chkSecurityEnable.Checked && gBase.UserIsAdmin();
            chkSecurityWinLogin.Enabled = isOn;
            btnSecurity.Enabled = isOn;
            if (_isLoaded)
                _generalChanged = true;
        }

        /// <summary>Marks the table whose pick list <paramref name="fldName"/> is as changed.</summary>
        private void SetListChanged(string fldName)
        {
            string fld = "|" + fldName + "|";
            if (("|" + _contactListFields + "|").Contains(fld))
                _contactsChanged = true;
            else if (("|" + _contactNotesListFields + "|").Contains(fld))
                _contactNotesChanged = true;
            else if (("|" + _inventoryListFields + "|").Contains(fld))
                _inventoryChanged = true;
            else
                _inventoryItmsChanged = true;
            EnableDisableButtons();
        }

        /// <summary>Changes the double-clicked value; an emptied value is removed after asking.</summary>
        private void ListBoxDoubleClick(object sender, EventArgs e)
        {
            var lst = (ListBox)sender;
            if (lst.SelectedItem == null)
                return;
            string oldValue = lst.SelectedItem.ToString();
            string newValue = Interaction.InputBox("New value (empty to remove it):", "Edit List Value", oldValue).Trim();
            if (newValue == oldValue)
                return;
            if (newValue.Length == 0)
            {
                if (MessageBox.Show("Remove '" + oldValue + "' from the list?", "Remove List Value", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                lst.Items.Remove(oldValue);
            }
            else
            {
                lst.Items.Remove(oldValue);
                if (!lst.Items.Contains(newValue))
                    lst.Items.Add(newValue);
            }
            SetListChanged(lst.Name);
        }

        private void ListBoxShowMenu(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            var lst = (ListBox)sender;
            int i = lst.IndexFromPoint(e.Location);
            if (i >= 0)
                lst.SelectedIndex = i;
            miListPaste.Enabled = lst.Enabled && Clipboard.ContainsText();
            _menuListBox = lst;
            mnuLists.Show(lst, e.Location);
        }

        private void miListCopy_Click(object sender, EventArgs e)
        {
            var lst = _menuListBox;
            if (lst == null || lst.Items.Count == 0)
                return;
            var values = new string[lst.Items.Count];
            lst.Items.CopyTo(values, 0);
            Clipboard.SetText(string.Join("\r\n", values));
        }

        /// <summary>Adds each line of the clipboard's text that the list does not hold yet.</summary>
        private void miListPaste_Click(object sender, EventArgs e)
        {
            var lst = _menuListBox;
            if (lst == null || !Clipboard.ContainsText())
                return;
            bool added = false;
            foreach (string line in Clipboard.GetText().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Trim().Length > 0 && !lst.Items.Contains(line.Trim()))
                {
                    lst.Items.Add(line.Trim());
                    added = true;
                }
            }
            if (added)
                SetListChanged(lst.Name);
        }

        /// <summary>The window's close box works as Cancel, with its warning about unsaved changes.</summary>
        private void dlgSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_isClosing || e.CloseReason != CloseReason.UserClosing)
                return;
            btnCancel_Click(this, EventArgs.Empty);
            if (!_isClosing)
                e.Cancel = true;
        }
    }
}
