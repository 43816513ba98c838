using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.Sqlite;

namespace baseCode8
{
    /// <summary>
    /// ADO.NET access to SQLite databases: the application's own and the old versions' files.
    /// Values go in as parameters @p0, @p1, ...
    /// </summary>
    internal static class gData
    {
        internal static SqliteConnection OpenConnection(string conString)
        {
            var con = new SqliteConnection(conString);
            con.Open();
            return con;
        }

        private static SqliteCommand NewCommand(SqliteConnection con, string sql, object[] values)
        {
            var cmd = con.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>Names of the database's tables.</summary>
        internal static List<string> ReadTableNames(string conString)
        {
            var names = new List<string>();
            foreach (DataRow row in Fill(conString, "SELECT name FROM sqlite_master WHERE type = 'table'").Rows)
                names.Add(row[0].ToString());
            return names;
        }

        /// <summary>Reads the rows of <paramref name="sql"/> into a table named <paramref name="tableName"/>; null on error.</summary>
        internal static DataTable ReadDataTable(string conString, string sql, string filter, string tableName, string sortOrder, string fldList, string keyFld, string keyValue, string extraInfo, int maxRows, bool showErrors)
        {
            try
            {
                DataTable tbl = Fill(conString, sql);
                tbl.TableName = tableName;
                return tbl;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, showErrors, sql);
                return null;
            }
        }

        /// <summary>Runs an action query; the number of rows changed, or -1 on error.</summary>
        internal static int ExecuteUpdateQuery(string conString, string sql, bool showErrors, bool inTransaction)
        {
            try
            {
                return Execute(conString, sql);
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, showErrors, sql);
                return -1;
            }
        }

        internal static int Execute(string conString, string sql, params object[] values)
        {
            using (var con = OpenConnection(conString))
            using (var cmd = NewCommand(con, sql, values))
                return cmd.ExecuteNonQuery();
        }

        internal static object Scalar(string conString, string sql, params object[] values)
        {
            using (var con = OpenConnection(conString))
            using (var cmd = NewCommand(con, sql, values))
                return cmd.ExecuteScalar();
        }

        /// <summary>Reads a query into a DataTable; columns typed from their declared SQLite type.</summary>
        internal static DataTable Fill(string conString, string sql, params object[] values)
        {
            var tbl = new DataTable();
            using (var con = OpenConnection(conString))
            using (var cmd = NewCommand(con, sql, values))
            using (var rdr = cmd.ExecuteReader())
            {
                for (int i = 0; i < rdr.FieldCount; i++)
                {
                    string decl = (rdr.GetDataTypeName(i) ?? "").ToUpperInvariant();
                    Type t = decl.Contains("INT") ? typeof(long) : decl.Contains("REAL") || decl.Contains("NUM") || decl.Contains("DOUB") ? typeof(double) : typeof(string);
                    tbl.Columns.Add(rdr.GetName(i), t);
                }
                var vals = new object[rdr.FieldCount];
                while (rdr.Read())
                {
                    for (int i = 0; i < vals.Length; i++)
                    {
                        object v = rdr.GetValue(i);
                        Type t = tbl.Columns[i].DataType;
                        vals[i] = v is DBNull ? (object)DBNull.Value : t == typeof(string) ? Convert.ToString(v) : Convert.ChangeType(v, t);
                    }
                    tbl.Rows.Add(vals);
                }
            }
            tbl.AcceptChanges();
            return tbl;
        }
    }
}
