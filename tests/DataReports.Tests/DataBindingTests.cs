/*
 * Binds a report with one Detail section to many kinds of data source and records the values
 * GetCurrentDBValue gives on each DataFetch. The sources tested are DataTable, DataSet, sorted
 * DataView, data reader, IList with a declared schema, and XML read through a record path. Other
 * tests cover an external source filled inside DataFetch, the NoData event, unnamed detail and
 * total boxes on the same field, compiled report scripts and their error lines, image bytes
 * written to temp files, and key lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DataReports;
using Xunit;

namespace DataReports.Tests
{
    public class DataBindingTests
    {
        public class Item { public string Name { get; set; } public int Qty { get; set; } }

        /// <summary>
        /// The third row's Qty is DBNull, so missing values read back as an empty string.
        /// </summary>
        static DataTable Table()
        {
            var t = new DataTable("t");
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Qty", typeof(int));
            t.Rows.Add("a", 1);
            t.Rows.Add("b", 2);
            t.Rows.Add("c", DBNull.Value);
            return t;
        }

        static obtaDexReport Report(object source)
        {
            var r = new obtaDexReport();
            r.Sections.Add(new Detail("Detail"));
            r.DataSource = source;
            return r;
        }

        // Generates the report and returns "Name:Qty" as GetCurrentDBValue gave it on each fetched row.
        static List<string> Rows(obtaDexReport r, params string[] cols)
        {
            var rows = new List<string>();
            // Adds one entry per DataFetch. Convert.ToString turns DBNull into "", which gives the
            // trailing "c:".
            r.DataFetch += (s, e) => rows.Add(string.Join(":", cols.Select(c => Convert.ToString(r.GetCurrentDBValue(c)))));
            r.Generate();
            return rows;
        }

        public static IEnumerable<object[]> Sources()
        {
            var ds = new DataSet(); ds.Tables.Add(Table());
            // Item c keeps the int default, so the IList source reads "c:0" where the table
            // sources read "c:".
            var list = new IListDataSource(new List<Item> { new Item { Name = "a", Qty = 1 }, new Item { Name = "b", Qty = 2 }, new Item { Name = "c" } });
            // The IList source has its fields declared here, with their names and types.
            list.AddDataFieldSchema("Name", TypeCode.String);
            list.AddDataFieldSchema("Qty", TypeCode.Int32);
            // The second record has Name as an attribute and still reads as "b". The third has no
            // Qty element, so its Qty is empty.
            var xml = new XmlDataSource { XmlText = "<r><o><Name>a</Name><Qty>1</Qty></o><o Name='b'><Qty>2</Qty></o><o><Name>c</Name></o></r>", RecordsetPattern = "/r/o" };
            // Every case builds its own table, so no two sources share rows.
            yield return new object[] { "DataTable", Table(), "a:1|b:2|c:" };
            yield return new object[] { "DataSet", ds, "a:1|b:2|c:" };
            // The view's descending sort on Name reverses the order to c, b, a.
            yield return new object[] { "DataView", new DataView(Table()) { Sort = "Name DESC" }, "c:|b:2|a:1" };
            yield return new object[] { "IDataReader", Table().CreateDataReader(), "a:1|b:2|c:" };
            yield return new object[] { "IList", list, "a:1|b:2|c:0" };
            yield return new object[] { "XML", xml, "a:1|b:2|c:" };
        }

        [Theory]
        [MemberData(nameof(Sources))]
        public void Binds_each_source_and_reads_rows_back(string kind, object source, string expected)
        {
            Assert.Equal(expected, string.Join("|", Rows(Report(source), "Name", "Qty")));
        }

        public class Node { public string Name { get; set; } public Node Up { get; set; } public Node Next { get; set; } }

        [Fact]
        public void Dotted_list_field_is_null_where_a_step_of_its_path_is_null()
        {
            // For a, Up is null, so its "Up.Next.Name" is null. For b, Up is a and a.Next is b, so
            // the path gives "b".
            var a = new Node { Name = "a" };
            var b = new Node { Name = "b", Up = a };
            a.Next = b;
            var list = new IListDataSource(new List<Node> { a, b });
            list.AddDataFieldSchema("Name", TypeCode.String);
            list.AddDataFieldSchema("Up.Next.Name", TypeCode.String);
            Assert.Equal("a:|b:b", string.Join("|", Rows(Report(list), "Name", "Up.Next.Name")));
        }

        [Fact]
        public void Unnamed_detail_and_total_boxes_on_one_field_both_get_values()
        {
            // Neither text box is given a Name. Both read Qty, one as a detail value and one as a
            // report-footer Sum.
            var r = Report(Table());
            ((Section)r.Sections[0]).Controls.Add(new obtaDexTextBox { DataField = "Qty", Size = new System.Drawing.SizeF(96, 24) });
            var rf = new ReportFooter("ReportFooter");
            rf.Controls.Add(new obtaDexTextBox { DataField = "Qty", SummaryFunc = AggregateType.Sum, Size = new System.Drawing.SizeF(96, 24) });
            r.Sections.Add(rf);
            r.Generate();
            var page = r.Document.Pages.GetPage(0);
            var values = new List<string>();
            // Reads the first control of each section on page 0.
            for (int i = 0; i < page.SectionCount; i++)
            {
                var sc = new SectionContext();
                var cc = new ControlContext();
                page.SectionContext(ref sc, i);
                sc.GetControlContext(ref cc, 0, false);
                values.Add(Convert.ToString(cc.Value));
            }
            // The three detail rows give 1, 2 and DBNull shown as "", and the footer's sum gives
            // 1+2 = 3.
            Assert.Equal("1|2||3", string.Join("|", values));
        }

        [Fact]
        public void External_source_takes_values_set_in_DataFetch_until_EOF()
        {
            var ext = new ExternalDataSource();
            ext.AddDataFieldSchema("N", TypeCode.Int32);
            var r = Report(ext);
            int n = 0;
            // The n-th fetch sets N to n*10. The fourth fetch sets EOF, which ends the data.
            r.DataFetch += (s, e) => { if (++n > 3) r.EOF = true; else r.Fields["N"].Value = n * 10; };
            // This handler was added first, so the Rows handler also runs on the fetch that sets
            // EOF. Take(3) keeps only the three real rows.
            Assert.Equal("10|20|30", string.Join("|", Rows(r, "N").Take(3)));
        }

        [Fact]
        public void No_source_raises_NoData()
        {
            // No data source at all.
            var r = Report(null);
            int noData = 0;
            r.NoData += (s, e) => noData++;
            r.Generate();
            Assert.Equal(1, noData);
            // After a run without data, any field name reads as DBNull.
            Assert.Equal(DBNull.Value, r.GetCurrentDBValue("Name"));
        }

        [Fact]
        public void Script_handler_runs_per_row()
        {
            var r = Report(Table());
            // The script's Report_DataFetch handler appends each row's Name, so three rows give
            // "abc".
            r.Script = "public void Report_DataFetch(object sender, EventArgs e) { var rp = (obtaDexReport)sender; rp.InfoText1 += rp.GetCurrentDBValue(\"Name\"); }";
            r.Generate();
            Assert.Equal("abc", r.InfoText1);
        }

        [Fact]
        public void Script_error_names_its_line()
        {
            var r = Report(Table());
            r.Script = "public void Report_Start(object s, EventArgs e) {\n undefinedThing(); }";
            var ex = Assert.ThrowsAny<InvalidOperationException>(() => r.Generate());
            Assert.Contains("line 2", ex.Message);
        }

        [Fact]
        public void Image_bytes_go_to_separate_temp_files()
        {
            var r = new obtaDexReport();
            // Each byte array is written to its own file in the system temp folder, and its path
            // is exposed.
            r.ImageFile1 = new byte[] { 1, 2, 3 };
            r.ImageFile2 = new byte[] { 4, 5 };
            try
            {
                Assert.Equal(Path.GetTempPath(), Path.GetDirectoryName(r.Image1FilePath) + Path.DirectorySeparatorChar);
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(r.Image1FilePath));
                Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(r.Image2FilePath));
            }
            finally
            {
                // Removes both temp files even when an assertion fails.
                File.Delete(r.Image1FilePath);
                File.Delete(r.Image2FilePath);
            }
        }

        [Theory]
        [InlineData("k1", "v1")]
        [InlineData("k9", "-1")]
        public void LookupValueByKey_finds_first_column_or_minus_one(string key, string expected)
        {
            // The key is matched in the first column, K, and the value is taken from the named
            // column.
            var t = new DataTable();
            t.Columns.Add("K");
            t.Columns.Add("V");
            t.Rows.Add("k1", "v1");
            var r = new obtaDexReport { LookupTable = t };
            // A key with no match gives the string "-1", not null.
            Assert.Equal(expected, r.LookupValueByKey(key, "V"));
        }
    }
}
