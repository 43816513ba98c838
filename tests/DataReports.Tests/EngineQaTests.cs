using System.Data;
using System.Drawing;
using System.Linq;
using DataReports;
using Xunit;

namespace DataReports.Tests
{
    /// <summary>Faults seen on a full report exported to images, each through Generate.</summary>
    public class EngineQaTests
    {
        /// <summary>A 2 in detail over the given rows, with a text box and the given cross-section box.</summary>
        static Document Detail(int rows, CrossSectionBox box)
        {
            var t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            for (int i = 0; i < rows; i++) t.Rows.Add("Row " + i);
            var r = new obtaDexReport();
            var d = new Detail("Detail") { Height = 192 };
            d.Controls.Add(new obtaDexTextBox { Name = "name", DataField = "Name", Location = new PointF(0, 0), Size = new SizeF(200, 24) });
            r.Sections.Add(d);
            box.StartSection = box.EndSection = d;
            r.CrossSectionControls.Add(box);
            r.DataSource = t;
            r.Generate();
            return r.Document;
        }

        [Fact]
        public void A_cross_section_box_below_the_cut_of_a_split_row_goes_only_to_the_next_page()
        {
            // The fifth row is cut 1.69 in down (A4 content 9.69 in); its box starts at 1.875 in.
            var doc = Detail(5, new CrossSectionBox { StartPointX = 300, StartPointY = 180, EndPointX = 300, EndPointY = 190, Width = 80 });
            var rows = doc.Pages.Cast<Page>().SelectMany(p => p.PageRows.Cast<PageRow>()).ToList();
            Assert.Equal(6, rows.Count);
            Assert.Equal(5, rows.Sum(row => row.CrossSectionFields == null ? 0 : row.CrossSectionFields.Count));
            Assert.Equal(1, doc.Pages.GetPage(1).PageRows.Cast<PageRow>().Single().CrossSectionFields.Count);
        }
    }
}
