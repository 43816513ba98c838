/*
 * Runs the program's setup dialog and exposes its designer controls through properties. Most
 * property setters only store their backing field, but some also move event handlers from the old
 * control to the new one. ShowSetupWizard resets per-table state, fills the form-name list, reads
 * the custom settings of four tables, loads the help text and settings, clears every change flag,
 * then shows the dialog modally and saves its position. Whatever the outcome, it releases the
 * per-table field, label and visibility arrays afterwards. The contact section checks the typed
 * address fields and passes them to gApp to store as the owner's contact record.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.VisualBasic;

namespace baseCode8
{
    internal partial class dlgSetup : baseDlg
    {
        /// <summary>
        /// Each plain control property here only stores or returns its backing field. Because the
        /// setter is marked Synchronized on an instance member, the runtime holds a lock on this
        /// dialog object while assigning. No event wiring happens in these setters.
        /// </summary>
        internal virtual Label Label43
        {
            get { return _Label43; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label43 = value; }
        }

        internal virtual Label lblLocation_Group
        {
            get { return _lblLocation_Group; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lblLocation_Group = value; }
        }

        internal virtual Label lblLocation_Name
        {
            get { return _lblLocation_Name; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lblLocation_Name = value; }
        }

        internal virtual ListBox Location_Name
        {
            get { return _Location_Name; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Location_Name = value; }
        }

        internal virtual ListBox Location_Group
        {
            get { return _Location_Group; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Location_Group = value; }
        }

        internal virtual Button btnLocation_Name
        {
            get { return _btnLocation_Name; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnLocation_Name = value; }
        }

        internal virtual Button btnLocation_Group
        {
            get { return _btnLocation_Group; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnLocation_Group = value; }
        }

        internal virtual Label Label7
        {
            get { return _Label7; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label7 = value; }
        }

        internal virtual TableLayoutPanel TableLayoutPanel3
        {
            get { return _TableLayoutPanel3; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _TableLayoutPanel3 = value; }
        }

        internal virtual Label Label9
        {
            get { return _Label9; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label9 = value; }
        }

        internal virtual Label Label1
        {
            get { return _Label1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label1 = value; }
        }

        internal virtual TextBox txtFirstName
        {
            get { return _txtFirstName; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtFirstName = value; }
        }

        internal virtual TextBox txtLastName
        {
            get { return _txtLastName; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtLastName = value; }
        }

        internal virtual Label Label2
        {
            get { return _Label2; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label2 = value; }
        }

        internal virtual Label Label4
        {
            get { return _Label4; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label4 = value; }
        }

        internal virtual TextBox txtCompanyName
        {
            get { return _txtCompanyName; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtCompanyName = value; }
        }

        internal virtual TextBox txtAddress
        {
            get { return _txtAddress; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtAddress = value; }
        }

        internal virtual TextBox txtEmail
        {
            get { return _txtEmail; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtEmail = value; }
        }

        internal virtual TextBox txtCity
        {
            get { return _txtCity; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtCity = value; }
        }

        internal virtual TextBox txtZip
        {
            get { return _txtZip; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtZip = value; }
        }

        internal virtual Label Label6
        {
            get { return _Label6; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label6 = value; }
        }

        internal virtual ComboBox cboState
        {
            get { return _cboState; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _cboState = value; }
        }

        internal virtual TextBox txtPhone
        {
            get { return _txtPhone; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtPhone = value; }
        }

        internal virtual Label Label10
        {
            get { return _Label10; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label10 = value; }
        }

        internal virtual TextBox txtCountry
        {
            get { return _txtCountry; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtCountry = value; }
        }

        internal virtual Label Label11
        {
            get { return _Label11; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label11 = value; }
        }

        internal virtual Button btnSaveContact
        {
            get { return _btnSaveContact; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Detaching the handler from the old button before replacing it stops that button
                // from still calling btnSaveContact_Click. If the same button is assigned twice,
                // the handler is removed and then added once, so it never runs twice per click.
                if (_btnSaveContact != null)
                    _btnSaveContact.Click -= btnSaveContact_Click;
                _btnSaveContact = value;
                // Assigning null only detaches the handler and leaves nothing attached.
                if (_btnSaveContact != null)
                    _btnSaveContact.Click += btnSaveContact_Click;
            }
        }

        internal virtual TabPage TabPage2
        {
            get { return _TabPage2; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _TabPage2 = value; }
        }

        internal virtual TableLayoutPanel pnlFormDesigner
        {
            get { return _pnlFormDesigner; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _pnlFormDesigner = value; }
        }

        internal virtual Label lblChg1
        {
            get { return _lblChg1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lblChg1 = value; }
        }

        internal virtual ctrlCustomOpts CtrlCustomOpts1
        {
            get { return _CtrlCustomOpts1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Both of the custom-options control's notifications must be detached from the old
                // instance, or it would keep raising them into this dialog after being replaced.
                if (_CtrlCustomOpts1 != null)
                {
                    _CtrlCustomOpts1._IsChanged -= CtrlCustomOpts1__IsChanged;
                    _CtrlCustomOpts1._OptionsUpdated -= CtrlCustomOpts1__OptionsUpdated;
                }

                _CtrlCustomOpts1 = value;
                if (_CtrlCustomOpts1 != null)
                {
                    // Both events are reattached together, so the change and update handlers
                    // always follow whichever options control is currently assigned.
                    _CtrlCustomOpts1._IsChanged += CtrlCustomOpts1__IsChanged;
                    _CtrlCustomOpts1._OptionsUpdated += CtrlCustomOpts1__OptionsUpdated;
                }
            }
        }

        internal virtual Label lblChg2
        {
            get { return _lblChg2; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lblChg2 = value; }
        }

        internal virtual Label lblChg3
        {
            get { return _lblChg3; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lblChg3 = value; }
        }

        internal virtual ComboBox cboFormName
        {
            get { return _cboFormName; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Form switching is driven by DropDownClosed rather than by a selection-change
                // event, so the handler runs once when the list closes.
                if (_cboFormName != null)
                    _cboFormName.DropDownClosed -= cboFormName_DropDownClosed;
                _cboFormName = value;
                if (_cboFormName != null)
                    _cboFormName.DropDownClosed += cboFormName_DropDownClosed;
            }
        }

        internal virtual Label Label8
        {
            get { return _Label8; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Label8 = value; }
        }

        internal virtual Button btnClearSettings
        {
            get { return _btnClearSettings; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same detach-then-attach pattern as the other wired buttons, keeping exactly one
                // Click handler on the current button.
                if (_btnClearSettings != null)
                    _btnClearSettings.Click -= btnClearSettings_Click;
                _btnClearSettings = value;
                if (_btnClearSettings != null)
                    _btnClearSettings.Click += btnClearSettings_Click;
            }
        }

        internal virtual Button btnPreview
        {
            get { return _btnPreview; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same pattern: only the currently assigned preview button calls btnPreview_Click.
                if (_btnPreview != null)
                    _btnPreview.Click -= btnPreview_Click;
                _btnPreview = value;
                if (_btnPreview != null)
                    _btnPreview.Click += btnPreview_Click;
            }
        }

        internal virtual Label lblFormTitle
        {
            get { return _lblFormTitle; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lblFormTitle = value; }
        }

        internal virtual ContextMenuStrip mnuLists
        {
            get { return _mnuLists; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _mnuLists = value; }
        }

        internal virtual ToolStripMenuItem miMoveUp
        {
            get { return _miMoveUp; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _miMoveUp = value; }
        }

        internal virtual ToolStripMenuItem miMoveDown
        {
            get { return _miMoveDown; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _miMoveDown = value; }
        }

        internal virtual ToolStripSeparator sepList1
        {
            get { return _sepList1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _sepList1 = value; }
        }

        internal virtual ToolStripMenuItem miListCopy
        {
            get { return _miListCopy; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The copy menu item keeps at most one Click handler, always on the current item.
                if (_miListCopy != null)
                    _miListCopy.Click -= miListCopy_Click;
                _miListCopy = value;
                if (_miListCopy != null)
                    _miListCopy.Click += miListCopy_Click;
            }
        }

        internal virtual ToolStripMenuItem miListPaste
        {
            get { return _miListPaste; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The paste menu item follows the same single-handler rule as the copy item.
                if (_miListPaste != null)
                    _miListPaste.Click -= miListPaste_Click;
                _miListPaste = value;
                if (_miListPaste != null)
                    _miListPaste.Click += miListPaste_Click;
            }
        }

        internal virtual Button btnLists
        {
            get { return _btnLists; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnLists = value; }
        }

        /// <summary>
        /// Returns true only when the dialog closes with DialogResult.OK. Cancel, any other result,
        /// or an exception anywhere in setup or display leaves it false. Every path runs the
        /// finally block, which clears the per-table arrays and the table list.
        /// </summary>
        internal bool ShowSetupWizard()
        {
            bool ShowSetupWizardRet = default;
            try
            {
                // The preferred form back color is cached once per showing, before any controls
                // are filled.
                _backcolorDark = gPrefs.PrefFormBackColor;
                _isClosing = false;
                // A fresh list is built on each call, in the order contacts, contact notes,
                // inventory, inventory items, matching the order of the form names added below.
                _listTables = new List<string>();
                _listTables.Add(_contactsTblName);
                _listTables.Add(_contactNotesTblName);
                _listTables.Add(_inventoryTblName);
                _listTables.Add(_inventoryItmsTblName);

                // Title Bar
                ShowInTaskbar = true;
                // The dialog borrows the main form's icon so it looks the same in the taskbar.
                Icon = My.MyProject.Forms.fMain.Icon;

                // Contact Label Settings
                var withBlock = cboFormName;
                // Clearing first means a repeated call does not duplicate the four entries. Sorted
                // stays false so the entries keep the insertion order that lines up with
                // _listTables.
                withBlock.Items.Clear();
                withBlock.Sorted = false;
                withBlock.Items.Add("Contacts Form");
                withBlock.Items.Add("Contact Notes Form");
                withBlock.Items.Add("Inventory Form");
                withBlock.Items.Add("Inventory Items Form");
                // Setting Text to the first entry makes the contacts form the initially shown
                // choice.
                withBlock.Text = "Contacts Form";
                // This only drops the local alias; the combo box itself is untouched.
                withBlock = null;
                // Custom settings are read here for all four tables. They run after cboFormName
                // is filled and before ReadSettings.
                ReadCustomSettings(_contactsTblName, "");
                // Each table's custom settings are read with an empty second argument, one call
                // per table in the same order as the list above.
                ReadCustomSettings(_contactNotesTblName, "");
                ReadCustomSettings(_inventoryTblName, "");
                ReadCustomSettings(_inventoryItmsTblName, "");

                // Read help text and information
                ShowHelpText();
                // Settings are loaded after the help text is shown and after all four tables'
                // custom settings have been read.
                ReadSettings();
                // The change indicator and all five change flags are reset after loading, so the
                // dialog opens with nothing marked as changed, whatever the loading steps set.
                UpdateUIIsChanged(false);
                _generalChanged = false;
                _contactsChanged = false;
                _contactNotesChanged = false;
                _inventoryChanged = false;
                _inventoryItmsChanged = false;
                {
                    Form withBlock1 = this;
                    // 'this' cannot be passed by ref, so a local copy of the reference is handed
                    // to LocateMe to position the form before it is shown.
                    gForms.LocateMe(ref withBlock1, false, "", false, false);
                }

                // Show Dialog
                _isLoaded = true;
                // ShowDialog blocks here until the user closes the dialog.
                if (ShowDialog() == DialogResult.OK)
                {
                    ShowSetupWizardRet = true;
                }
                {
                    Form withBlock2 = this;
                    // The window position is saved after the dialog closes, whether it was
                    // accepted or not. An exception raised before this point skips the save.
                    gForms.LocateMeSave(ref withBlock2, "");
                }
            }
            catch (Exception ex)
            {
                var ex2 = ex;
                // The exception is logged and not rethrown, so the caller just sees false.
                gLogs.WriteToLog(ref ex2, true, "");
            }
            finally
            {
                // These twelve arrays and the table list are set to null on every exit path,
                // normal or exceptional.
                _inventoryFields = null;
                _inventoryLabels = null;
                _inventoryVisible = null;
                _inventoryItmsFields = null;
                _inventoryItmsLabels = null;
                _inventoryItmsVisible = null;
                _contactNotesFields = null;
                _contactNotesLabels = null;
                _contactNotesVisible = null;
                _contactFields = null;
                _contactLabels = null;
                _contactVisible = null;
                _listTables = null;
            }
            return ShowSetupWizardRet;
        }

        private void lblWebAddress_Click(object sender, EventArgs e)
        {
            // Opens the application's web address with the shared utility.
            gUtils.OpenWebSite(gApp.AppWebAddress);
        }

        private void lblSupport_Click(object sender, EventArgs e)
        {
            // The request subject is built from the assembly name plus a fixed suffix; the body is
            // left empty.
            gUtils.RequestSendEmail(gApp.AppEmailAddress, My.MyProject.Application.Info.AssemblyName + " Request for Information", "", true);
        }

        private void btnReportSettings_Click(object sender, EventArgs e)
        {
            gBase.ShowCustomReportSettings();
        }

        private void btnSecurity_Click(object sender, EventArgs e)
        {
            // Opens the page for the security system table, passing empty strings and false for
            // the remaining arguments.
            gBase.OpenNextPage(gBase._tblSysSecurity, "", false, "");
        }

        private void btnClearSettings_Click(object sender, EventArgs e)
        {
            // The help text is refreshed only when ClearCustomOptions reports success; otherwise
            // the display is left as it was.
            if (gBase.ClearCustomOptions())
                ShowHelpText();
        }

        private void btnSaveContact_Click(object sender, EventArgs e)
        {
            // Both strings start empty and are passed by ref, so ValidateContactInfo and
            // AddContactInfo can fill them with the stored contact's key and name.
            string contactKeyID = "";
            string contactName = "";
            if (ValidateContactInfo(ref contactKeyID, ref contactName))
            {
                // On success a beep is the only feedback given here. On failure, any message comes
                // from ValidateContactInfo itself.
                Interaction.Beep();
            }
        }

        private void cboVersion_DropDownClosed(object sender, EventArgs e)
        {
            // The text is tested for "4" before "5", so text containing both digits maps to 4; for
            // example "5.4" gives 4. Text with neither digit gives 0.
            string strInput = cboVersion.Text;
            if (strInput.Contains("4"))
                _versionToRun = 4;
            else if (strInput.Contains("5"))
                _versionToRun = 5;
            else
                _versionToRun = 0;
        }

        private void btnVersion_Click(object sender, EventArgs e)
        {
            // The conversion import runs with whatever _versionToRun the version drop-down last
            // set, 0 if it was never chosen.
            StartConversionImport();
        }

        // UI only ==============================
        private bool ValidateContactInfo(ref string contactKeyID, ref string contactName)
        {
            // Returns true only if the fields pass the checks and AddContactInfo reports success.
            // Missing input shows one message box and returns false without touching the database.
            bool ValidateContactInfoRet = default;

            // ' Validate all user inputs
            string contactFirstName = txtFirstName.Text;
            string contactLastName = txtLastName.Text;
            string contactCompany = txtCompanyName.Text;
            string contactAddress = txtAddress.Text;
            string contactCity = txtCity.Text;
            string contactState = cboState.Text;
            string contactZip = txtZip.Text;
            string contactCountry = txtCountry.Text;
            string contactPhone = txtPhone.Text;
            string contactEmail = txtEmail.Text;
            string strMsg = "";
            try
            {
                // Non-short-circuit & is harmless here because every operand is a plain length
                // test. The rule fails only when first name, last name and company name are all
                // empty, so a company name alone passes.
                if (contactFirstName.Length == 0 & contactLastName.Length == 0 & contactCompany.Length == 0)
                {
                    strMsg = "Please enter your First and Last Name, OR your Company Name.";
                }
                else if (contactAddress.Length == 0)
                {
                    strMsg = "Please enter your street address.";
                }
                else if (contactCity.Length == 0 | contactState.Length == 0)
                {
                    strMsg = "Please enter both your City and select your State Name.";
                }
                // A non-empty message means some check failed; the user is told and false is
                // returned before any save is attempted.
                if (strMsg.Length > 0)
                {
                    MessageBox.Show(strMsg, "Incomplete Contact Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return ValidateContactInfoRet;
                }

                // * ADD NEW COMPANY WITH OWNER TO DATABASE
                if (gApp.AddContactInfo(ref contactKeyID, ref contactName, contactFirstName, contactLastName, contactCompany, contactAddress, contactCity, contactState, contactZip, contactCountry, "Owner", contactPhone, contactEmail, "Yes"))
                {
                    ValidateContactInfoRet = true;
                }
            }
            catch (Exception)
            {
                // Any exception during the checks or the save gives false with no message or log
                // entry.
                ValidateContactInfoRet = false;
            }
            return ValidateContactInfoRet;
        }

    }
}
