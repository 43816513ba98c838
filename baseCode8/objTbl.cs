using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// Data-access object of one application table. The design is a set of parallel pipe lists, one
    /// entry per field: names, types (T text, N number, D date), controls (txt, memo, chk, key,
    /// cbo-st for the state list, cbo-as for a pick list), default labels, default visible flags
    /// ("x" = shown), groups and default required flags ("x" = required). InitializeDesign adds the
    /// custom labels, visible and required flags saved by the form editor.
    /// Every row has a text KeyID and the text flags IsDeleted ('No') and IsActive ('Yes').
    /// </summary>
    internal class objTbl
    {
        internal string _tableName = "";
        internal string _formTitle = "";
        internal string _idFld = "";
        internal string _parentKeyFld = "";
        internal string _fldNames = "";
        internal string _fldTypes = "";
        internal string _fldControls = "";
        internal string _fldLabelsDef = "";
        internal string _fldVisibleDef = "";
        internal string _fldGroups = "";
        internal string _fldRequiredDef = "";
        internal string _fldLabels = "";
        internal string _fldVisible = "";
        internal string _fldRequired = "";
        internal bool _isImporting;

        /// <param name="fields">one "Name,Type,Control,Label,Visible,Group,Required" entry per field</param>
        protected objTbl(string tableName, string formTitle, string idFld, string parentKeyFld, params string[] fields)
        {
            _tableName = tableName;
            _formTitle = formTitle;
            _idFld = idFld;
            _parentKeyFld = parentKeyFld;
            var parts = new string[7][];
            for (int p = 0; p < 7; p++)
                parts[p] = new string[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                string[] f = fields[i].Split(',');
                for (int p = 0; p < 7; p++)
                    parts[p][i] = f[p];
            }
            _fldNames = string.Join("|", parts[0]);
            _fldTypes = string.Join("|", parts[1]);
            _fldControls = string.Join("|", parts[2]);
            _fldLabelsDef = string.Join("|", parts[3]);
            _fldVisibleDef = string.Join("|", parts[4]);
            _fldGroups = string.Join("|", parts[5]);
            _fldRequiredDef = string.Join("|", parts[6]);
            InitializeDesign();
        }

        /// <summary>Loads the custom labels, visible and required flags over the defaults.</summary>
        internal void InitializeDesign()
        {
            _fldLabels = CustomOrDefault(gBase.LKUP_FRMLABELS, _fldLabelsDef);
            _fldVisible = CustomOrDefault(gBase.LKUP_FRMVISIBLE, _fldVisibleDef);
            _fldRequired = CustomOrDefault(gBase.LKUP_FRMREQUIRED, _fldRequiredDef);
        }

        private string CustomOrDefault(string keyName, string defValue)
        {
            ArrayList saved = gBase.SysLookupsCustomSetting(keyName, _tableName, "");
            if (saved != null && saved.Count == 1 && saved[0].ToString().Split('|').Length == _fldNames.Split('|').Length)
                return saved[0].ToString();
            return defValue;
        }

        /// <summary>
        /// The CREATE TABLE statement of the design. A child's copy of its parent's ID (Inventory_ID
        /// beside Inventory_KeyID) may be NULL: the import sets it from the parent, NULL when the parent
        /// was not imported.
        /// </summary>
        internal string CreateTableSql()
        {
            var sql = new StringBuilder("CREATE TABLE " + _tableName + " (KeyID TEXT PRIMARY KEY");
            string[] names = _fldNames.Split('|');
            string[] types = _fldTypes.Split('|');
            for (int i = 0; i < names.Length; i++)
                sql.Append(", " + names[i] + (types[i] == "N" ? " REAL NOT NULL DEFAULT 0" : names[i] == _parentKeyFld.Replace("_KeyID", "_ID") ? " TEXT DEFAULT ''" : " TEXT NOT NULL DEFAULT ''"));
            return sql + ", IsDeleted TEXT NOT NULL DEFAULT 'No', IsActive TEXT NOT NULL DEFAULT 'Yes')";
        }

        /// <summary>The row with this KeyID, or null.</summary>
        internal DataRow ReadDataRow(string keyId, string fldList, string filter, bool includeInactive)
        {
            string sql = "SELECT * FROM " + _tableName + " WHERE KeyID = @p0" + (includeInactive ? "" : " AND " + mData.FILTER_ACTIVE);
            DataTable tbl = gData.Fill(mData.CurrentConnectionString, sql, keyId);
            tbl.TableName = _tableName;
            return tbl.Rows.Count > 0 ? tbl.Rows[0] : null;
        }

        /// <summary>
        /// Inserts or replaces the row by its KeyID. An empty KeyID gets a new one, an empty ID field the
        /// next number; empty text is stored as "". Returns 1 when saved, 0 on error.
        /// </summary>
        internal int SaveDataRow(ref DataRow row, bool allowNew, bool showErrors, bool keepValues)
        {
            try
            {
                DataColumnCollection cols = row.Table.Columns;
                if (Convert.ToString(row[mData.FLD_KEYID]).Length == 0)
                {
                    if (!allowNew)
                        return 0;
                    row[mData.FLD_KEYID] = Guid.NewGuid().ToString();
                }
                if (_idFld.Length > 0 && cols.Contains(_idFld) && Convert.ToString(row[_idFld]).Length == 0)
                    row[_idFld] = Convert.ToString(gData.Scalar(mData.CurrentConnectionString, "SELECT IFNULL(MAX(CAST(" + _idFld + " AS INTEGER)), 0) + 1 FROM " + _tableName));
                string[] names = (mData.FLD_KEYID + "|" + _fldNames + "|IsDeleted|IsActive").Split('|');
                string[] types = ("T|" + _fldTypes + "|T|T").Split('|');
                var values = new object[names.Length];
                var marks = new string[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    object v = cols.Contains(names[i]) ? row[names[i]] : DBNull.Value;
                    if (v is DBNull)
                        v = types[i] == "N" ? (object)0 : names[i] == "IsDeleted" ? "No" : names[i] == "IsActive" ? "Yes" : "";
                    values[i] = v;
                    marks[i] = "@p" + i;
                }
                string sql = "INSERT OR REPLACE INTO " + _tableName + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", marks) + ")";
                return gData.Execute(mData.CurrentConnectionString, sql, values) > 0 ? 1 : 0;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, showErrors, _tableName);
                return 0;
            }
        }

        /// <summary>Opens the record form on the row (an empty form for "").</summary>
        internal void ViewRecord(string keyId, Form ownerForm = null)
        {
            using (var frm = new frmRecord(this, keyId))
                frm.ShowDialog(ownerForm);
        }
    }
}
