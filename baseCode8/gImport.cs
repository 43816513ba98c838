using System;
using System.Data;

namespace baseCode8
{
    /// <summary>
    /// Copies rows of an old version's table into a table of the current design by a field map.
    /// </summary>
    internal static class gImport
    {
        /// <summary>
        /// Map format: "Source=Target" entries separated by '|'; ":yn" after the target turns 0/1 (or
        /// false/true) into "No"/"Yes". Map entries whose source or target column is missing are
        /// skipped and counted in <paramref name="ignoredFieldCount"/>. A row gets a new
        /// <paramref name="keyFld"/> when it has none; a row whose <paramref name="parentKeyFld"/> stays
        /// empty is not copied. Returns the number of rows copied, or -1 on error.
        /// </summary>
        internal static int CopyDataByFieldMaps(ref DataTable tblSource, ref DataTable tblTarget, ref int ignoredFieldCount, string fieldMap, string keyFld, string parentKeyFld, string extraInfo)
        {
            try
            {
                var pairs = new System.Collections.Generic.List<string[]>();
                ignoredFieldCount = 0;
                foreach (string entry in fieldMap.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] p = entry.Split('=');
                    string target = p.Length == 2 ? p[1].Split(':')[0].Trim() : "";
                    if (p.Length == 2 && tblSource.Columns.Contains(p[0].Trim()) && tblTarget.Columns.Contains(target))
                        pairs.Add(new[] { p[0].Trim(), target, p[1].EndsWith(":yn") ? "yn" : "" });
                    else
                        ignoredFieldCount += 1;
                }
                int copied = 0;
                foreach (DataRow src in tblSource.Rows)
                {
                    DataRow dst = tblTarget.NewRow();
                    foreach (string[] p in pairs)
                    {
                        object v = src[p[0]];
                        if (v is DBNull)
                            continue;
                        if (p[2] == "yn")
                            v = v.ToString() == "1" || v.ToString().Equals("true", StringComparison.OrdinalIgnoreCase) || v.ToString() == "Yes" ? "Yes" : "No";
                        dst[p[1]] = tblTarget.Columns[p[1]].DataType == typeof(string) ? v.ToString() : Convert.ChangeType(v, tblTarget.Columns[p[1]].DataType);
                    }
                    if (parentKeyFld.Length > 0 && tblTarget.Columns.Contains(parentKeyFld) && dst[parentKeyFld].ToString().Length == 0)
                        continue;
                    if (dst[keyFld].ToString().Length == 0)
                        dst[keyFld] = Guid.NewGuid().ToString();
                    tblTarget.Rows.Add(dst);
                    copied += 1;
                }
                return copied;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, false, extraInfo);
                return -1;
            }
        }
    }
}
