/*
 * Checks the report engine's drawing helpers by drawing into bitmaps and reading pixels back. The
 * areas covered are text alignment under rotation, dash patterns, cross-section box edges,
 * rich-text measuring, splitting and ranged drawing, and formatting kept through field merging.
 * Each drawing test clears a Bitmap to white and draws through Graphics.FromImage. It disposes the
 * Graphics before reading pixels, and treats a red channel below 128 as ink. Runs reduces one
 * pixel row to the lengths of its dark stretches, which the dash and text-box tests compare.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataReports;
using Xunit;

namespace DataReports.Tests
{
    public class GraphicsTests
    {
        /// <summary>
        /// Alignment is the anchor along the text and LineAlignment is the anchor across it. For
        /// example, TopLeft at 90 degrees expects Far along and Near across, so the anchor turns
        /// with the text.
        /// </summary>
        [Theory]
        [InlineData(ContentAlignment.MiddleRight, Angle.Angle0, StringAlignment.Far, StringAlignment.Center)]
        [InlineData(ContentAlignment.TopLeft, Angle.Angle90, StringAlignment.Far, StringAlignment.Near)]
        [InlineData(ContentAlignment.TopLeft, Angle.Angle180, StringAlignment.Far, StringAlignment.Far)]
        [InlineData(ContentAlignment.BottomCenter, Angle.Angle270, StringAlignment.Far, StringAlignment.Center)]
        public void Alignment_turns_with_the_text(ContentAlignment a, Angle angle, StringAlignment along, StringAlignment across)
        {
            // sf starts null, so the asserts can only pass if SetTextAlignment supplies a
            // StringFormat through the ref parameter.
            StringFormat sf = null;
            obtaDexGraphics_zm.SetTextAlignment(a, angle, ref sf);
            Assert.Equal(along, sf.Alignment);
            Assert.Equal(across, sf.LineAlignment);
        }

        /// <summary>Lengths of the dark runs along row y.</summary>
        private static List<int> Runs(Bitmap b, int y)
        {
            var runs = new List<int>();
            int n = 0;
            for (int x = 0; x < b.Width; x++)
            {
                // Any light pixel closes an open run, so a gap of any width just separates two
                // runs.
                if (b.GetPixel(x, y).R < 128) n++;
                else if (n > 0) { runs.Add(n); n = 0; }
            }
            // A run that reaches the right edge has no light pixel after it, so it is added here.
            // For example, a Solid line across all 400 pixels yields the single run 400.
            if (n > 0) runs.Add(n);
            return runs;
        }

        /// <summary>A box grown to its measured lines, and a box the engine counts one line for at the font's line spacing.</summary>
        [Theory]
        [InlineData("one two three four five six seven eight nine ten eleven twelve", 10f, true)]
        [InlineData("Short", 9f, false)]
        public void Text_box_draws_the_lines_it_is_sized_for(string text, float size, bool canGrow)
        {
            // The long text at 10 pt in a 120-wide growing box wraps to several lines. The short
            // text stays on one line in a box that cannot grow.
            var t = new DataTable("t");
            t.Columns.Add("Txt", typeof(string));
            t.Rows.Add(text);
            var r = new obtaDexReport();
            var d = new Detail("Detail") { Height = 30 };
            d.Controls.Add(new obtaDexTextBox { Name = "grow", DataField = "Txt", TextFont = new Font("DejaVu Sans", size), CanGrow = canGrow, Size = new SizeF(120, 20) });
            r.Sections.Add(d);
            r.DataSource = t;
            r.Generate();
            PageRow row = r.Document.Pages.GetPage(0).PageRows.Cast<PageRow>().First();
            PageField f = row.PFields.Cast<PageField>().First();
            using (var b = new Bitmap(400, 400))
            {
                Graphics g = Graphics.FromImage(b);
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Display;
                r.Document.PrintPage(g, 0, 0);
                g.Dispose();
                // The last line lies in the bottom line space of the box, above its 2 pt inset.
                int bottom = (int)((row.Top + f.Y + f.Height) * 96 - 96f / 36f);
                // The check passes if any of the 14 rows just above the bottom hold ink. For
                // example, a box ending at 1.0 inch gives (int)(96 − 2.67) = 93, so rows 79 to 92
                // are scanned.
                Assert.Contains(Enumerable.Range(bottom - 14, 14), y => Runs(b, y).Count > 0);
            }
        }

        [Theory]
        [InlineData(LineStyle.Solid, "400")]
        [InlineData(LineStyle.Dash, "6,6,6,6")]
        [InlineData(LineStyle.Dot, "2,2,2,2")]
        [InlineData(LineStyle.DashDot, "6,2,6,2")]
        [InlineData(LineStyle.DashDotDot, "6,2,2,6")]
        [InlineData(LineStyle.None, "")]
        public void Line_is_dashed_per_style(LineStyle ls, string firstRuns)
        {
            using (var b = new Bitmap(400, 20))
            {
                Graphics g = Graphics.FromImage(b);
                g.Clear(Color.White);
                // 2 px wide: the weight is in hundredths of an inch at 96 px per inch.
                obtaDexGraphics_zm.RenderLine_zm(ref g, 0, 10, 400, 10, Color.Black, ls, 200f / 96f);
                g.Dispose();
                // Only the first four runs are compared, so the way the pattern is cut at the
                // right edge does not matter.
                Assert.Equal(firstRuns, string.Join(",", Runs(b, 10).Take(4)));
            }
        }

        [Theory]
        [InlineData(CrossSectionVertex_zm.Both, true, true)]
        [InlineData(CrossSectionVertex_zm.Top, true, false)]
        [InlineData(CrossSectionVertex_zm.Bottom, false, true)]
        [InlineData(CrossSectionVertex_zm.None, false, false)]
        public void Cross_section_box_piece_is_open_per_vertex(CrossSectionVertex_zm v, bool top, bool bottom)
        {
            using (var b = new Bitmap(60, 60))
            {
                Graphics g = Graphics.FromImage(b);
                g.Clear(Color.White);
                // With a transparent fill only border pixels are dark. The side midpoints at x 10
                // and 50 must be inked in every case, so only the top and bottom edges depend on
                // the vertex.
                obtaDexGraphics_zm.RenderCrossSectionControl_zm(ref g, ControlType.CrossSectionBox, new RectangleF(10, 10, 40, 40),
                    Color.Transparent, Color.Black, LineStyle.Solid, 1, v);
                g.Dispose();
                Assert.Equal(top, b.GetPixel(30, 10).R < 128);
                Assert.Equal(bottom, b.GetPixel(30, 50).R < 128);
                Assert.True(b.GetPixel(10, 30).R < 128 && b.GetPixel(50, 30).R < 128);
            }
        }

        /// <summary>
        /// Three 12 pt paragraphs use colour table entries 1 to 3, so the paragraphs that get drawn
        /// can be told apart by colour.
        /// </summary>
        private const string ThreeParagraphs = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\colortbl;\red255\green0\blue0;\red0\green160\blue0;\red0\green0\blue255;}" +
            @"\pard\f0\fs24\cf1 Red first line\par\cf2 Green second line\par\cf3 Blue third line\par}";

        [Fact]
        public void Rich_text_splits_below_the_last_whole_line_and_draws_only_its_range()
        {
            using (var rtb = new RichTextBox())
            {
                // Reading Handle creates the control's window before the RTF is set, because the
                // measure, split and render helpers take the handle.
                IntPtr h = rtb.Handle;
                rtb.Rtf = ThreeParagraphs;
                int len = rtb.TextLength;
                int second = rtb.Text.IndexOf("Green"), third = rtb.Text.IndexOf("Blue");
                float total = obtaDexGraphics_zm.MeasureRTF_zm(null, h, len, 3f, 1f);
                float line = total / 3f;
                // Three one-line paragraphs average 12 × 1.15 / 72 ≈ 0.192 inch per line, checked
                // to one decimal place.
                Assert.Equal(12f * 1.15f / 72f, line, 1);

                int from = 0;
                float rest, overlong;
                // With room for 2.5 lines the third paragraph no longer fits whole, so from moves
                // to where "Blue" starts and rest comes out as 3 − 2.5 × line.
                obtaDexGraphics_zm.SplitRTF(h, len, 3f, 3f, 2.5f * line, ref from, out rest, out overlong);
                Assert.Equal(third, from);
                Assert.Equal(3f - 2.5f * line, rest, 3);

                from = 0;
                obtaDexGraphics_zm.SplitRTF(h, len, 3f, 3f, total + 0.01f, ref from, out rest, out overlong);
                // When everything fits, from comes back as −1.
                Assert.Equal(-1, from);

                using (var b = new Bitmap(300, 100))
                {
                    Graphics g = Graphics.FromImage(b);
                    g.Clear(Color.White);
                    // Only the range from "Green" up to the character before "Blue" is drawn, so
                    // the colour scan must find green ink and nothing else.
                    obtaDexGraphics_zm.RenderRTF(g, h, Color.White, null, new RectangleF(0, 0, 288, 96), false, false,
                        second, third - 1, false, true);
                    g.Dispose();
                    var inks = new HashSet<string>();
                    for (int y = 0; y < b.Height; y++)
                        for (int x = 0; x < b.Width; x++)
                        {
                            Color c = b.GetPixel(x, y);
                            // The thresholds are loose enough that anti-aliased edges count, while
                            // black and white pixels match none of them.
                            if (c.R < 100 && c.G > 100 && c.B < 100) inks.Add("green");
                            if (c.R > 150 && c.G < 100) inks.Add("red");
                            if (c.B > 150 && c.R < 100 && c.G < 100) inks.Add("blue");
                        }
                    Assert.Equal(new[] { "green" }, inks.ToArray());
                }
            }
        }

        [Fact]
        public void Merged_field_keeps_the_formatting_of_its_placeholder()
        {
            var t = new DataTable("t");
            t.Columns.Add("Name", typeof(string));
            t.Rows.Add("Bob");
            var r = new obtaDexReport();
            var d = new Detail("Detail") { Height = 40 };
            // The placeholder sits inside a bold red group and ", end" sits outside it, so only
            // the merged value should be red.
            d.Controls.Add(new obtaDexRichText { Name = "rt", Size = new SizeF(300, 30),
                RTF = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\colortbl;\red255\green0\blue0;}\f0\fs24 Dear {\b\cf1 [!Name]}, end\par}" });
            r.Sections.Add(d);
            r.DataSource = t;
            r.Generate();
            using (var b = new Bitmap(500, 200))
            {
                Graphics g = Graphics.FromImage(b);
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Display;
                r.Document.PrintPage(g, 0, 0);
                g.Dispose();
                // The value is red, and the text after it stays black.
                int red = -1, ink = -1;
                for (int y = 0; y < b.Height; y++)
                    for (int x = 0; x < b.Width; x++)
                    {
                        Color c = b.GetPixel(x, y);
                        if (c.R > 200 && c.G < 80) red = Math.Max(red, x);
                        if (c.R < 100 && c.G < 100) ink = Math.Max(ink, x);
                    }
                // The rightmost red pixel must lie at least 10 px left of the rightmost dark
                // pixel, which means dark text follows the red value. Red pixels never count as
                // dark because their R is above 100. If no red is found, −1 falls outside the
                // range.
                Assert.InRange(red, 0, ink - 10);
            }
        }
    }
}
