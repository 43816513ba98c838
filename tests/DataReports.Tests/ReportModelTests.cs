/*
 * Checks two rules of the report model: PaperKind sets the paper size, with a printable width that
 * follows orientation, and a section's height converts from design pixels to inches only once.
 */
using System.Drawing.Printing;
using DataReports;
using Xunit;

namespace DataReports.Tests
{
    public class ReportModelTests
    {
        /// <summary>
        /// Paper sizes are in hundredths of an inch. The expected width is the side across the page
        /// minus 2 in, in 96-per-inch pixels: A4 portrait (8.27 − 2) × 96 ≈ 601.9, Letter landscape
        /// (11 − 2) × 96 = 864.
        /// </summary>
        [Theory]
        [InlineData(PaperKind.A4, PageOrientation.Portrait, 827, 1169, (8.27f - 2f) * 96f)]
        [InlineData(PaperKind.Letter, PageOrientation.Landscape, 850, 1100, (11f - 2f) * 96f)]
        public void Paper_kind_sets_size_and_printable_width_follows_orientation(PaperKind kind, PageOrientation o, float w, float h, float reportWidth)
        {
            var ps = new DataReports.PageSettings { PaperKind = kind, Orientation = o };
            Assert.Equal(w, ps.PaperWidth);
            Assert.Equal(h, ps.PaperHeight);
            Assert.Equal(reportWidth, ps.GetReportWidth(), 2);
        }

        [Fact]
        public void Section_height_turns_into_inches_once()
        {
            var d = new Detail("Detail") { Height = 192 };
            d.ConvertToInch_zm();
            // 192 / 96 gives 2 in, and the repeated call must leave 2 rather than divide again.
            d.ConvertToInch_zm();
            Assert.Equal(2f, d.Height);
        }
    }
}
