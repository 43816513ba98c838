/*
 * Exercises the setup dialog on a fresh database per test: pick-list editing, the owner contact,
 * the form field editor, the security switch, the report designer, the close prompt and a partly
 * failing save. Each test changes controls inside a Wizard.Run body and then checks persistence,
 * either by opening a new Wizard, which reloads everything from the database, or by querying the
 * database directly. Query reads the current database. FillOwner sets the five fields an owner
 * contact is saved from.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using baseCode8;
using Xunit;

namespace baseCode8.Tests
{
    public class SetupWizardTests
    {
        private static DataTable Query(string sql)
        {
            return gData.Fill(mData.CurrentConnectionString, sql);
        }

        private static void FillOwner(dlgSetup dlg, string company, string city, string state)
        {
            dlg.txtFirstName.Text = "Ann";
            dlg.txtCompanyName.Text = company;
            dlg.txtAddress.Text = "1 Main St";
            dlg.txtCity.Text = city;
            dlg.cboState.Text = state;
        }

        [Fact]
        public void Pick_lists_changed_in_the_wizard_are_saved_on_OK_and_read_back()
        {
            Wizard.NewDatabase();
            // The input box opened by the Location_Name button is answered with "Dock 7".
            var w = new Wizard().Run(x =>
            {
                x.Dlg.TabControl1.SelectedTab = x.Dlg.TabPage3;
                x.Dlg.btnLocation_Name.PerformClick();
                // Clearing a list here tests that an emptied list is also saved.
                x.List("Unit_Type").Items.Clear();
                x.Dlg.btnOK.PerformClick();
            }, "=Dock 7");
            // OK closes the dialog itself, so Result is true instead of the cancel Run forces.
            Assert.True(w.Result);
            object[] location = null, units = null;
            // A second run loads the lists back from the database.
            new Wizard().Run(x =>
            {
                location = x.List("Location_Name").Items.Cast<object>().ToArray();
                units = x.List("Unit_Type").Items.Cast<object>().ToArray();
            });
            Assert.Equal(new object[] { "Dock 7" }, location);
            // The test expects the cleared list to come back empty.
            Assert.Empty(units);
        }

        [Fact]
        public void Owner_contact_is_saved_once_then_updated_and_read_back()
        {
            Wizard.NewDatabase();
            new Wizard().Run(x =>
            {
                FillOwner(x.Dlg, "Acme", "Springfield", "Ohio");
                x.Dlg.btnSaveContact.PerformClick();
                x.Dlg.txtCompanyName.Text = "Acme Tools";
                // The second save must update the first row rather than add one.
                x.Dlg.btnSaveContact.PerformClick();
            });
            DataTable rows = Query("SELECT Contacts_ID, Company_Name, State_Name, Contact_Type, Is_Our_Company FROM Contacts");
            // One row with number "1", the changed name, and the Owner and Is_Our_Company marks.
            Assert.Equal(new object[] { "1", "Acme Tools", "Ohio", "Owner", "Yes" }, rows.Rows.Cast<DataRow>().Single().ItemArray);
            string company = null;
            // Loading the form fills the company field from the saved owner.
            new Wizard().Run(x => company = x.Dlg.txtCompanyName.Text);
            Assert.Equal("Acme Tools", company);
        }

        /// <summary>
        /// Each case leaves one of city and state blank.
        /// </summary>
        [Theory]
        [InlineData("Springfield", "")]
        [InlineData("", "Ohio")]
        public void Owner_contact_needs_both_city_and_state(string city, string state)
        {
            Wizard.NewDatabase();
            var w = new Wizard().Run(x =>
            {
                FillOwner(x.Dlg, "Acme", city, state);
                x.Dlg.btnSaveContact.PerformClick();
            }, "OK");
            Assert.Contains("Incomplete Contact Info", w.Shown);
            // The rejected save writes nothing.
            Assert.Equal(0, Query("SELECT * FROM Contacts").Rows.Count);
        }

        [Fact]
        public void Form_editor_saves_labels_and_visibility_then_clear_removes_them()
        {
            Wizard.NewDatabase();
            string label = null;
            bool enabled = true;
            new Wizard().Run(x =>
            {
                x.Dlg.TabControl1.SelectedTab = x.Dlg.TabPage2;
                // The fourth entry is the form whose grid has a Stock_Type row.
                x.Dlg.cboFormName.SelectedIndex = 3;
                // Setting SelectedIndex does not raise DropDownClosed, so the handler that loads
                // the field grid is invoked directly.
                Wizard.Call(x.Dlg, "cboFormName_DropDownClosed", x.Dlg.cboFormName, EventArgs.Empty);
                DataGridViewRow row = x.Dlg.CtrlCustomOpts1.dgvFields.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["colField"].Value == "Stock_Type");
                row.Cells["colLabel"].Value = "Kind";
                row.Cells["colVisible"].Value = false;
                x.Dlg.CtrlCustomOpts1.btnSaveOpts.PerformClick();
                // Saving the options relabels and disables the matching pick list at once, before
                // any reload.
                label = x.Dlg.pnlLists.Controls["lblStock_Type"].Text;
                enabled = x.List("Stock_Type").Enabled;
                // "Yes" confirms the clear, after which no custom form settings remain.
                x.Dlg.btnClearSettings.PerformClick();
            }, "Yes");
            Assert.Equal("Kind", label);
            Assert.False(enabled);
            Assert.Equal(0, gBase.CustomFormCount());
        }

        [Fact]
        public void A_saved_Contacts_design_is_shown_in_the_pick_lists_after_a_restart()
        {
            Wizard.NewDatabase();
            new Wizard().Run(x =>
            {
                x.Dlg.TabControl1.SelectedTab = x.Dlg.TabPage2;
                x.Dlg.cboFormName.SelectedIndex = 0;
                // Index 0 is the Contacts form; its grid is loaded as in the test above.
                Wizard.Call(x.Dlg, "cboFormName_DropDownClosed", x.Dlg.cboFormName, EventArgs.Empty);
                foreach (DataGridViewRow row in x.Dlg.CtrlCustomOpts1.dgvFields.Rows)
                    if ((string)row.Cells["colField"].Value == "Contact_Type")
                        row.Cells["colLabel"].Value = "Relation";
                    else if ((string)row.Cells["colField"].Value == "Phone_Type")
                        row.Cells["colVisible"].Value = false;
                x.Dlg.CtrlCustomOpts1.btnSaveOpts.PerformClick();
            });
            string label = null;
            bool enabled = true;
            // A new run shows the saved design is applied when the dialog loads.
            new Wizard().Run(x =>
            {
                label = x.Dlg.pnlLists.Controls["lblContact_Type"].Text;
                enabled = x.List("Phone_Type").Enabled;
            });
            Assert.Equal("Relation", label);
            Assert.False(enabled);
        }

        [Theory]
        [InlineData(true, "0")]
        [InlineData(false, "1")]
        public void Only_an_admin_can_switch_security_off(bool isAdmin, string netBios)
        {
            Wizard.NewDatabase();
            // Security starts as on, stored as NetBIOS "1".
            gBase.SaveSystemSetting("NetBIOS", "1", false, "", false);
            if (!isAdmin)
                gBase.CurrentUser = "clerk";
            var w = new Wizard().Run(x =>
            {
                x.Dlg.chkSecurityEnable.Checked = false;
                x.Dlg.btnOK.PerformClick();
            });
            Assert.True(w.Result);
            // Only the admin's uncheck is stored as "0". For the clerk OK still succeeds but the
            // value stays "1".
            Assert.Equal(netBios, gBase.ReadSystemSetting("NetBIOS", ""));
        }

        [Fact]
        public void A_list_refresh_does_not_hook_the_list_handlers_twice()
        {
            Wizard.NewDatabase();
            var w = new Wizard().Run(x =>
            {
                // Calling ReadSettings again repeats the list refresh.
                Wizard.Call(x.Dlg, "ReadSettings");
                ListBox lst = x.List("Current_Status");
                lst.SelectedIndex = 0;
                // OnDoubleClick is protected, so it is raised through reflection.
                Wizard.Call(lst, "OnDoubleClick", EventArgs.Empty);
            }, "=Active", "=Active");
            // A second answer is queued so that a doubly hooked handler would show a second edit
            // box rather than hang.
            Assert.Single(w.Shown, "Edit List Value");
        }

        [Fact]
        public void Report_settings_open_the_designer_bound_to_inventory_and_save_its_layout_in_the_data_folder()
        {
            Wizard.NewDatabase();
            string fileName = null;
            DataTable data = null;
            var w = new Wizard
            {
                OnReportWindow = f =>
                {
                    fileName = f.Designer.FileName;
                    data = f.Designer.DataSource as DataTable;
                    // The designer's Save button writes the layout before Answer closes the
                    // window.
                    f.Designer.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Text == "Save").PerformClick();
                }
            };
            w.Run(x =>
            {
                x.Dlg.TabControl1.SelectedTab = x.Dlg.TabPage5;
                x.Dlg.btnReportSettings.PerformClick();
            });
            // The report window is the only box shown.
            Assert.Equal(new[] { "Report Settings - Inventory Report" }, w.Shown);
            Assert.Equal(gBase.ReportLayoutFile, fileName);
            Assert.Equal("Inventory", data.TableName);
            Assert.Contains("Inventory_Name", data.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The saved file holds the layout text, with a Detail section.
            Assert.Contains("<Detail>", File.ReadAllText(fileName));
        }

        [Fact]
        public void Closing_the_window_with_unsaved_lists_asks_first()
        {
            Wizard.NewDatabase();
            bool openAfterNo = false;
            var w = new Wizard().Run(x =>
            {
                x.Dlg.TabControl1.SelectedTab = x.Dlg.TabPage3;
                ((Button)x.Dlg.pnlLists.Controls["btnUnit_Type"]).PerformClick();
                // "No" to the first "Close?" keeps the dialog open.
                x.Dlg.Close();
                openAfterNo = x.Dlg.Visible;
                // "Yes" to the second closes it without saving the new list value.
                x.Dlg.Close();
            }, "=Pallet", "No", "Yes");
            Assert.Equal(new[] { "Add List Value", "Close?", "Close?" }, w.Shown);
            Assert.True(openAfterNo);
            // The discarded "Pallet" is not in the stored list.
            Assert.DoesNotContain("Pallet", gBase.SysLookupsCustomSetting(gBase.LKUP_FILLIST, "Inventory_Items", "Unit_Type").Cast<string>());
        }

        [Fact]
        public void OK_stays_open_when_a_table_failed_to_save_and_the_others_are_still_saved()
        {
            Wizard.NewDatabase();
            // The trigger makes every write of Contacts rows to Custom_Settings fail, as a full
            // disk would.
            gData.Execute(mData.CurrentConnectionString, "CREATE TRIGGER full_disk BEFORE INSERT ON Custom_Settings WHEN NEW.TableName = 'Contacts' BEGIN SELECT RAISE(ABORT, 'disk full'); END");
            var w = new Wizard().Run(x =>
            {
                x.List("Unit_Type").Items.Add("Pallet");
                x.Dlg.btnOK.PerformClick();
            });
            // The failed save keeps the dialog open, so Run cancels it and Result is false.
            Assert.False(w.Result);
            // No answer is queued, so the error box gets its first button.
            Assert.Contains("Unknown Error", w.Shown);
            // The Inventory_Items list is saved despite the Contacts failure.
            Assert.Contains("Pallet", gBase.SysLookupsCustomSetting(gBase.LKUP_FILLIST, "Inventory_Items", "Unit_Type").Cast<string>());
        }
    }
}
