using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// Core of the application: system and custom settings, pick lists, the cache of table objects,
    /// security and the report settings.
    /// </summary>
    internal static partial class gBase
    {
        internal const string LKUP_FILLIST = "FILLIST";
        internal const string LKUP_FRMLABELS = "FRMLABELS";
        internal const string LKUP_FRMVISIBLE = "FRMVISIBLE";
        internal const string LKUP_FRMREQUIRED = "FRMREQUIRED";
        internal static string _tblSysSettings = "System_Settings";
        internal static string _tblCustomSettings = "Custom_Settings";
        internal static string _tblSysSecurity = "Sys_Security";
        internal static readonly string[] AppTables = { "Contacts", "Contact_Notes", "Inventory", "Inventory_Items" };

        /// <summary>The signed-in user (the OS account).</summary>
        internal static string CurrentUser = Environment.UserName;

        /// <summary>
        /// Case-insensitive: "contacts" and "Contacts" share one cached object.
        /// </summary>
        private static readonly Dictionary<string, objTbl> _appObjects = new Dictionary<string, objTbl>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The table object of <paramref name="tableName"/> (cached until closed); null for an unknown table.</summary>
        internal static objTbl ReferenceToTableObject(ref bool refFound, string tableName)
        {
            objTbl obj;
            // refFound is true only for a cached object; a newly built one reports false.
            refFound = _appObjects.TryGetValue(tableName, out obj);
            if (refFound)
                return obj;
            // Only these four names build an object; any other name returns null and caches
            // nothing.
            switch (tableName)
            {
                case "Contacts": obj = new objContacts(); break;
                case "Contact_Notes": obj = new objContactNotes(); break;
                case "Inventory": obj = new objInventory(); break;
                case "Inventory_Items": obj = new objInventoryItems(); break;
                default: return null;
            }
            _appObjects[tableName] = obj;
            return obj;
        }

        internal static void CloseAppObject(string tableName)
        {
            _appObjects.Remove(tableName);
        }

        internal static void CloseAllAppObjects()
        {
            _appObjects.Clear();
        }

        /// <summary>Rows of <paramref name="tableName"/> matching the SQL filter, in the SQL sort order; null on error.</summary>
        internal static DataTable ReadTableData(string tableName, bool showErrors, int maxRows, string filter, string sortOrder, bool includeBinary, bool readOnly)
        {
            // filter and sortOrder are raw SQL, and maxRows of zero or less adds no LIMIT.
            // ("Contacts", filter "", sort "Last_Name", 50) gives "SELECT * FROM Contacts ORDER BY
            // Last_Name LIMIT 50".
            string sql = "SELECT * FROM " + tableName + (filter.Length > 0 ? " WHERE " + filter : "") + (sortOrder.Length > 0 ? " ORDER BY " + sortOrder : "") + (maxRows > 0 ? " LIMIT " + maxRows : "");
            return gData.ReadDataTable(mData.CurrentConnectionString, sql, "", tableName, "", "", "", "", "", maxRows, showErrors);
        }

        /// <summary>The first row of the table by KeyID and/or SQL filter; null if none.</summary>
        internal static DataRow ReadDataRow(string tableName, string keyId, string fldList, string filter)
        {
            // keyId goes in as parameter @p0 while filter is appended as SQL. With both empty the
            // first row of the table is returned.
            string where = filter;
            if (keyId.Length > 0)
                where = "KeyID = @p0" + (filter.Length > 0 ? " AND " + filter : "");
            DataTable tbl = gData.Fill(mData.CurrentConnectionString, "SELECT * FROM " + tableName + (where.Length > 0 ? " WHERE " + where : "") + " LIMIT 1", keyId.Length > 0 ? new object[] { keyId } : new object[0]);
            tbl.TableName = tableName;
            return tbl.Rows.Count > 0 ? tbl.Rows[0] : null;
        }

        /// <summary>The distinct non-empty values in use in a field, sorted.</summary>
        internal static ArrayList ReadFieldList(string tableName, string fldName, string filter, string sortOrder, bool addBlank, bool showErrors)
        {
            try
            {
                var list = new ArrayList();
                // The blank entry comes first, ahead of the sorted values.
                if (addBlank)
                    list.Add("");
                // "<> ''" drops empty values, and NULLs as well, since a comparison with NULL is
                // never true.
                string sql = "SELECT DISTINCT " + fldName + " FROM " + tableName + " WHERE " + fldName + " <> ''" + (filter.Length > 0 ? " AND " + filter : "") + " ORDER BY " + (sortOrder.Length > 0 ? sortOrder : fldName);
                foreach (DataRow row in gData.Fill(mData.CurrentConnectionString, sql).Rows)
                    list.Add(row[0].ToString());
                return list;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, showErrors, tableName + "." + fldName);
                // Null, not an empty list, marks a failure.
                return null;
            }
        }

        #region settings
        internal static string ReadSystemSetting(string settingId, string defValue)
        {
            try
            {
                object v = gData.Scalar(mData.CurrentConnectionString, "SELECT SystemValue FROM " + _tblSysSettings + " WHERE System_Settings_ID = @p0 AND " + mData.FILTER_ACTIVE, settingId);
                // A NULL value, a missing row and a query error all give defValue.
                return v == null || v is DBNull ? defValue : v.ToString();
            }
            catch (Exception)
            {
                return defValue;
            }
        }

        internal static bool SaveSystemSetting(string settingId, string settingValue, bool showErrors, string extraInfo, bool isDeleted)
        {
            try
            {
                // The whole setting is written, so IsActive is always set back to 'Yes'.
                gData.Execute(mData.CurrentConnectionString, "INSERT OR REPLACE INTO " + _tblSysSettings + " (System_Settings_ID, SystemValue, IsDeleted, IsActive) VALUES (@p0, @p1, @p2, 'Yes')", settingId, settingValue, isDeleted ? "Yes" : "No");
                return true;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, showErrors, settingId);
                return false;
            }
        }

        /// <summary>The stored values of a custom setting (a pick list, a form design) in their order; null on error.</summary>
        internal static ArrayList SysLookupsCustomSetting(string keyName, string tableName, string fldName)
        {
            try
            {
                var list = new ArrayList();
                DataTable tbl = gData.Fill(mData.CurrentConnectionString, "SELECT SettingValue FROM " + _tblCustomSettings + " WHERE KeyName = @p0 AND TableName = @p1 AND FieldName = @p2 ORDER BY Sort_No", keyName, tableName, fldName);
                foreach (DataRow row in tbl.Rows)
                    list.Add(row[0].ToString());
                return list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Replaces the values of a custom setting; the single value "DELETE" removes them, no values change nothing.</summary>
        internal static bool SysSaveCustomSetting(string keyName, string tableName, string fldName, string sectionTag, ArrayList values)
        {
            // No values returns true without touching the store. Use the single value "DELETE" to
            // remove a setting.
            if (values.Count == 0)
                return true;
            try
            {
                // The delete and the inserts share one transaction; disposing it uncommitted rolls
                // back, so a failing insert leaves the old values.
                using (var con = gData.OpenConnection(mData.CurrentConnectionString))
                using (var trn = con.BeginTransaction())
                {
                    var cmd = con.CreateCommand();
                    cmd.Transaction = trn;
                    cmd.CommandText = "DELETE FROM " + _tblCustomSettings + " WHERE KeyName = @k AND TableName = @t AND FieldName = @f";
                    cmd.Parameters.AddWithValue("@k", keyName);
                    cmd.Parameters.AddWithValue("@t", tableName);
                    cmd.Parameters.AddWithValue("@f", fldName);
                    cmd.ExecuteNonQuery();
                    // Added after the delete has run, because only the insert uses @s.
                    cmd.Parameters.AddWithValue("@s", sectionTag);
                    // Exactly one value "DELETE" only removes; "DELETE" among other values is
                    // stored as text.
                    if (!(values.Count == 1 && values[0].ToString() == "DELETE"))
                    {
                        cmd.CommandText = "INSERT INTO " + _tblCustomSettings + " (KeyName, TableName, FieldName, SectionTag, Sort_No, SettingValue) VALUES (@k, @t, @f, @s, @n, @v)";
                        // The parameters are reused for each row, and Sort_No is the list index
                        // from 0, so reading back by Sort_No returns the same order.
                        var n = cmd.Parameters.AddWithValue("@n", 0);
                        var v = cmd.Parameters.AddWithValue("@v", "");
                        for (int i = 0; i < values.Count; i++)
                        {
                            n.Value = i;
                            v.Value = values[i].ToString();
                            cmd.ExecuteNonQuery();
                        }
                    }
                    trn.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, false, keyName + " " + tableName + "." + fldName);
                return false;
            }
        }

        /// <summary>Asks, then removes the custom form designs (labels, visible and required flags) of every form.</summary>
        internal static bool ClearCustomOptions()
        {
            if (MessageBox.Show("Remove the custom labels, visible and required settings of every form and go back to the defaults?", "Clear Form Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
            try
            {
                gData.Execute(mData.CurrentConnectionString, "DELETE FROM " + _tblCustomSettings + " WHERE KeyName IN (@p0, @p1, @p2)", LKUP_FRMLABELS, LKUP_FRMVISIBLE, LKUP_FRMREQUIRED);
                // Drops every cached table object so none built before the designs were removed is
                // reused.
                CloseAllAppObjects();
                return true;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
                return false;
            }
        }

        /// <summary>Number of forms whose design has custom settings.</summary>
        internal static int CustomFormCount()
        {
            try
            {
                // Counts tables, not rows: three settings on one table count as 1.
                return Convert.ToInt32(gData.Scalar(mData.CurrentConnectionString, "SELECT COUNT(DISTINCT TableName) FROM " + _tblCustomSettings + " WHERE KeyName IN (@p0, @p1, @p2)", LKUP_FRMLABELS, LKUP_FRMVISIBLE, LKUP_FRMREQUIRED));
            }
            catch (Exception)
            {
                return 0;
            }
        }
        #endregion

        #region security
        /// <summary>Is the signed-in user an active administrator in the security table?</summary>
        internal static bool UserIsAdmin()
        {
            try
            {
                // The user must also pass mData.FILTER_ACTIVE. Any query error answers false, so a
                // failure never grants admin.
                return Convert.ToInt32(gData.Scalar(mData.CurrentConnectionString, "SELECT COUNT(*) FROM " + _tblSysSecurity + " WHERE User_Name = @p0 AND Is_Admin = 'Yes' AND " + mData.FILTER_ACTIVE, CurrentUser)) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static bool SecurityEnabled()
        {
            // Enabled only when the stored value is exactly "1"; a missing setting reads "0".
            return ReadSystemSetting("NetBIOS", "0") == "1";
        }

        internal static bool SecurityWindowsLoginEnabled()
        {
            return ReadSystemSetting("WinBIOS", "0") == "1";
        }
        #endregion

        /// <summary>Opens the maintenance page of a table: the users list for the security table, else the record form.</summary>
        internal static void OpenNextPage(string tableName, string keyId, bool isNew, string extraInfo)
        {
            try
            {
                // An exact, case-sensitive match, unlike the case-insensitive object cache.
                if (tableName == _tblSysSecurity)
                {
                    using (var frm = new frmSecurity())
                        frm.ShowDialog();
                    return;
                }
                bool found = false;
                objTbl obj = ReferenceToTableObject(ref found, tableName);
                // An unknown table gives a null object, and nothing is opened.
                if (obj != null)
                    obj.ViewRecord(keyId, null);
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
        }
    }
}
