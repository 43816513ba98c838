using System;
using System.Collections;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;

namespace baseCode8
{
    /// <summary>
    /// The application's database: a SQLite file in the data folder, created with its schema and seed
    /// rows on first start. The old versions' 4.x/5.x databases the import reads are SQLite files too.
    /// </summary>
    internal static class mData
    {
        internal const string FILTER_ACTIVE = "IsDeleted = 'No' AND IsActive = 'Yes'";
        internal const string FLD_KEYID = "KeyID";

        /// <summary>The application's data folder (database, report layout, log).</summary>
        internal static string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "baseCode8");
        internal static string CurrentConnectionString = "";

        internal static string DatabaseFile
        {
            get { return Path.Combine(DataFolder, "baseCode8.db"); }
        }

        /// <summary>
        /// Field maps of the import, one per old version and table: "Source=Target" entries separated
        /// by '|'; a ":yn" after the target turns the old 0/1 flags into 'No'/'Yes'. Text after the
        /// "##^^##" marker is a note and not part of the map. Contacts map neither Contacts_ID nor
        /// Is_Our_Company: an imported contact is not the owner, and it gets the next number when saved.
        /// </summary>
        private static readonly string[,] FieldMaps =
        {
            { "Contacts:1StepInventory_v4", "GuidID=KeyID|First_Name=First_Name|Last_Name=Last_Name|Company=Company_Name|Street=Address|City=City_Name|State=State_Name|Zip=Zip_Code|Country=Country|Phone=Phone_1|Email=Main_Email_Address|Contact_Type=Contact_Type##^^##4.x contacts" },
            { "Contact_Notes:1StepInventory_v4", "GuidID=KeyID|Note_No=Notes_ID|Contacts_GuidID=Contacts_KeyID|Note_Date=Note_Date|Communication_Type=Communication_Type|Notes=Note_Text##^^##4.x contact notes" },
            { "Inventory:1StepInventory_v4", "GuidID=KeyID|Inventory_No=Inventory_ID|Inventory_Name=Inventory_Name|Description=Description|Status=Current_Status|Location=Location_Name|Location_Group=Location_Group##^^##4.x inventory" },
            { "Inventory_Items:1StepInventory_v4", "GuidID=KeyID|Item_No=Item_ID|Inventory_GuidID=Inventory_KeyID|Item_Name=Item_Name|Stock_Type=Stock_Type|Unit=Unit_Type|Marker_No=Marker_No|Qty=Quantity|Cost=Unit_Cost##^^##4.x items; Inventory_ID is set from the parent after the import" },
            { "Contacts:1StepInventory_v5", "KeyID=KeyID|First_Name=First_Name|Last_Name=Last_Name|Company_Name=Company_Name|Address=Address|City_Name=City_Name|State_Name=State_Name|Zip_Code=Zip_Code|Country=Country|Phone_1=Phone_1|Phone_Type=Phone_Type|Main_Email_Address=Main_Email_Address|Contact_Type=Contact_Type##^^##5.x contacts" },
            { "Contact_Notes:1StepInventory_v5", "KeyID=KeyID|Notes_ID=Notes_ID|Contacts_KeyID=Contacts_KeyID|Note_Date=Note_Date|Communication_Type=Communication_Type|Notes=Note_Text##^^##5.x contact notes" },
            { "Inventory:1StepInventory_v5", "KeyID=KeyID|Inventory_ID=Inventory_ID|Inventory_Name=Inventory_Name|Description=Description|Current_Status=Current_Status|Location_Name=Location_Name|Location_Group=Location_Group##^^##5.x inventory" },
            { "Inventory_Items:1StepInventory_v5", "KeyID=KeyID|Item_ID=Item_ID|Inventory_KeyID=Inventory_KeyID|Item_Name=Item_Name|Stock_Type=Stock_Type|Unit_Type=Unit_Type|Marker_No=Marker_No|Quantity=Quantity|Unit_Cost=Unit_Cost##^^##5.x items; Inventory_ID is set from the parent after the import" },
        };

        /// <summary>Default pick lists: table, field, values.</summary>
        private static readonly string[,] DefaultLists =
        {
            { "Contacts", "Contact_Type", "Customer|Owner|Vendor" },
            { "Contacts", "Phone_Type", "Home|Mobile|Work" },
            { "Contact_Notes", "Communication_Type", "E-mail|Meeting|Phone" },
            { "Inventory", "Current_Status", "Active|Inactive" },
            { "Inventory_Items", "Stock_Type", "Non-Stock|Stock" },
            { "Inventory_Items", "Unit_Type", "Box|Each" },
        };

        /// <summary>Opens the database in <paramref name="dataFolder"/>; creates it on first start.</summary>
        internal static void OpenDatabase(string dataFolder)
        {
            DataFolder = dataFolder;
            Directory.CreateDirectory(DataFolder);
            bool isNew = !File.Exists(DatabaseFile);
            CurrentConnectionString = new SqliteConnectionStringBuilder { DataSource = DatabaseFile }.ToString();
            gBase.CloseAllAppObjects();
            if (isNew)
                CreateDatabase();
        }

        private static void CreateDatabase()
        {
            string con = CurrentConnectionString;
            gData.Execute(con, "CREATE TABLE " + gBase._tblSysSettings + " (System_Settings_ID TEXT PRIMARY KEY, SystemValue TEXT NOT NULL DEFAULT '', IsDeleted TEXT NOT NULL DEFAULT 'No', IsActive TEXT NOT NULL DEFAULT 'Yes')");
            gData.Execute(con, "CREATE TABLE " + gBase._tblCustomSettings + " (KeyName TEXT NOT NULL, TableName TEXT NOT NULL, FieldName TEXT NOT NULL, SectionTag TEXT NOT NULL, Sort_No INTEGER NOT NULL, SettingValue TEXT NOT NULL)");
            gData.Execute(con, "CREATE TABLE " + gBase._tblSysSecurity + " (KeyID TEXT PRIMARY KEY, User_Name TEXT NOT NULL DEFAULT '', Is_Admin TEXT NOT NULL DEFAULT 'No', IsDeleted TEXT NOT NULL DEFAULT 'No', IsActive TEXT NOT NULL DEFAULT 'Yes')");
            foreach (string tbl in gBase.AppTables)
            {
                bool found = false;
                gData.Execute(con, gBase.ReferenceToTableObject(ref found, tbl).CreateTableSql());
                gBase.CloseAppObject(tbl);
            }
            // security off, OS login off, no passwords on the old versions' files
            foreach (string id in new[] { "NetBIOS", "WinBIOS", "DB_PASSWORD_V4", "DB_PASSWORD_V5" })
                gBase.SaveSystemSetting(id, id.EndsWith("BIOS") ? "0" : "", false, "", false);
            for (int i = 0; i < FieldMaps.GetLength(0); i++)
                gBase.SaveSystemSetting("IMPPRJ-" + FieldMaps[i, 0], FieldMaps[i, 1], false, "", false);
            for (int i = 0; i < DefaultLists.GetLength(0); i++)
                gBase.SysSaveCustomSetting(gBase.LKUP_FILLIST, DefaultLists[i, 0], DefaultLists[i, 1], "", new ArrayList(DefaultLists[i, 2].Split('|')));
            // the user who sets the program up is its first administrator
            gData.Execute(con, "INSERT INTO " + gBase._tblSysSecurity + " (KeyID, User_Name, Is_Admin) VALUES (@p0, @p1, 'Yes')", Guid.NewGuid().ToString(), gBase.CurrentUser);
        }

        /// <summary>
        /// Connection string of another database file; its password is read from the system setting
        /// named <paramref name="passwordSetting"/>. "" when the file can't be opened.
        /// </summary>
        internal static string CreateConnectionString(string dbPath, string userName, string passwordSetting, bool createNew, bool exclusive, bool readOnly, bool showErrors, bool useCurrent)
        {
            try
            {
                if (!File.Exists(dbPath))
                    return "";
                var b = new SqliteConnectionStringBuilder { DataSource = dbPath, Mode = readOnly ? SqliteOpenMode.ReadOnly : SqliteOpenMode.ReadWrite };
                string password = passwordSetting.Length > 0 ? gBase.ReadSystemSetting(passwordSetting, "") : "";
                if (password.Length > 0)
                    b.Password = password;
                string con = b.ToString();
                // a file that is no SQLite database fails here
                gData.Scalar(con, "SELECT COUNT(*) FROM sqlite_master");
                return con;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, false, dbPath);
                return "";
            }
        }

        /// <summary>
        /// An empty table of the design: KeyID, the fields (text as "" and numbers as 0 by default) and
        /// the flags IsDeleted/IsActive; with <paramref name="addNewRow"/> one new row.
        /// </summary>
        internal static DataTable CreateEmptyTable(ref string fldNames, ref string fldTypes, string tableName, bool addNewRow)
        {
            var tbl = new DataTable(tableName);
            tbl.Columns.Add(FLD_KEYID, typeof(string)).DefaultValue = "";
            string[] names = fldNames.Split('|');
            string[] types = fldTypes.Split('|');
            for (int i = 0; i < names.Length; i++)
            {
                if (types[i] == "N")
                    tbl.Columns.Add(names[i], typeof(double)).DefaultValue = 0d;
                else
                    tbl.Columns.Add(names[i], typeof(string)).DefaultValue = "";
            }
            tbl.Columns.Add("IsDeleted", typeof(string)).DefaultValue = "No";
            tbl.Columns.Add("IsActive", typeof(string)).DefaultValue = "Yes";
            if (addNewRow)
                tbl.Rows.Add(tbl.NewRow());
            return tbl;
        }
    }
}
