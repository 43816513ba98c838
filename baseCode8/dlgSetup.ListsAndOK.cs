/*
 * Lets the user add values to drop-down list boxes on the setup panel, refreshes the labels, add
 * buttons and list boxes for four field tables, and handles closing with OK or Cancel. The add
 * handlers work out control names from the clicked button's name, prompt for a value, append it to
 * the matching list box and raise one of five changed flags. The Cancel handler reads those same
 * flags to warn about unsaved work. OK runs TryOKClick, then ValidateInput, then SaveAllSettings,
 * and the dialog closes with OK only when that chain returns true. Exceptions are logged rather
 * than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using baseCode8;
namespace baseCode8
{
    internal partial class dlgSetup : baseDlg
    {
        #region "Contact Lists Routines"
        /// <summary>
        /// Click handler for contact list add buttons, named "btn" plus the list box name. Example:
        /// button "btnCommunication_Type" gives list name "Communication_Type" and default prompt
        /// text "Communication Type". The sender must be a Button, and the cast runs before the try
        /// block.
        /// </summary>
        private void ContactsAddItem(object sender, EventArgs e)
        {
            var o = (Button)sender;
            // Replace removes every "btn" in the name, not only the leading one, so list box names
            // must not otherwise contain it.
            string sAddItemName = o.Name.Replace("btn", "");
            string sAddItemText = sAddItemName.Replace("_", " ");
            string sAddItem = "";
            try
            {
                // A label named "lbl" plus the list name, when present, supplies the prompt text
                // in place of the name with underscores turned into spaces.
                var c = pnlLists.Controls["lbl" + sAddItemName];
                if (c != null)
                    sAddItemText = c.Text;
                // InputBox returns an empty string when the user cancels or enters nothing, so the
                // length check below skips both cases.
                sAddItem = Interaction.InputBox("Enter a new " + sAddItemText + ":", "Add List Value", "");
                if (sAddItem.Length > 0)
                {
                    // The list box has the bare list name with no prefix. If a control of another
                    // type has that name, the cast throws and the catch block logs it.
                    var ctl = pnlLists.Controls[sAddItemName];
                    if (ctl != null)
                    {
                        var lbx = (ListBox)ctl;
                        {
                            var withBlock = lbx;
                            // Items.Contains compares with string equality, which is
                            // case-sensitive, so "Email" and "email" both get added. An exact
                            // duplicate is skipped and sets no changed flag.
                            if (!withBlock.Items.Contains(sAddItem))
                            {
                                withBlock.Items.Add(sAddItem);
                                // Communication_Type is counted as a contact notes change and
                                // every other list as a contacts change. btnCancel_Click reads
                                // these flags to build its warning.
                                switch (sAddItemName ?? "")
                                {
                                    case "Communication_Type":
                                        {
                                            {
                                                _contactNotesChanged = true;
                                                break;
                                            }
                                        }

                                    default:
                                        {
                                            _contactsChanged = true;
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
            finally
            {
                // Runs after a cancel, a duplicate or an error too, so button states are refreshed
                // on every click.
                EnableDisableButtons();
            }
        }

        #endregion


        #region "Inventory Lists Routines"
        /// <summary>
        /// Inventory counterpart of ContactsAddItem, using the same button, label and list box
        /// naming and the same prompt and duplicate rules.
        /// </summary>
        private void InventorysAddItem(object sender, EventArgs e)
        {
            var o = (Button)sender;
            string sAddItemName = o.Name.Replace("btn", "");
            string sAddItemText = sAddItemName.Replace("_", " ");
            string sAddItem = "";
            try
            {
                var c = pnlLists.Controls["lbl" + sAddItemName];
                if (c != null)
                    sAddItemText = c.Text;
                sAddItem = Interaction.InputBox("Enter a new " + sAddItemText + ":", "Add List Value", "");
                if (sAddItem.Length > 0)
                {
                    var ctl = pnlLists.Controls[sAddItemName];
                    if (ctl != null)
                    {
                        var lbx = (ListBox)ctl;
                        {
                            var withBlock = lbx;
                            if (!withBlock.Items.Contains(sAddItem))
                            {
                                withBlock.Items.Add(sAddItem);
                                switch (sAddItemName ?? "")
                                {
                                    // These three lists mark the inventory table as changed; any
                                    // other name marks the inventory items table.
                                    case "Current_Status":
                                    case "Location_Name":
                                    case "Location_Group":
                                        {
                                            {
                                                _inventoryChanged = true;
                                                break;
                                            }
                                        }

                                    default:
                                        {
                                            _inventoryItmsChanged = true;
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
            finally
            {
                EnableDisableButtons();
            }
        }
        #endregion

        #region "Get List Values from Database and Update Controls"
        /// <summary>
        /// Refreshes panel controls from parallel arrays: field names, visible flags and labels
        /// share index i within each table. An empty tableName refreshes all four tables, and a
        /// matching name refreshes only its own block. The non-short-circuit | evaluates both
        /// comparisons.
        /// </summary>
        private void UpdateListBoxControls(string tableName = "")
        {
            string sLblName = "";
            int i = 0;
            try
            {
                {
                    if (tableName == _contactsTblName | tableName.Length == 0)
                    {
                        // Wrapping the pipe-separated list in pipes makes the Contains check match
                        // whole names only. Example: list "A|Bc" becomes "|A|Bc|", so field "B"
                        // searches for "|B|" and does not match "Bc".
                        sLblName = "|" + _contactListFields + "|";
                        int loopTo = _contactFields.GetUpperBound(0);
                        for (i = 0; i <= loopTo; i++)
                        {
                            string sEdtName = _contactFields[i];
                            if (sLblName.Contains("|" + sEdtName + "|"))
                            {
                                var ctrl = pnlLists.Controls["lbl" + sEdtName];
                                if (ctrl != null)
                                {
                                    // A field counts as enabled only when its visible entry is
                                    // exactly "x". Any other value disables and greys out its
                                    // label, add button and list box.
                                    bool visibleChk = _contactVisible[i] == "x";
                                    var textColor = btnLists.ForeColor;
                                    // Enabled here is the dialog's own state, not the field's, so
                                    // a disabled dialog shows gray text even for enabled fields.
                                    if (!Enabled)
                                        textColor = Color.Gray;
                                    // May rewrite entries i and i+1 of the label array before
                                    // entry i is read. The array is passed by ref, so the next
                                    // iteration sees the split text.
                                    SplitMultipleLabels(ref _contactLabels, i);
                                    ctrl.Text = _contactLabels[i];
                                    ctrl.Enabled = visibleChk;
                                    ctrl.ForeColor = textColor;
                                    // The add button takes the Lists button's back color when
                                    // enabled and light gray when disabled, so disabled lists look
                                    // inactive.
                                    var ctrl2 = pnlLists.Controls["btn" + sEdtName];
                                    if (ctrl2 != null)
                                    {
                                        ctrl2.Enabled = visibleChk;
                                        ctrl2.ForeColor = textColor;
                                        if (visibleChk)
                                            ctrl2.BackColor = btnLists.BackColor;
                                        else
                                            ctrl2.BackColor = Color.LightGray;
                                    }
                                    // The list box itself, named with no prefix.
                                    var ctrl3 = pnlLists.Controls[sEdtName];
                                    if (ctrl3 != null)
                                    {
                                        ctrl3.Enabled = visibleChk;
                                        ctrl3.ForeColor = textColor;
                                    }
                                }
                            }
                        }
                    }

                    // Same refresh as above, for the contact notes table and its own parallel
                    // arrays.
                    if (tableName == _contactNotesTblName | tableName.Length == 0)
                    {
                        sLblName = "|" + _contactNotesListFields + "|";
                        int loopTo1 = _contactNotesFields.GetUpperBound(0);
                        for (i = 0; i <= loopTo1; i++)
                        {
                            string sEdtName = _contactNotesFields[i];
                            if (sLblName.Contains("|" + sEdtName + "|"))
                            {
                                var ctrl = pnlLists.Controls["lbl" + sEdtName];
                                if (ctrl != null)
                                {
                                    bool visibleChk = _contactNotesVisible[i] == "x";
                                    var textColor = btnLists.ForeColor;
                                    if (!Enabled)
                                        textColor = Color.Gray;
                                    SplitMultipleLabels(ref _contactNotesLabels, i);
                                    ctrl.Text = _contactNotesLabels[i];
                                    ctrl.Enabled = visibleChk;
                                    ctrl.ForeColor = textColor;
                                    var ctrl2 = pnlLists.Controls["btn" + sEdtName];
                                    if (ctrl2 != null)
                                    {
                                        ctrl2.Enabled = visibleChk;
                                        ctrl2.ForeColor = textColor;
                                        if (visibleChk)
                                            ctrl2.BackColor = btnLists.BackColor;
                                        else
                                            ctrl2.BackColor = Color.LightGray;
                                    }
                                    var ctrl3 = pnlLists.Controls[sEdtName];
                                    if (ctrl3 != null)
                                    {
                                        ctrl3.Enabled = visibleChk;
                                        ctrl3.ForeColor = textColor;
                                    }
                                }
                            }
                        }
                    }

                    // Same refresh, for the inventory table.
                    if (tableName == _inventoryTblName | tableName.Length == 0)
                    {
                        sLblName = "|" + _inventoryListFields + "|";
                        int loopTo2 = _inventoryFields.GetUpperBound(0);
                        for (i = 0; i <= loopTo2; i++)
                        {
                            string sEdtName = _inventoryFields[i];
                            if (sLblName.Contains("|" + sEdtName + "|"))
                            {
                                var ctrl = pnlLists.Controls["lbl" + sEdtName];
                                if (ctrl != null)
                                {
                                    bool visibleChk = _inventoryVisible[i] == "x";
                                    var textColor = btnLists.ForeColor;
                                    if (!Enabled)
                                        textColor = Color.Gray;
                                    SplitMultipleLabels(ref _inventoryLabels, i);
                                    ctrl.Text = _inventoryLabels[i];
                                    ctrl.Enabled = visibleChk;
                                    ctrl.ForeColor = textColor;
                                    var ctrl2 = pnlLists.Controls["btn" + sEdtName];
                                    if (ctrl2 != null)
                                    {
                                        ctrl2.Enabled = visibleChk;
                                        ctrl2.ForeColor = textColor;
                                        if (visibleChk)
                                            ctrl2.BackColor = btnLists.BackColor;
                                        else
                                            ctrl2.BackColor = Color.LightGray;
                                    }
                                    var ctrl3 = pnlLists.Controls[sEdtName];
                                    if (ctrl3 != null)
                                    {
                                        ctrl3.Enabled = visibleChk;
                                        ctrl3.ForeColor = textColor;
                                    }
                                }
                            }
                        }
                    }

                    // Same refresh, for the inventory items table.
                    if (tableName == _inventoryItmsTblName | tableName.Length == 0)
                    {
                        sLblName = "|" + _inventoryItmsListFields + "|";
                        int loopTo3 = _inventoryItmsFields.GetUpperBound(0);
                        for (i = 0; i <= loopTo3; i++)
                        {
                            string sEdtName = _inventoryItmsFields[i];
                            if (sLblName.Contains("|" + sEdtName + "|"))
                            {
                                var ctrl = pnlLists.Controls["lbl" + sEdtName];
                                if (ctrl != null)
                                {
                                    bool visibleChk = _inventoryItmsVisible[i] == "x";
                                    var textColor = btnLists.ForeColor;
                                    if (!Enabled)
                                        textColor = Color.Gray;
                                    SplitMultipleLabels(ref _inventoryItmsLabels, i);
                                    ctrl.Text = _inventoryItmsLabels[i];
                                    ctrl.Enabled = visibleChk;
                                    ctrl.ForeColor = textColor;
                                    var ctrl2 = pnlLists.Controls["btn" + sEdtName];
                                    if (ctrl2 != null)
                                    {
                                        ctrl2.Enabled = visibleChk;
                                        ctrl2.ForeColor = textColor;
                                        if (visibleChk)
                                            ctrl2.BackColor = btnLists.BackColor;
                                        else
                                            ctrl2.BackColor = Color.LightGray;
                                    }
                                    var ctrl3 = pnlLists.Controls[sEdtName];
                                    if (ctrl3 != null)
                                    {
                                        ctrl3.Enabled = visibleChk;
                                        ctrl3.ForeColor = textColor;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
        }

        /// <summary>
        /// Splits a label written as "First / Second" across two neighbouring fields. Example:
        /// labels ["Phone / Fax", ""] at idx 0 become ["Phone", "Fax"]. The 3 added to IndexOf
        /// skips the length of " / ".
        /// </summary>
        private void SplitMultipleLabels(ref string[] lblArray, int idx)
        {
            try
            {
                // Splits forward only when idx is not the last index and the next label is empty
                // or identical to this one, so a real label already on the next field is never
                // overwritten.
                if (idx < lblArray.GetUpperBound(0) && lblArray[idx].Contains(" / ") && (lblArray[idx + 1].Length == 0 | lblArray[idx] == lblArray[idx + 1]))
                {
                    string sTemp = lblArray[idx];
                    string sLabel = sTemp.Substring(0, sTemp.IndexOf(" / ")).Trim();
                    lblArray[idx] = sLabel;
                    lblArray[idx + 1] = sTemp.Substring(sTemp.IndexOf(" / ") + 3).Trim();
                }

                // Covers the case where the previous field was skipped by the refresh loop, for
                // example because it is not in the list fields. Example: idx 1 with ["City /
                // State", ""] gives ["City", "State"].
                if (lblArray[idx].Length == 0 && idx > 0)
                {
                    if (lblArray[idx - 1].Length > 0)
                    {
                        if (lblArray[idx - 1].Contains(" / "))
                        {
                            string sTemp = lblArray[idx - 1];
                            string sLabel = sTemp.Substring(0, sTemp.IndexOf(" / ")).Trim();
                            lblArray[idx - 1] = sLabel;
                            lblArray[idx] = sTemp.Substring(sTemp.IndexOf(" / ") + 3).Trim();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, false);
            }
        }
        #endregion

        #region "OK / Cancel Button Events"
        private void btnOK_Click(object sender, EventArgs e)
        {
            TryOKClick();
        }

        /// <summary>
        /// Builds a list of the areas whose changed flag is set and asks before discarding them.
        /// With no flags set, the dialog closes at once.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            /// Let the user know if anything hasn't been saved before closing:
            bool bCanClose = true;
            string sMsg = "";
            try
            {
                if (_generalChanged)
                    sMsg = "General Settings\r\n";
                if (_contactsChanged)
                    sMsg = sMsg + "Contacts Drop-Down Lists\r\n";
                if (_contactNotesChanged)
                    sMsg = sMsg + "Contact Notes Drop-Down List\r\n";
                if (_inventoryChanged)
                    sMsg = sMsg + "Inventory List\r\n";
                // The last entry has no trailing line break; one is appended when the message is
                // wrapped below.
                if (_inventoryItmsChanged)
                    sMsg = sMsg + "Inventory Items Lists";
                if (sMsg.Length > 0)
                {
                    sMsg = "There are unsaved changes for: \r\n\r\n" + sMsg + "\r\n";
                    // Answering No leaves DialogResult unchanged, so the dialog stays open.
                    if (MessageBox.Show(sMsg + "Do you want to close the Setup Wizard without saving these changes?", "Close?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        bCanClose = false;
                }
                else
                {
                    bCanClose = true;
                }

                if (bCanClose)
                {
                    // _isClosing is set before DialogResult because setting DialogResult on a
                    // modal form starts closing it. This way the flag is already true when closing
                    // begins.
                    _isClosing = true;
                    DialogResult = DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, false);
            }
        }
        #endregion

        #region "Save Setup Configuration Data to Database"
        /// <summary>
        /// Called from btnOK_Click. If validation or saving fails, DialogResult stays unset and the
        /// dialog remains open for another try.
        /// </summary>
        private void TryOKClick()
        {
            try
            {
                if (ValidateInput())
                {
                    _isClosing = true;
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
        }

        /// <summary>
        /// Saves the "General" settings first, then each table named in _listTables in order. The
        /// result is true only when every SaveSettings call returns true.
        /// </summary>
        private bool SaveAllSettings()
        {
            bool bSaved = false;
            int i = 0;
            try
            {
                bSaved = this.SaveSettings("General");
                // With an empty _listTables the bound is -1, the loop body is skipped, and the
                // result is the General save alone.
                int loopTo = checked(_listTables.Count - 1);
                for (i = 0; i <= loopTo; i++)
                {
                    // A false result keeps the dialog open; the remaining tables are still saved.
                    if (!this.SaveSettings(_listTables[i]))
                        bSaved = false;
                }
            }
            catch (Exception)
            {
                // Unlike the other catch blocks, this exception is not logged. It is reported only
                // as a false result to ValidateInput.
                bSaved = false;
            }

            return bSaved;
        }

        /// <summary>
        /// Before the dialog has finished loading, this returns true without saving, so OK closes
        /// the dialog. After loading, the result is whatever SaveAllSettings returns.
        /// </summary>
        private bool ValidateInput()
        {
            bool bValid = false;
            try
            {
                if (_isLoaded)
                {
                    bValid = SaveAllSettings();
                } 
                else
                {
                    bValid = true;
                }
            }
            catch (Exception ex)
            {
                bValid = false;
                // Logs the method name and message to the error log instead of using WriteToLog,
                // and returns false so the dialog stays open.
                gLogs.WriteErrorLog("ValidateInput" + "\r\n" + ex.Message, ex.ToString());
            }

            return bValid;
        }
        #endregion


    }
}
