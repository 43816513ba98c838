/*
 * Builds throwaway SQLite files in the 4.x and 5.x layouts and imports them through the setup
 * wizard into a fresh database, then reads the rows back. OldDatabase writes the seed statements
 * to a uniquely named temp file. Import fills the owner fields, picks the version, and clicks the
 * import button inside Wizard.Run, whose queued answers reply to each message box in order. Rows
 * returns each result row as its cell values so whole tables can be compared exactly.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using baseCode8;
using Xunit;

namespace baseCode8.Tests
{
    /// <summary>The import of an old version's database (SQLite files with the 4.x and 5.x schemas).</summary>
    public class ImportTests
    {
        /// <summary>
        /// The 4.x seed uses GuidID keys and integer flags. Its rows cover the cases the import
        /// must skip: inventory g2 is deleted, item i2 has marker 0, i3 has an empty parent key,
        /// and i4 belongs to the deleted g2.
        /// </summary>
        private static readonly string[] V4 =
        {
            "CREATE TABLE Contacts (GuidID TEXT, Contact_No TEXT, Company TEXT, Street TEXT, Is_Our_Company INTEGER, IsDeleted INTEGER, IsActive INTEGER)",
            "INSERT INTO Contacts VALUES ('c1', '17', 'Vendor Co', '2 Side St', 0, 0, 1)",
            "CREATE TABLE Inventory (GuidID TEXT, Inventory_No TEXT, Inventory_Name TEXT, Location TEXT, IsDeleted INTEGER, IsActive INTEGER)",
            "INSERT INTO Inventory VALUES ('g1', 'INV-7', 'Drill', 'Shelf 3', 0, 1), ('g2', 'INV-8', 'Old saw', 'Shelf 9', 1, 1)",
            "CREATE TABLE Inventory_Items (GuidID TEXT, Item_No TEXT, Inventory_GuidID TEXT, Item_Name TEXT, Marker_No INTEGER, Qty REAL, IsDeleted INTEGER, IsActive INTEGER)",
            "INSERT INTO Inventory_Items VALUES ('i1', '1', 'g1', 'Bit', 5, 3, 0, 1), ('i2', '2', 'g1', 'No marker', 0, 1, 0, 1), ('i3', '3', '', 'No parent', 1, 1, 0, 1), ('i4', '4', 'g2', 'Orphan', 1, 1, 0, 1)",
            "CREATE TABLE File_Attachments_BIN (GuidID TEXT)",
        };

        /// <summary>
        /// The 5.x seed holds the same rows under KeyID keys, *_ID names and Yes/No text flags, so
        /// both versions must give an identical result.
        /// </summary>
        private static readonly string[] V5 =
        {
            "CREATE TABLE Contacts (KeyID TEXT, Contacts_ID TEXT, Company_Name TEXT, Address TEXT, Is_Our_Company TEXT, IsDeleted TEXT, IsActive TEXT)",
            "INSERT INTO Contacts VALUES ('c1', '17', 'Vendor Co', '2 Side St', 'No', 'No', 'Yes')",
            "CREATE TABLE Inventory (KeyID TEXT, Inventory_ID TEXT, Inventory_Name TEXT, Location_Name TEXT, IsDeleted TEXT, IsActive TEXT)",
            "INSERT INTO Inventory VALUES ('g1', 'INV-7', 'Drill', 'Shelf 3', 'No', 'Yes'), ('g2', 'INV-8', 'Old saw', 'Shelf 9', 'Yes', 'Yes')",
            "CREATE TABLE Inventory_Items (KeyID TEXT, Item_ID TEXT, Inventory_KeyID TEXT, Item_Name TEXT, Marker_No INTEGER, Quantity REAL, IsDeleted TEXT, IsActive TEXT)",
            "INSERT INTO Inventory_Items VALUES ('i1', '1', 'g1', 'Bit', 5, 3, 'No', 'Yes'), ('i2', '2', 'g1', 'No marker', 0, 1, 'No', 'Yes'), ('i3', '3', '', 'No parent', 1, 1, 'No', 'Yes'), ('i4', '4', 'g2', 'Orphan', 1, 1, 'No', 'Yes')",
        };

        private static string OldDatabase(int version)
        {
            // The GUID in "N" form makes each call a new file, so no run can see rows left by
            // another.
            string file = Path.Combine(Path.GetTempPath(), "bc8-v" + version + "-" + Guid.NewGuid().ToString("N") + ".db");
            foreach (string sql in version == 4 ? V4 : V5)
                gData.Execute("Data Source=" + file, sql);
            return file;
        }

        /// <summary>Imports <paramref name="file"/> as the version chosen into the current database.</summary>
        private static Wizard Import(string file, int chosenVersion, params string[] answers)
        {
            return new Wizard().Run(x =>
            {
                x.Dlg.txtFirstName.Text = "Ann";
                x.Dlg.txtAddress.Text = "1 Main St";
                x.Dlg.txtCity.Text = "Springfield";
                x.Dlg.cboState.Text = "Ohio";
                x.Dlg.TabControl1.SelectedTab = x.Dlg.TabPage4;
                // Maps version 4 to index 1 and version 5 to index 2.
                x.Dlg.cboVersion.SelectedIndex = chosenVersion - 3;
                x.Dlg.txtVersion.Text = file;
                x.Dlg.btnVersion.PerformClick();
            }, answers);
        }

        private static object[][] Rows(string sql)
        {
            // ItemArray keeps DBNull and the column's own types, so a REAL quantity must be
            // compared as a double.
            return gData.Fill(mData.CurrentConnectionString, sql).Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
        }

        [Theory]
        [InlineData(4)]
        [InlineData(5)]
        public void Import_copies_active_rows_by_the_field_maps_and_links_items_to_their_inventory_an_orphan_to_none(int version)
        {
            Wizard.NewDatabase();
            // "Yes" answers the "Continue?" prompt and "OK" dismisses "Import Complete".
            Wizard w = Import(OldDatabase(version), version, "Yes", "OK");
            Assert.Equal(new[] { "Continue?", "Import Complete" }, w.Shown);
            // Single also asserts that there is exactly one owner contact.
            string ownerKey = Rows("SELECT KeyID FROM Contacts WHERE Is_Our_Company = 'Yes'").Single()[0].ToString();
            // Only g1 arrives because g2 is deleted. It is linked to the wizard's owner contact.
            Assert.Equal(new[] { new object[] { "g1", "INV-7", "Drill", "Shelf 3", "1", ownerKey } }, Rows("SELECT KeyID, Inventory_ID, Inventory_Name, Location_Name, Contacts_ID, Contacts_KeyID FROM Inventory"));
            // i2 and i3 are dropped. i1 takes INV-7 from g1, and i4 keeps its g2 key but gets no
            // Inventory_ID because g2 was not imported.
            Assert.Equal(new[] { new object[] { "i1", "INV-7", "g1", "Bit", 3d }, new object[] { "i4", DBNull.Value, "g2", "Orphan", 1d } }, Rows("SELECT KeyID, Inventory_ID, Inventory_KeyID, Item_Name, Quantity FROM Inventory_Items"));
            Assert.Equal(new[] { new object[] { "Vendor Co", "2 Side St" } }, Rows("SELECT Company_Name, Address FROM Contacts WHERE KeyID = 'c1'"));
            // The location pick list gets only "Shelf 3", not the deleted inventory's "Shelf 9".
            Assert.Equal(new[] { "Shelf 3" }, gBase.SysLookupsCustomSetting(gBase.LKUP_FILLIST, "Inventory", "Location_Name").Cast<string>());
        }

        [Fact]
        public void Import_rejects_a_file_of_the_other_version()
        {
            Wizard.NewDatabase();
            // A 5.x file imported as 4.x shows only "Incorrect Database" and no "Continue?"
            // prompt.
            Wizard w = Import(OldDatabase(5), 4, "OK");
            Assert.Equal(new[] { "Incorrect Database" }, w.Shown);
            Assert.Empty(Rows("SELECT * FROM Inventory"));
        }

        [Fact]
        public void An_old_files_own_company_is_no_second_owner_and_imported_contacts_get_new_numbers()
        {
            Wizard.NewDatabase();
            string file = OldDatabase(4);
            // Adds a contact that the old file flags as its own company, with number 1.
            gData.Execute("Data Source=" + file, "INSERT INTO Contacts VALUES ('c0', '1', 'Old Co', '9 Old Rd', 1, 0, 1)");
            Import(file, 4, "Yes", "OK");
            file = OldDatabase(5);
            // Suffixing the keys keeps the second import's contacts and inventory from matching
            // rows already imported.
            gData.Execute("Data Source=" + file, "UPDATE Contacts SET KeyID = KeyID || '5'; UPDATE Inventory SET KeyID = KeyID || '5'");
            Import(file, 5, "Yes", "OK");
            object[][] owner = Rows("SELECT KeyID, Contacts_ID FROM Contacts WHERE Is_Our_Company = 'Yes'");
            Assert.Equal(new object[] { "1" }, owner.Select(o => o[1]));
            // Four contacts (owner, Old Co and two Vendor Co copies) are numbered 1 to 4 rather
            // than keeping the old 1 and 17.
            Assert.Equal(new object[] { "1", "2", "3", "4" }, Rows("SELECT Contacts_ID FROM Contacts ORDER BY Contacts_ID").Select(o => o[0]));
            // Both imported inventories point at the wizard's owner.
            Assert.Equal(new object[] { owner[0][0], owner[0][0] }, Rows("SELECT Contacts_KeyID FROM Inventory").Select(o => o[0]));
        }
    }
}
