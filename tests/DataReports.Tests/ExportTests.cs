using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using DataReports;
using DataReports.ImageExport;
using DataReports.XLSExport;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace DataReports.Tests
{
    /// <summary>Reports exported to XLSX, DOCX, images and XPS page XAML, read back.</summary>
    public class ExportTests
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "exporttests");

        /// <summary>A report whose detail (2 in high) holds the given controls, over the given rows.</summary>
        static Document Generate(Action<obtaDexReport, Section> fill, params string[] names)
        {
            var t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Qty", typeof(double));
            foreach (string n in names.Length > 0 ? names : new[] { "Alpha", "Beta" })
                t.Rows.Add(n, 1.5);
            var r = new obtaDexReport();
            var d = new Detail("Detail") { Height = 192 };
            r.Sections.Add(d);
            fill(r, d);
            r.DataSource = t;
            r.Generate();
            return r.Document;
        }

        static Document EveryKind()
        {
            var bmp = new Bitmap(48, 24);
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
            return Generate((r, d) =>
            {
                d.Controls.Add(new obtaDexLabel("label") { Text = "Fixed label", ForeColor = Color.Red, Location = new PointF(10, 10), Size = new SizeF(200, 24) });
                d.Controls.Add(new obtaDexTextBox { Name = "textbox1", DataField = "Name", Location = new PointF(220, 10), Size = new SizeF(200, 24) });
                d.Controls.Add(new obtaDexTextBox { Name = "textbox2", DataField = "Qty", Location = new PointF(430, 10), Size = new SizeF(100, 24) });
                d.Controls.Add(new obtaDexLine { Name = "line3", X1 = 10, Y1 = 40, X2 = 400, Y2 = 40, LineColor = Color.Green, LineWeight = 2 });
                d.Controls.Add(new obtaDexShape { Name = "shape4", Style = ShapeStyle.Ellipse, BackColor = Color.Orange, Location = new PointF(10, 50), Size = new SizeF(96, 48) });
                d.Controls.Add(new obtaDexShape { Name = "shape5", Style = ShapeStyle.Rectangle, Location = new PointF(120, 50), Size = new SizeF(96, 48) });
                d.Controls.Add(new obtaDexPicture { Name = "picture6", Image = bmp, SizeMode = SizeMode.StretchImage, Location = new PointF(230, 50), Size = new SizeF(96, 48) });
                d.Controls.Add(new obtaDexCheckBox { Name = "checkbox7", Text = "Ticked", Checked = true, Location = new PointF(10, 110), Size = new SizeF(120, 24) });
                d.Controls.Add(new obtaDexRichText { Name = "richtext8", RTF = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 Rich \b text\b0\par}", Location = new PointF(140, 110), Size = new SizeF(200, 40) });
                d.Controls.Add(new obtaDexBarcode { Name = "barcode9", CodeText = "12345", Location = new PointF(350, 110), Size = new SizeF(200, 60) });
                r.CrossSectionControls.Add(new CrossSectionBox { StartSection = d, EndSection = d, StartPointX = 560, StartPointY = 50, EndPointX = 640, EndPointY = 150 });
            });
        }

        static string Save(string name)
        {
            Directory.CreateDirectory(Dir);
            return Path.Combine(Dir, name);
        }

        static void AssertValid(OpenXmlPackage p)
        {
            var errors = new OpenXmlValidator().Validate(p).Select(e => e.Description + " @ " + e.Path?.XPath).ToList();
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        [Fact]
        public void Report_with_every_field_kind_exports_to_valid_xlsx_and_docx()
        {
            var doc = EveryKind();
            string x = Save("all.xlsx"), w = Save("all.docx");
            new XLSDocument().Export(doc, x);
            // the same exporter writes a second file, whose pictures and check box need parts of their own
            var word = new MSWordDocument();
            word.Export(doc, Save("first.docx"));
            word.Export(doc, w);
            using (var s = SpreadsheetDocument.Open(x, false))
            {
                AssertValid(s);
                var strings = s.WorkbookPart.SharedStringTablePart.SharedStringTable.InnerText;
                Assert.Contains("Fixed label", strings);
                Assert.Contains("Beta", strings);
            }
            using (var d = WordprocessingDocument.Open(w, false))
            {
                AssertValid(d);
                Assert.Contains("Beta", d.MainDocumentPart.Document.InnerText);
                var parts = d.MainDocumentPart.Parts.Select(p => p.RelationshipId).ToList();
                var embeds = Regex.Matches(d.MainDocumentPart.Document.OuterXml, "r:embed=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                Assert.NotEmpty(embeds);
                Assert.All(embeds, id => Assert.Contains(id, parts));
            }
        }

        static WordprocessingDocument Word(Document doc, string name)
        {
            string w = Save(name);
            new MSWordDocument().Export(doc, w);
            return WordprocessingDocument.Open(w, false);
        }

        [Fact]
        public void Word_page_margins_are_the_distances_from_the_page_edges()
        {
            var doc = Generate((r, d) => { });
            using (var w = Word(doc, "margins.docx"))
            {
                var m = w.MainDocumentPart.Document.Body.GetFirstChild<W.SectionProperties>().GetFirstChild<W.PageMargin>();
                Assert.Equal((uint)Math.Round((doc.PageWidth - doc.PrintBound.Right) * 1440), m.Right.Value);
                Assert.Equal((int)Math.Round((doc.PageHeight - doc.PrintBound.Bottom) * 1440), m.Bottom.Value);
            }
        }

        [Fact]
        public void Word_keeps_line_breaks_and_writes_backgrounds_in_points_whatever_the_culture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var doc = Generate((r, d) =>
                {
                    d.BackColor = Color.LightBlue;
                    d.Controls.Add(new obtaDexLabel("l") { Text = "one\ntwo", Location = new PointF(10.5f, 10), Size = new SizeF(300, 48) });
                });
                using (var w = Word(doc, "culture.docx"))
                {
                    var body = w.MainDocumentPart.Document.Body;
                    Assert.Contains(body.Descendants<W.Text>(), t => t.Text == "two" && t.PreviousSibling() is W.Break);
                    Assert.All(body.Descendants<DocumentFormat.OpenXml.Vml.Rectangle>(), v => Assert.Matches(@"left:[\d.]+pt;top:[\d.]+pt;width:[\d.]+pt;height:[\d.]+pt", v.Style.Value));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Excel_writes_invariant_numbers_turns_text_as_drawn_and_keeps_rising_lines()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var t = new DataTable();
                t.Columns.Add("Dec", typeof(decimal));
                t.Columns.Add("When", typeof(DateTime));
                t.Rows.Add(1.5m, new DateTime(2024, 1, 1, 12, 0, 0));
                var r = new obtaDexReport();
                var d = new Detail("Detail") { Height = 192 };
                r.Sections.Add(d);
                d.Controls.Add(new obtaDexTextBox { Name = "dec", DataField = "Dec", Location = new PointF(0, 0), Size = new SizeF(96, 24) });
                d.Controls.Add(new obtaDexTextBox { Name = "when", DataField = "When", Location = new PointF(100, 0), Size = new SizeF(96, 24) });
                d.Controls.Add(new obtaDexLabel("down") { Text = "down", Angle = Angle.Angle270, Location = new PointF(200, 0), Size = new SizeF(24, 96) });
                d.Controls.Add(new obtaDexLabel("upside") { Text = "upside", Angle = Angle.Angle180, Location = new PointF(230, 0), Size = new SizeF(96, 24) });
                d.Controls.Add(new obtaDexLine { Name = "rise", X1 = 0, Y1 = 180, X2 = 96, Y2 = 120 });
                d.Controls.Add(new obtaDexLine { Name = "flat", X1 = 0, Y1 = 186, X2 = 96, Y2 = 186 });
                r.DataSource = t;
                r.Generate();
                string x = Save("invariant.xlsx");
                var xls = new XLSDocument();
                xls.Export(r.Document, x);
                // The same exporter writes the file again.
                xls.Export(r.Document, x);
                using (var s = SpreadsheetDocument.Open(x, false))
                {
                    var values = s.WorkbookPart.WorksheetParts.First().Worksheet.Descendants<X.CellValue>().Select(v => v.Text).ToList();
                    Assert.Contains("1.5", values);
                    Assert.Contains("45292.5", values);
                    var strings = s.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<X.SharedStringItem>().Select(i => i.InnerText).ToList();
                    var formats = s.WorkbookPart.WorkbookStylesPart.Stylesheet.CellFormats.Elements<X.CellFormat>().ToList();
                    Func<string, uint> rotation = text => s.WorkbookPart.WorksheetParts.First().Worksheet.Descendants<X.Cell>()
                        .Where(c => c.DataType?.Value == X.CellValues.SharedString && strings[int.Parse(c.CellValue.Text)] == text)
                        .Select(c => formats[(int)c.StyleIndex.Value].Alignment?.TextRotation?.Value ?? 0).Single();
                    Assert.Equal(180u, rotation("down"));
                    Assert.Equal(0u, rotation("upside"));
                    var lines = s.WorkbookPart.WorksheetParts.First().DrawingsPart.WorksheetDrawing.Elements<DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor>().ToList();
                    Assert.True(lines[0].Descendants<DocumentFormat.OpenXml.Drawing.Transform2D>().Single().VerticalFlip?.Value);
                    // The flat line covers one column, from its left boundary to its right one.
                    Assert.Equal("0", lines[1].FromMarker.ColumnId.Text);
                    Assert.Equal("1", lines[1].ToMarker.ColumnId.Text);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Failed_export_reaches_the_caller_and_leaves_the_file_closed()
        {
            // Two unnamed fields share the template name "", which the exporter refuses.
            var doc = Generate((r, d) =>
            {
                d.Controls.Add(new obtaDexTextBox { DataField = "Name", Size = new SizeF(96, 24) });
                d.Controls.Add(new obtaDexTextBox { DataField = "Qty", Location = new PointF(100, 0), Size = new SizeF(96, 24) });
            });
            string x = Save("failed.xlsx");
            Assert.ThrowsAny<Exception>(() => new XLSDocument().Export(doc, x));
            File.Open(x, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        static bool IsRed(Color c)
        {
            return c.R > 200 && c.G < 60 && c.B < 60;
        }

        static Document RedLabels()
        {
            return Generate((r, d) => d.Controls.Add(new obtaDexLabel("l") { Text = "x", BackColor = Color.Red, Location = new PointF(0, 0), Size = new SizeF(96, 24) }), "a", "b", "c", "d", "e", "f", "g");
        }

        [Theory]
        [InlineData("Png")]
        [InlineData("Jpeg")]
        [InlineData("Bmp")]
        [InlineData("Gif")]
        [InlineData("Tiff")]
        public void Image_export_stacks_the_pages_in_the_format(string format)
        {
            var doc = RedLabels();
            var fmt = (ImageFormat)typeof(ImageFormat).GetProperty(format).GetValue(null);
            var ms = new MemoryStream();
            new ImageDocument().Export(ms, fmt, doc, 1, 2);
            using (var b = new Bitmap(ms))
            {
                Assert.Equal(fmt.Guid, b.RawFormat.Guid);
                Assert.Equal(new Size((int)Math.Ceiling(doc.PageWidth * 96), (int)Math.Ceiling(doc.PageHeight * 96 * 2)), b.Size);
                // both pages show red labels down their left print edge
                foreach (int page in new[] { 0, 1 })
                    Assert.Contains(Enumerable.Range((int)(page * doc.PageHeight * 96), (int)(doc.PageHeight * 96)), y => IsRed(b.GetPixel((int)(doc.PrintBound.Left * 96) + 10, y)));
            }
        }

        [Theory]
        [InlineData(2, 2, true)]
        [InlineData(0, 1, false)]
        [InlineData(2, 1, false)]
        [InlineData(1, 99, false)]
        public void Page_range_is_one_based_inclusive_and_a_bad_range_writes_nothing(int from, int to, bool written)
        {
            var doc = Generate((r, d) => d.Controls.Add(new obtaDexTextBox { Name = "n", DataField = "Name", Size = new SizeF(96, 24) }), "a", "b", "c", "d", "e", "f", "g");
            Assert.True(doc.Pages.Count >= 2);
            var x = new MemoryStream();
            var w = new MemoryStream();
            new XLSDocument().Export(doc, x, from, to);
            new MSWordDocument().Export(doc, w, from, to);
            Assert.Equal(written, x.Length > 0);
            Assert.Equal(written, w.Length > 0);
            if (!written)
                return;
            var page2 = doc.Pages.GetPage(1).PageRows;
            string expected = string.Concat(Enumerable.Range(0, page2.Count).SelectMany(i => page2.Item(i).PFields.GetFields()).Where(f => f != null).Select(f => f.Value));
            Assert.NotEmpty(expected);
            using (var s = SpreadsheetDocument.Open(x, false))
                Assert.Equal(expected, s.WorkbookPart.SharedStringTablePart.SharedStringTable.InnerText);
            using (var d = WordprocessingDocument.Open(w, false))
                Assert.Equal(expected, d.MainDocumentPart.Document.Body.InnerText);
        }

        [Fact]
        public void Xps_page_xaml_places_the_drawn_page_by_its_image_key()
        {
            var doc = RedLabels();
            Bitmap drawn = null;
            string xaml = new DataReports.XPSExport.XamlHelperBase_zm().GetPage_zm(doc, 2, img => { drawn = new Bitmap(img); return "%WPFPRINT%k1"; }, true, false);
            var root = System.Xml.Linq.XElement.Parse(xaml);
            System.Xml.Linq.XNamespace ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            Assert.Equal(ns + "Canvas", root.Name);
            Assert.Equal(doc.PageWidth * 96, float.Parse((string)root.Attribute("Width"), CultureInfo.InvariantCulture), 3);
            var image = root.Element(ns + "Canvas").Element(ns + "Border").Element(ns + "Image");
            Assert.Equal("k1", (string)image.Attribute("Tag"));
            // the drawn page shows red labels down its left print edge
            Assert.Contains(Enumerable.Range(0, drawn.Height), y => IsRed(drawn.GetPixel((int)(doc.PrintBound.Left * drawn.Width / doc.PageWidth) + 10, y)));
            Assert.StartsWith(DataReports.XPSExport.XamlHelperBase_zm.tagError_zm, new DataReports.XPSExport.XamlHelperBase_zm().GetPage_zm(doc, doc.Pages.Count + 1, img => "", true, false));
        }
    }
}
