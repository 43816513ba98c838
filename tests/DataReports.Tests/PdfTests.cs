/*
 * Builds small two-row reports in code, exports them with PDFDocument and checks the results with
 * command-line tools: qpdf validates structure, pdftotext and pdffonts read text and fonts back,
 * and pdftoppm renders page 1 to a bitmap whose pixels are counted or located. Each test passes a
 * lambda to Generate that adds controls to the one detail section or settings to the report, and
 * gets back the generated Document. Some tests inspect the raw exported bytes instead. Files go
 * under one temp folder, each test saving under its own name.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using DataReports;
using DataReports.PDFExport;
using Xunit;

namespace DataReports.Tests
{
    /// <summary>Reports exported to PDF, checked with qpdf and read back with poppler's tools.</summary>
    public class PdfTests
    {
        /// <summary>
        /// Save creates this folder on demand, so no test depends on another having run first.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "pdftests");

        /// <summary>
        /// Runs a tool without a shell and returns its exit code with stdout followed by stderr in
        /// one string. WaitForExit comes after both reads, so ExitCode is read only once the
        /// process has ended. Text and Render ignore the code and use only the output or the file
        /// written.
        /// </summary>
        static (int code, string output) Run(string tool, string args)
        {
            var psi = new ProcessStartInfo(tool, args) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                string o = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, o);
            }
        }

        /// <summary>
        /// Writes the bytes to Dir/name.pdf, replacing any earlier file of that name, and returns
        /// the full path for the tools.
        /// </summary>
        static string Save(byte[] pdf, string name)
        {
            Directory.CreateDirectory(Dir);
            string f = Path.Combine(Dir, name + ".pdf");
            File.WriteAllBytes(f, pdf);
            return f;
        }

        /// <summary>
        /// A non-zero exit from qpdf --check fails the test with qpdf's own report as the message.
        /// </summary>
        static void AssertChecks(string file)
        {
            var r = Run("qpdf", "--check \"" + file + "\"");
            Assert.True(r.code == 0, r.output);
        }

        static string Text(string file)
        {
            // With "-" as the output file, pdftotext writes to stdout. A failed run is not caught
            // here; it shows up as a missing-text assertion.
            return Run("pdftotext", "-layout \"" + file + "\" -").output;
        }

        /// <summary>Page 1 at 72 dpi: one pixel per point.</summary>
        static Bitmap Render(string file)
        {
            // pdftoppm takes an output root without extension and, with -singlefile, adds only
            // ".png". So .../ellipse.pdf becomes root .../ellipse and image .../ellipse.png.
            string png = Path.ChangeExtension(file, null);
            Run("pdftoppm", "-r 72 -f 1 -l 1 -singlefile -png \"" + file + "\" \"" + png + "\"");
            // The loaded image is copied and the file-backed one disposed, so the PNG is not held
            // open while the returned bitmap is in use.
            using (var b = new Bitmap(png + ".png"))
                return new Bitmap(b);
        }

        /// <summary>A report whose detail (4 in high, in design pixels of 96 per inch) holds the given controls, over two rows.</summary>
        static Document Generate(Action<obtaDexReport, Section> fill)
        {
            // Two rows, Alpha and Beta, give two detail passes, so each control appears twice in
            // the output. Tests reading pixels or text must allow for that.
            var t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Rows.Add("Alpha");
            t.Rows.Add("Beta");
            var r = new obtaDexReport();
            var d = new Detail("Detail") { Height = 384 };
            r.Sections.Add(d);
            // fill runs before DataSource and Generate, so its controls and settings are in place
            // when the report binds and lays out the rows.
            fill(r, d);
            r.DataSource = t;
            r.Generate();
            return r.Document;
        }

        static Document Labelled(string text)
        {
            // One 300 x 24 label at (10, 10) with the given text, for tests that need only a
            // minimal valid page.
            return Generate((r, d) => d.Controls.Add(new obtaDexLabel("l") { Text = text, Location = new PointF(10, 10), Size = new SizeF(300, 24) }));
        }

        [Fact]
        public void Report_with_every_field_kind_exports_to_a_pdf_that_checks_and_reads_back()
        {
            // A 48 x 24 solid bitmap for the picture control, stretched into its 96 x 48 box.
            var bmp = new Bitmap(48, 24);
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
            var doc = Generate((r, d) =>
            {
                d.Controls.Add(new obtaDexLabel("label") { Text = "Fixed label", Location = new PointF(10, 10), Size = new SizeF(200, 24) });
                d.Controls.Add(new obtaDexTextBox { DataField = "Name", Location = new PointF(220, 10), Size = new SizeF(200, 24) });
                d.Controls.Add(new obtaDexLine { X1 = 10, Y1 = 40, X2 = 400, Y2 = 40, LineColor = Color.Green, LineWeight = 2 });
                d.Controls.Add(new obtaDexShape { Style = ShapeStyle.Ellipse, BackColor = Color.Orange, Location = new PointF(10, 50), Size = new SizeF(96, 48) });
                d.Controls.Add(new obtaDexShape { Style = ShapeStyle.Rectangle, Location = new PointF(120, 50), Size = new SizeF(96, 48) });
                d.Controls.Add(new obtaDexPicture { Image = bmp, SizeMode = SizeMode.StretchImage, Location = new PointF(230, 50), Size = new SizeF(96, 48) });
                d.Controls.Add(new obtaDexCheckBox { Text = "Ticked", Checked = true, Location = new PointF(10, 110), Size = new SizeF(120, 24) });
                d.Controls.Add(new obtaDexRichText { RTF = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 Rich \b text\b0\par}", Location = new PointF(140, 110), Size = new SizeF(200, 40) });
                d.Controls.Add(new obtaDexBarcode { CodeText = "12345", Location = new PointF(10, 160), Size = new SizeF(200, 60) });
                // The cross-section box starts and ends in the same detail, spanning (340, 160) to
                // (420, 220).
                r.CrossSectionControls.Add(new CrossSectionBox { StartSection = d, EndSection = d, StartPointX = 340, StartPointY = 160, EndPointX = 420, EndPointY = 220 });
            });
            string f = Save(new PDFDocument().Export(doc), "all");
            AssertChecks(f);
            string text = Text(f);
            // Only the fixed label, the bound Name of both rows and the check box text are read
            // back. The line, shapes, picture, rich text, barcode and box are covered only by the
            // qpdf check.
            foreach (string s in new[] { "Fixed label", "Alpha", "Beta", "Ticked" })
                Assert.Contains(s, text);
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void Compress_and_EmbedFont_options_shape_the_file(bool compress, bool embed)
        {
            // A named installed font, so pdffonts has a known name to look for.
            var doc = Generate((r, d) => d.Controls.Add(new obtaDexLabel("l") { Text = "Options", TextFont = new Font("DejaVu Sans", 12), Location = new PointF(10, 10), Size = new SizeF(300, 24) }));
            string f = Save(new PDFDocument { Compress = compress, EmbedFont = embed }.Export(doc), "opt" + compress + embed);
            AssertChecks(f);
            Assert.Contains("Options", Text(f));
            // Compression is judged on the ASCII view of the whole file: /FlateDecode must appear
            // when Compress is on and nowhere when it is off.
            Assert.Equal(compress, Encoding.ASCII.GetString(File.ReadAllBytes(f)).Contains("/FlateDecode"));
            string fonts = Run("pdffonts", "\"" + f + "\"").output;
            Assert.Contains("DejaVuSans", fonts);
            // A space-bounded "yes" in the pdffonts table must appear exactly when EmbedFont is
            // on.
            Assert.Equal(embed, fonts.Contains(" yes "));
        }

        [Fact]
        public void Rich_text_is_painted()
        {
            // \fs40 is 20 pt, since RTF font sizes count half-points, which gives enough dark
            // glyph pixels to count.
            var doc = Generate((r, d) => d.Controls.Add(new obtaDexRichText { RTF = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs40 Rich \b text\b0\par}", Location = new PointF(10, 10), Size = new SizeF(300, 60) }));
            string f = Save(new PDFDocument().Export(doc), "richtext");
            AssertChecks(f);
            int dark = Dark(f);
            // More than 50 dark pixels means the text was drawn rather than left blank.
            Assert.True(dark > 50, dark.ToString());
        }

        [Fact]
        public void Pdfa_1b_rich_text_is_painted_on_white_without_a_soft_mask()
        {
            var doc = Generate((r, d) => d.Controls.Add(new obtaDexRichText { RTF = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs40 Rich \b text\b0\par}", Location = new PointF(10, 10), Size = new SizeF(300, 60) }));
            // PDF/A-1 does not allow transparency, so the rich-text bitmap must be exported
            // without a soft mask.
            string f = Save(new PDFDocument { ComformanceLevel = ComformanceLevel.PDF1B }.Export(doc), "richtextpdfa");
            AssertChecks(f);
            Assert.DoesNotContain("/SMask", File.ReadAllText(f));
            // The text, not a black box: the 225 x 45 pt bitmap stays mostly white.
            Assert.InRange(Dark(f), 50, 2000);
        }

        /// <summary>
        /// Counts pixels of the 72 dpi page-1 render whose HSL brightness is below 0.3. Black text
        /// is 0 and white 1; pure red is 0.5 and does not count.
        /// </summary>
        static int Dark(string file)
        {
            int dark = 0;
            using (var page = Render(file))
                for (int y = 0; y < page.Height; y++)
                    for (int x = 0; x < page.Width; x++)
                        if (page.GetPixel(x, y).GetBrightness() < 0.3f) dark++;
            return dark;
        }

        [Fact]
        public void Ellipse_is_painted_inside_its_box()
        {
            // At 96 design pixels per inch, the box at (96, 96) sized 96 x 48 is 1 x 0.5 in. That
            // is 72 x 36 pt at (72, 72), and 72 x 36 pixels in the render.
            var doc = Generate((r, d) => d.Controls.Add(new obtaDexShape { Style = ShapeStyle.Ellipse, BackColor = Color.Red, Location = new PointF(96, 96), Size = new SizeF(96, 48) }));
            string f = Save(new PDFDocument().Export(doc), "ellipse");
            using (var page = Render(f))
            {
                // The first red pixels from the top make a 72 x 36 pt ellipse in the upper part of
                // the page, where the first detail is (a mirrored one is clipped away).
                int top = -1, bottom = -1, left = page.Width, right = -1;
                // The loop stops at the first row after the first band of red rows. If rows
                // 72..106 hold red, row 107 has none, so at y = 108 bottom (106) is not y − 1 and
                // the scan ends before the second detail's ellipse.
                for (int y = 0; y < page.Height && (bottom < 0 || bottom == y - 1); y++)
                    for (int x = 0; x < page.Width; x++)
                    {
                        Color c = page.GetPixel(x, y);
                        // Loose thresholds let anti-aliased edge pixels count as red.
                        if (c.R > 200 && c.G < 80 && c.B < 80)
                        {
                            if (top < 0) top = y;
                            bottom = y;
                            left = Math.Min(left, x); right = Math.Max(right, x);
                        }
                    }
                // top and bottom are both inclusive, so a 36-pixel ellipse gives 35. The ranges
                // leave room for anti-aliasing.
                Assert.InRange(bottom - top, 33, 38);
                Assert.InRange(right - left, 69, 74);
                Assert.True(bottom < page.Height / 2, top + ".." + bottom);
            }
        }

        [Fact]
        public void Watermark_text_is_drawn_on_the_pages()
        {
            var doc = Generate((r, d) =>
            {
                // Only report-level watermark settings are made; the detail stays empty.
                r.WaterMark.Text = "CONFIDENTIAL";
                r.WaterMark.Visible = true;
                r.WaterMark.TextTransparency = 50;
            });
            string f = Save(new PDFDocument().Export(doc), "watermark");
            AssertChecks(f);
            // The watermark must reach the page as extractable text, not only as an image.
            Assert.Contains("CONFIDENTIAL", Text(f));
        }

        [Fact]
        public void Cross_section_line_is_a_stroked_line_and_a_check_box_a_solid_box()
        {
            var doc = Generate((r, d) =>
            {
                // A vertical line at x = 96 from y = 10 to 300, weight 2, within one detail.
                r.CrossSectionControls.Add(new CrossSectionLine { StartSection = d, EndSection = d, StartPointX = 96, StartPointY = 10, EndPointX = 96, EndPointY = 300, LineWeight = 2 });
                d.Controls.Add(new obtaDexShape { Style = ShapeStyle.Rectangle, LineStyle = LineStyle.Dash, Location = new PointF(120, 50), Size = new SizeF(96, 48) });
                d.Controls.Add(new obtaDexCheckBox { Text = "Box", Location = new PointF(10, 110), Size = new SizeF(120, 24) });
            });
            // Without compression the content streams are plain operators that can be matched as
            // text.
            string content = Encoding.ASCII.GetString(new PDFDocument { Compress = false }.Export(doc));
            // A line is a path from one end to the other, not a zero-width box.
            Assert.Matches(@"\d m\n[^\n]* l\nS\n", content);
            // Only the content before the first dash pattern is searched for a rectangle that is
            // stroked. If "[3 3] 0 d" is absent, IndexOf gives −1 and Substring throws, so the
            // dashed rectangle must be there too.
            Assert.DoesNotContain(" re\nS\n", content.Substring(0, content.IndexOf("[3 3] 0 d")));
            // The check box after the dashed rectangle strokes solid.
            Assert.True(content.LastIndexOf("[] 0 d") > content.LastIndexOf("[3 3] 0 d"));
        }

        [Fact]
        public void Startxref_points_at_the_xref_table_beyond_16_MiB()
        {
            // 2400 x 2400 noise pixels make an uncompressed picture of about 17 MB.
            var big = new Bitmap(2400, 2400, PixelFormat.Format24bppRgb);
            // 2400 pixels × 3 bytes is 7200, already a multiple of 4, so the stride is 7200 and
            // the buffer 17,280,000 bytes.
            var data = big.LockBits(new Rectangle(0, 0, 2400, 2400), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            var noise = new byte[data.Stride * 2400];
            // A fixed seed makes the noise, and so the file size, the same on every run.
            new Random(1).NextBytes(noise);
            System.Runtime.InteropServices.Marshal.Copy(noise, 0, data.Scan0, noise.Length);
            big.UnlockBits(data);
            var doc = Generate((r, d) => d.Controls.Add(new obtaDexPicture { Image = big, SizeMode = SizeMode.StretchImage, Location = new PointF(0, 0), Size = new SizeF(96, 96) }));
            // The title comes before the picture, so one more character moves the xref by one byte:
            // an odd offset is one a float cannot hold above 2^24.
            for (int pad = 0; pad < 2; pad++)
            {
                // Titles of one or two characters shift every later offset by 0 or 1 byte.
                byte[] pdf = new PDFDocument { Compress = false, Title = new string('t', pad + 1) }.Export(doc);
                // The startxref keyword and its offset sit in the last 64 bytes.
                string tail = Encoding.ASCII.GetString(pdf, pdf.Length - 64, 64);
                // +1 skips the leading CR, giving the offset of the "x" of "xref" that startxref
                // must name.
                int xref = LastIndexOf(pdf, Encoding.ASCII.GetBytes("\rxref\r")) + 1;
                // Every integer up to 2^24 (16,777,216) is exact in a float, and even ones up to
                // 2^25. So only an odd offset above 2^24 shows an offset that was rounded through
                // a float.
                if (xref % 2 == 0)
                    continue;
                Assert.True(xref > 1 << 24);
                Assert.Contains("startxref\r" + xref + "\r", tail);
                return;
            }
        }

        static int LastIndexOf(byte[] data, byte[] find)
        {
            // The scan runs backwards from the last position where the whole pattern still fits,
            // so i + j stays in range. It returns the start of the last match, or −1.
            for (int i = data.Length - find.Length; i >= 0; i--)
            {
                int j = 0;
                while (j < find.Length && data[i + j] == find[j]) j++;
                if (j == find.Length) return i;
            }
            return -1;
        }

        [Fact]
        public void Export_into_a_stream_that_holds_data_keeps_its_offsets()
        {
            var ms = new MemoryStream();
            // Three bytes already in the stream before the export.
            ms.Write(new byte[] { 1, 2, 3 }, 0, 3);
            new PDFDocument().Export(Labelled("After a prefix"), ms);
            byte[] all = ms.ToArray();
            byte[] pdf = new byte[all.Length - 3];
            // With the prefix stripped, the PDF must still pass qpdf. The offsets in its xref and
            // startxref must therefore count from the PDF's own first byte, not from the stream
            // start.
            Array.Copy(all, 3, pdf, 0, pdf.Length);
            AssertChecks(Save(pdf, "prefixed"));
        }

        [Fact]
        public void One_document_exports_twice()
        {
            var doc = Labelled("Twice");
            var pdf = new PDFDocument();
            // The first export's result is discarded. Only the second is checked, so any state the
            // first leaves in the PDFDocument or Document shows up there.
            pdf.Export(doc);
            string f = Save(pdf.Export(doc), "twice");
            AssertChecks(f);
            Assert.Contains("Twice", Text(f));
        }

        [Fact]
        public void Underlined_text_keeps_its_local_font_file()
        {
            string file = TrueTypeFile("LiberationSans-Regular.ttf");
            // The label asks for an underlined style, while the font file below is registered only
            // for Regular.
            var doc = Generate((r, d) => d.Controls.Add(new obtaDexLabel("l") { Text = "Underlined", TextFont = new Font("Local Sans", 12, FontStyle.Underline), Location = new PointF(10, 10), Size = new SizeF(300, 24) }));
            // ResourcePath ends with a separator, and the entry below names only the file.
            var pdf = new PDFDocument { UseLocalFont = true, FontFileInfoList = new FontFileInfos(), ResourcePath = Path.GetDirectoryName(file) + Path.DirectorySeparatorChar };
            // The key is the name GDI+ resolves for "Local Sans", the same name the label's font
            // carries.
            pdf.FontFileInfoList.Add_zm(new Font("Local Sans", 12).Name, FontStyle.Regular, Path.GetFileName(file));
            string f = Save(pdf.Export(doc), "localfont");
            AssertChecks(f);
            // LiberationSans in the font list shows the registered file was used for the
            // underlined text.
            Assert.Contains("LiberationSans", Run("pdffonts", "\"" + f + "\"").output);
        }

        static string TrueTypeFile(string name)
        {
            // Returns the first match of a recursive search and throws if none exists.
            foreach (string f in Directory.GetFiles("/usr/share/fonts", name, SearchOption.AllDirectories))
                return f;
            throw new FileNotFoundException(name);
        }
    }
}
