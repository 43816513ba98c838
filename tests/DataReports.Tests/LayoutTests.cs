using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using DataReports;
using DataReports.Barcodes;
using Xunit;

namespace DataReports.Tests
{
    public class LayoutTests
    {
        // Every section kind and every control kind, each with properties off their defaults.
        static obtaDexReport Report()
        {
            var r = new obtaDexReport { ScriptLanguage = ScriptLanguage.vbnet, ReportUnits = ReportUnits.cm_Units, BookmarkTitle = "Items" };
            r.PageSetting.PaperKind = PaperKind.Letter;
            r.Margins.Left = 0.5f;
            r.WaterMark.Text = "DRAFT";
            r.WaterMark.StdTxtAngle_zm = Angle.Right;
            var rh = new ReportHeader("RH") { Height = 40, NewPage = NewPage.After, BackColor = Color.FromArgb(40, 10, 20, 30) };
            var ph = new PageHeader("PH") { Height = 30 };
            var gh = new GroupHeader("GH") { GroupFields = new[] { "Cat" }, KeepTogether = true, RepeatAllPages = true };
            var d = new Detail("D") { Height = 24 };
            d.MultiColumn.ColumnCount = 2;
            var gf = new GroupFooter("GF") { NewPage = NewPage.After };
            var pf = new PageFooter("PF") { BackColor = Color.LightYellow };
            var rf = new ReportFooter("RF") { CanShrink = true };
            foreach (Section s in new Section[] { rh, ph, gh, d, gf, pf, rf })
                r.Sections.Add(s);
            var pic = new Bitmap(8, 8);
            pic.SetPixel(3, 3, Color.Blue);
            rh.Controls.Add(new obtaDexPicture("pic") { Left = 4, Width = 8, Height = 8, Image = pic, SizeMode = SizeMode.Squeeze });
            rh.Controls.Add(new obtaDexRichText("rtf") { Left = 20, Width = 200, Height = 24, RTF = @"{\rtf1\ansi Hello \b bold\b0}" });
            ph.Controls.Add(new obtaDexLabel("title") { Width = 300, Height = 30, Text = "Items <&>", TextFont = new Font("Arial", 12, FontStyle.Bold), ForeColor = Color.Navy });
            gh.Controls.Add(new obtaDexTextBox("cat") { Width = 150, Height = 24, DataField = "Cat", Angle = Angle.Angle0, BackColor = Color.Gainsboro });
            gh.Controls.Add(new obtaDexLine("rule") { X1 = 0, Y1 = 30, X2 = 300, Y2 = 30, LineStyle = LineStyle.Dash, LineWeight = 2 });
            var name = new obtaDexTextBox("name") { Left = 10, Width = 120, Height = 24, DataField = "Name", TextAlign = ContentAlignment.MiddleRight };
            name.Border.BorderBottomStyle = BorderLineStyle.Dot;
            d.Controls.Add(name);
            d.Controls.Add(new obtaDexCheckBox("ok") { Left = 140, Width = 60, Height = 24, DataField = "Ok", Text = "ok", CheckAlignment = ContentAlignment.MiddleRight });
            d.Controls.Add(new obtaDexBarcode("code") { Left = 200, Width = 150, Height = 22, DataField = "Name", BarcodeType = BarCodeType.Code128, AutoSize = false });
            d.Controls.Add(new obtaDexShape("dot") { Left = 360, Width = 10, Height = 10, Style = ShapeStyle.Ellipse, BackColor = Color.Red });
            d.Controls.Add(new obtaDexChart("chart") { Left = 380, Width = 10, Height = 10, ImageFormat = System.Drawing.Imaging.ImageFormat.Bmp });
            gf.Controls.Add(new obtaDexTextBox("sum") { Width = 100, Height = 24, DataField = "Qty", SummaryFunc = AggregateType.Sum, SummaryRunning = SummaryRunning.Group, OutputFormat = "0.00" });
            gf.Controls.Add(new obtaDexPageBreak("brk") { Top = 10, Enabled = false });
            rf.Controls.Add(new obtaDexSubReport("sub") { Width = 100, Height = 24, CanGrow = true });
            r.CrossSectionControls.Add(new CrossSectionBox("box") { StartSection = gh, EndSection = gf, StartPointX = 2, StartPointY = 2, EndPointX = 400, EndPointY = 30 });
            r.CrossSectionControls.Add(new CrossSectionLine("bar") { StartSection = ph, EndSection = pf, StartPointX = 420, EndPointX = 420, EndPointY = 20, LineColor = Color.Green });
            return r;
        }

        static string Xml(obtaDexReport r)
        {
            Stream s = null;
            r.SaveLayout(ref s);
            return new StreamReader(s).ReadToEnd();
        }

        // The report generated on 40 rows, each page drawn at 96 dpi (PNG bytes).
        static List<byte[]> Pages(obtaDexReport r)
        {
            var t = new DataTable();
            t.Columns.Add("Cat");
            t.Columns.Add("Name");
            t.Columns.Add("Ok", typeof(bool));
            t.Columns.Add("Qty", typeof(int));
            for (int i = 0; i < 40; i++)
                t.Rows.Add("C" + i / 15, "N" + i, i % 2 == 0, i);
            r.DataSource = t;
            r.Generate();
            var pages = new List<byte[]>();
            for (int i = 0; i < r.Document.Pages.Count; i++)
                using (var bmp = new Bitmap(816, 1056))
                {
                    using (var g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        g.PageUnit = GraphicsUnit.Display;
                        r.Document.PrintPage(g, i, 0);
                    }
                    var ms = new MemoryStream();
                    bmp.Save(ms, ImageFormat.Png);
                    pages.Add(ms.ToArray());
                }
            return pages;
        }

        [Theory]
        [InlineData(false, null)]
        [InlineData(true, null)]
        [InlineData(false, "s3cret")]
        [InlineData(true, "s3cret")]
        public void Layout_round_trips_through_file_and_stream(bool file, string password)
        {
            obtaDexReport r = Report(), loaded = new obtaDexReport();
            string path = Path.GetTempFileName();
            try
            {
                if (file)
                {
                    r.SaveLayout(path, password);
                    loaded.LoadLayout(path, password);
                }
                else
                {
                    Stream ms = new MemoryStream();
                    r.SaveLayout(ref ms, password);
                    ms.Position = 0;
                    loaded.LoadLayout(ref ms, password);
                }
                string xml = Xml(r);
                Assert.Equal(xml, Xml(loaded));
                // Aliased enum values are written by their canonical names.
                Assert.Contains("<StdTxtAngle_zm>Angle90</StdTxtAngle_zm>", xml);
                Assert.Contains("<ReportUnits>Centimeter</ReportUnits>", xml);
                Assert.Contains("<SizeMode>Zoom</SizeMode>", xml);
                Assert.Equal("RH PH GH D GF PF RF", string.Join(" ", loaded.Sections.Cast<Section>().Select(s => s.Name)));
                var box = (CrossSectionControl)loaded.CrossSectionControls[0];
                Assert.Same(loaded.Sections[2], box.StartSection);
                Assert.Same(loaded.Sections[4], box.EndSection);
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)((obtaDexPicture)loaded.Sections[0].Controls[0]).Image).GetPixel(3, 3).ToArgb());
                List<byte[]> pages = Pages(r), again = Pages(loaded);
                Assert.True(pages.Count > 2);
                Assert.Equal(pages.Count, again.Count);
                for (int i = 0; i < pages.Count; i++)
                    Assert.True(pages[i].SequenceEqual(again[i]), "page " + (i + 1) + " differs");
                // saved once more, the same report generates again
                Xml(r);
                again = Pages(r);
                Assert.Equal(pages.Count, again.Count);
                Assert.True(pages.Last().SequenceEqual(again.Last()), "last page differs");
                if (file && password != null)
                {
                    Assert.DoesNotContain("obtaDexTextBox", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path)));
                    Assert.Throws<CryptographicException>(() => new obtaDexReport().LoadLayout(path, "wrong"));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Loading_through_a_designer_host_sites_sections_and_controls()
        {
            var surface = new DesignSurface();
            surface.BeginLoad(typeof(System.Windows.Forms.UserControl));
            var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            host.Container.Add(new Component(), "name");
            Stream ms = new MemoryStream();
            Report().SaveLayout(ref ms);
            ms.Position = 0;
            var r = new obtaDexReport();
            r.LoadLayout(ref ms, host);
            Section d = r.Sections[3];
            Assert.Equal("D", d.Site.Name);
            Assert.Same(d, host.Container.Components["D"]);
            // "name" was taken, so the text box got a number added.
            Assert.Same(d.Controls[0], host.Container.Components["name1"]);
            Assert.Equal("box", r.CrossSectionControls[0].Site.Name);
            surface.Dispose();
        }

        [Fact]
        public void Layout_embedded_in_an_assembly_replaces_sections_and_watermark()
        {
            var r = new obtaDexReport();
            r.Sections.Add(new Detail("old"));
            r.WaterMark.Text = "old";
            r.LoadLayout(typeof(LayoutTests), "DataReports.Tests.Layout.xml");
            Assert.Equal("Header Detail", string.Join(" ", r.Sections.Cast<Section>().Select(s => s.Name)));
            var t = (obtaDexTextBox)r.Sections[1].Controls[0];
            Assert.Equal("Name", t.DataField);
            Assert.Equal(new RectangleF(12, 0, 200, 18), t.Bounds);
            Assert.Equal(PaperKind.A5, r.PaperKind);
            Assert.Equal("", r.WaterMark.Text);
        }
    }
}
