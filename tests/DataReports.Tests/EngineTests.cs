using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DataReports;
using Xunit;

namespace DataReports.Tests
{
    /// <summary>
    /// Page generation, drawing, printing, find and thumbnails on reports built in code.
    /// </summary>
    public class EngineTests
    {
        static DataTable Table(int rows, int perGroup = 20)
        {
            var t = new DataTable("t");
            t.Columns.Add("Cat", typeof(string));
            t.Columns.Add("Item", typeof(string));
            t.Columns.Add("Qty", typeof(int));
            for (int i = 0; i < rows; i++)
                t.Rows.Add("Cat" + (i / perGroup), "Item " + i, i);
            return t;
        }

        static obtaDexTextBox Box(string name, string field, float x, float w = 100, float h = 24)
        {
            return new obtaDexTextBox { Name = name, DataField = field, Location = new PointF(x, 0), Size = new SizeF(w, h) };
        }

        static T Add<T>(obtaDexReport r, T s, float height, params obtaDexControl[] controls) where T : Section
        {
            s.Height = height;
            foreach (var c in controls) s.Controls.Add(c);
            r.Sections.Add(s);
            return s;
        }

        /// <summary>RH, PH, GH on Cat, Detail (Item, Qty), GF with a Qty total, PF, RF with a grand total.</summary>
        static obtaDexReport Grouped(DataTable t, AggregateType fx = AggregateType.Sum)
        {
            var r = new obtaDexReport();
            Add(r, new ReportHeader("RH"), 40, new obtaDexLabel("title") { Text = "Inventory", Location = new PointF(0, 0), Size = new SizeF(300, 36) });
            Add(r, new PageHeader("PH"), 30, new obtaDexLabel("head") { Text = "Item", Size = new SizeF(200, 24) });
            Add(r, new GroupHeader("GH"), 30, Box("cat", "Cat", 0, 200));
            Add(r, new Detail("Detail"), 26, Box("item", "Item", 20, 200), Box("qty", "Qty", 300));
            var gsum = Box("gsum", "Qty", 300); gsum.SummaryFunc = fx;
            Add(r, new GroupFooter("GF"), 30, gsum);
            Add(r, new PageFooter("PF"), 30, new obtaDexLabel("foot") { Text = "footer", Size = new SizeF(200, 24) });
            var total = Box("total", "Qty", 300); total.SummaryFunc = fx;
            Add(r, new ReportFooter("RF"), 30, total);
            r.DataSource = t;
            return r;
        }

        static IEnumerable<PageRow> Rows(Page p) { return p.PageRows.Cast<PageRow>(); }

        static string Text(PageField f)
        {
            return f is TextBoxField ? Convert.ToString(((TextBoxField)f).Value) : f is LabelField ? Convert.ToString(((LabelField)f).Value) : "";
        }

        /// <summary>Each page as "T[first field text]" per row, e.g. "R G D D ... F[190]".</summary>
        static List<string> Layout(Document doc, params SectionType[] shown)
        {
            var pages = new List<string>();
            foreach (Page p in doc.Pages)
                pages.Add(string.Join(" ", Rows(p).Select(row => row.Type.ToString().Substring(0, 1) + row.Type.ToString().Substring(5 < row.Type.ToString().Length ? 5 : 0, 1)
                    + (shown.Contains(row.Type) ? "[" + Text(row.PFields[0]) + "]" : ""))));
            return pages;
        }

        static float Bottom(Page p) { return Rows(p).Max(row => row.Top + row.Height); }

        [Fact]
        public void Generates_groups_details_and_totals_over_pages()
        {
            var r = Grouped(Table(60));
            r.Generate();
            Document doc = r.Document;

            var rows = doc.Pages.Cast<Page>().SelectMany(Rows).ToList();
            Assert.Equal(3, doc.Pages.Count);
            Assert.Equal(3L, doc.MaxPages);
            Assert.Equal(new[] { "Cat0", "Cat1", "Cat2" }, rows.Where(x => x.Type == SectionType.GroupHeader).Select(x => Text(x.PFields[0])));
            Assert.Equal(new[] { "190", "590", "990" }, rows.Where(x => x.Type == SectionType.GroupFooter).Select(x => Text(x.PFields[0])));
            Assert.Equal("1770", Text(rows.Last().PFields[0]));
            Assert.Equal(SectionType.ReportHeader, rows[0].Type);
            // a detail row cut by the page bottom goes on, split, at the top of the next page
            Assert.Equal(60, rows.Where(x => x.Type == SectionType.Detail).Select(x => x.RowIndex).Distinct().Count());
            foreach (Page p in doc.Pages)
            {
                Assert.NotNull(p.PageHeaderRow);
                Assert.True(Bottom(p) <= p.PageFooterRow.Top + 1e-4, "rows end above the page footer");
            }
        }


        static Document Items(params string[] items)
        {
            var t = new DataTable("t");
            t.Columns.Add("Item", typeof(string));
            foreach (string i in items) t.Rows.Add(i);
            var r = new obtaDexReport();
            Add(r, new Detail("Detail"), 26, Box("item", "Item", 0, 200));
            r.DataSource = t;
            r.Generate();
            return r.Document;
        }

        /// <summary>Every hit of a search as "page:text", going on from each hit until none is left.</summary>
        static List<string> FindAll(Document doc, string text, bool matchCase, bool whole, int step)
        {
            var info = new FindInfo { Text = text, IsMatchCase = matchCase, IsMatchWhole = whole, Step = step };
            info.page = doc.Pages.GetPage(step == 1 ? 0 : doc.Pages.Count - 1);
            var hits = new List<string>();
            while (hits.Count < 10 && doc.Find(info))
            {
                FindFieldInfo hit = info.Field;
                while (hit is FindSRInfo && ((FindSRInfo)hit).Field != null)
                    hit = ((FindSRInfo)hit).Field;   // a hit inside a sub-report
                hits.Add(info.page.PageIndex + ":" + Text(hit.PF));
                Assert.True(info.Bound.Width > 0 && info.Bound.Y >= 96, "bound in 96-dpi pixels below the top margin");
            }
            return hits;
        }

        [Theory]
        [InlineData("apple", false, false, 1, "1:Apple|1:apple pie")]
        [InlineData("apple", false, false, -1, "1:apple pie|1:Apple")]
        [InlineData("Apple", true, false, 1, "1:Apple")]
        [InlineData("APPLE", false, true, 1, "1:Apple")]       // whole word, any case
        [InlineData("apple", true, true, 1, "")]               // whole word, match case
        [InlineData("1.5", false, false, 1, "1:1.5")]          // the text is no pattern
        [InlineData("a(b", false, false, 1, "1:a(b")]          // nor is a bracket
        public void Finds_text_forward_and_back(string text, bool matchCase, bool whole, int step, string expected)
        {
            Document doc = Items("145", "Apple", "apple pie", "1.5", "a(b");
            Assert.Equal(expected, string.Join("|", FindAll(doc, text, matchCase, whole, step)));
        }

        [Fact]
        public void Find_by_page_number_starts_on_that_page_and_wraps_to_the_first()
        {
            var r = Grouped(Table(60));
            r.Generate();
            int page = 1;
            Assert.True(r.Document.Find("Item 0", ref page));   // page 1 is the first page
            Assert.Equal(1, page);
            page = 3;
            Assert.True(r.Document.Find("Item 1", ref page));
            Assert.Equal(1, page);
            page = 2;
            Assert.True(r.Document.Find("Item 59", ref page));
            Assert.Equal(2, page);
        }

        [Fact]
        public void Run_time_bar_height_and_upc_changes_reach_the_row_copies()
        {
            obtaDexControl c = new obtaDexBarcode { CodeText = "12345678901", Size = new SizeF(200, 60) };
            c.ConvertToInch_zm();
            mainPageField m = null;
            mainPageField.SetMainBarcode(ref m, ref c);
            var bc = (obtaDexBarcode)c;
            bc.BarHeight = bc.BarHeight + 1;
            bc.UPCSupplement = Barcodes.UPCSupplement.Digits5;
            BarcodeField copy = BarcodeField.GetNew(ref m, 0);
            Assert.Equal(bc.BarHeight, copy.barData.BarHeight);
            Assert.Equal(Barcodes.UPCSupplement.Digits5, copy.barUPCData.UPC);
        }

        /// <summary>Share of dark pixels in a part of an image.</summary>
        static double Ink(Bitmap b, Rectangle r)
        {
            int dark = 0;
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (b.GetPixel(x, y).GetBrightness() < 0.75f) dark++;
            return (double)dark / (r.Width * r.Height);
        }

        [Fact]
        public void PrintPage_draws_the_rows_where_they_lie()
        {
            var r = Grouped(Table(60));
            r.Generate();
            Document doc = r.Document;
            PageRow first = Rows(doc.Pages.GetPage(0)).First(x => x.Type == SectionType.Detail);
            using (var bmp = new Bitmap(800, 1100))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Display;
                doc.PrintPage(g, 0, 0);
                int top = (int)(first.Top * 96);
                Assert.True(Ink(bmp, new Rectangle(96 + 20, top, 100, 26)) > 0.01, "\"Item 0\" is drawn in its row");
                Assert.Equal(0, Ink(bmp, new Rectangle(0, 0, 800, 90)));   // the top margin stays blank
            }
        }

        [Fact]
        public void Thumbnails_show_each_page_and_pick_the_page_hit()
        {
            var r = Grouped(Table(60));
            r.Generate();
            var thumbs = new PageThumbnail();
            int selected = 0;
            thumbs.SelectionChanged += (s, e) => selected = thumbs.SelectedPageNo;
            thumbs.SetDocument(r.Document);
            // Scrolled one page down after page 1 was shown, page 2 is built and hit.
            int slot = thumbs.Height / 3;
            thumbs.SetPageRange(new Rectangle(0, 0, thumbs.Width, slot));
            RectangleF first = thumbs.PageThumbnailList[1].PageBound;
            var second = thumbs.GetPageThumbnail(Point.Round(new PointF(first.X + 5, first.Y + slot + 5)), new Rectangle(0, slot, thumbs.Width, slot), false);
            Assert.Same(thumbs.PageThumbnailList[2], second);
            var client = new Rectangle(0, 0, thumbs.Width, thumbs.Height);
            thumbs.SetPageRange(client);
            Assert.Equal(3, thumbs.ToPageNo);
            var image = (Bitmap)thumbs.PageThumbnailList[1].PageImage;
            Assert.True(Ink(image, new Rectangle(5, 5, image.Width - 10, image.Height - 10)) > 0.005, "page 1 is drawn");
            var third = thumbs.PageThumbnailList[3];
            var hit = thumbs.GetPageThumbnail(Point.Round(new PointF(third.PageBound.X + 5, third.PageBound.Y + 5)), client, true);
            Assert.Same(third, hit);
            Assert.Equal(3, selected);
        }

        [Fact]
        public void Prints_every_page_on_the_stand_in_printer()
        {
            // runs where the CUPS PDF queue is installed (README); its files land in ~/PDF
            if (!System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().Contains("PDF"))
                return;
            string dir = System.IO.Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "/root", "PDF");
            var before = System.IO.Directory.Exists(dir) ? System.IO.Directory.GetFiles(dir) : new string[0];
            var r = Grouped(Table(60));
            r.Generate();
            r.Document.Print();
            string made = null;
            for (int i = 0; i < 100 && made == null; i++)
            {
                System.Threading.Thread.Sleep(200);
                made = System.IO.Directory.Exists(dir) ? System.IO.Directory.GetFiles(dir).Except(before).FirstOrDefault() : null;
            }
            Assert.NotNull(made);
            string pdf = "";
            for (int i = 0; i < 100 && !pdf.TrimEnd().EndsWith("%%EOF"); i++)
            {
                System.Threading.Thread.Sleep(200);
                pdf = System.IO.File.ReadAllText(made, System.Text.Encoding.GetEncoding("ISO-8859-1"));
            }
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(pdf, @"/Type\s*/Page[^s]").Count);
            System.IO.File.Delete(made);
        }

        [Fact]
        public void Cross_section_lines_get_the_ends_that_fall_in_each_band()
        {
            var r = new obtaDexReport();
            var gh = Add(r, new GroupHeader("GH") { GroupFields = new[] { "Cat" } }, 30, Box("cat", "Cat", 0));
            var d = Add(r, new Detail("Detail"), 26, Box("item", "Item", 20, 200));
            var gf = Add(r, new GroupFooter("GF"), 30);
            Func<Section, Section, float, CrossSectionLine> line = (from, to, x) => new CrossSectionLine { StartSection = from, EndSection = to, StartPointX = x, StartPointY = 5, EndPointX = x, EndPointY = 20 };
            r.CrossSectionControls.Add(line(d, gf, 10));    // starts in the detail
            r.CrossSectionControls.Add(line(gh, d, 20));    // ends there
            r.CrossSectionControls.Add(line(gh, gf, 30));   // passes through
            r.DataSource = Table(1);
            r.Generate();
            PageRow detail = Rows(r.Document.Pages.GetPage(0)).First(x => x.Type == SectionType.Detail);
            Assert.Equal(new[] { CrossSectionVertex_zm.Top, CrossSectionVertex_zm.Bottom, CrossSectionVertex_zm.None },
                detail.CrossSectionFields.Cast<CrossSectionField>().Select(f => f.Info.Vertex).ToArray());
        }

        [Fact]
        public void Rich_text_grows_to_the_merged_field_values()
        {
            string rtf;
            using (var box = new System.Windows.Forms.RichTextBox { Text = "Note: [!Item]" })
                rtf = box.Rtf;
            var r = new obtaDexReport();
            Add(r, new Detail("Detail") { CanGrow = true }, 26, new obtaDexRichText { Name = "note", RTF = rtf, CanGrow = true, Location = new PointF(0, 0), Size = new SizeF(200, 24) });
            var t = new DataTable("t");
            t.Columns.Add("Item", typeof(string));
            t.Rows.Add(string.Join(" ", Enumerable.Repeat("longer words", 30)));
            r.DataSource = t;
            r.Generate();
            PageRow detail = Rows(r.Document.Pages.GetPage(0)).Single(x => x.Type == SectionType.Detail);
            Assert.True(detail.Height > 1f, "grown to the merged text, not to \"[!Item]\" (height: " + detail.Height + " in)");
        }

        static List<Page> Pages(obtaDexReport r) { r.Generate(); return r.Document.Pages.Cast<Page>().ToList(); }

        static Section Get(obtaDexReport r, SectionType t) { return r.Sections.Cast<Section>().First(x => x.Type == t); }

        /// <summary>The row types of one page, one letter each (R, P, G = header, F = group footer, D, E = report footer).</summary>
        static string Kinds(Page p)
        {
            return string.Concat(Rows(p).Select(x => x.Type == SectionType.GroupFooter ? "F" : x.Type == SectionType.ReportFooter ? "E" : x.Type.ToString().Substring(0, 1)));
        }

        [Fact]
        public void New_page_before_and_after_bands()
        {
            var r = Grouped(Table(9, 3));
            ((GroupHeader)Get(r, SectionType.GroupHeader)).NewPage = NewPage.Before;
            Assert.Equal(new[] { "R", "GDDDF", "GDDDF", "GDDDFE" }, Pages(r).Select(Kinds));
            r = Grouped(Table(9, 3));
            ((GroupFooter)Get(r, SectionType.GroupFooter)).NewPage = NewPage.After;
            ((ReportFooter)Get(r, SectionType.ReportFooter)).NewPage = NewPage.Before;
            Assert.Equal(new[] { "RGDDDF", "GDDDF", "GDDDF", "E" }, Pages(r).Select(Kinds));
        }

        [Fact]
        public void Keep_together_moves_rows_and_groups_whole_to_the_next_page()
        {
            var r = Grouped(Table(60));
            ((Detail)Get(r, SectionType.Detail)).KeepTogether = true;
            var pages = Pages(r);
            var ids = pages.Select(p => Rows(p).Where(x => x.Type == SectionType.Detail).Select(x => x.RowIndex).ToList()).ToList();
            for (int i = 1; i < ids.Count; i++)
                Assert.Empty(ids[i].Intersect(ids[i - 1]));   // no detail row on two pages
            Assert.All(pages.Take(pages.Count - 1), p => Assert.True(Bottom(p) <= p.PageFooterRow.Top + 1e-4));

            r = Grouped(Table(60));
            ((GroupHeader)Get(r, SectionType.GroupHeader)).GroupKeepTogether = GroupKeepTogether.All;
            pages = Pages(r);
            Assert.Equal(new[] { "RGDDDDDDDDDDDDDDDDDDDDF", "GDDDDDDDDDDDDDDDDDDDDF", "GDDDDDDDDDDDDDDDDDDDDFE" }, pages.Select(Kinds));
        }

        [Fact]
        public void A_row_starting_at_the_page_bottom_takes_its_top_line_to_the_next_page()
        {
            // 36 rows of 0.25 in fill Letter's 9 in exactly; row 36 is cut at its top.
            var r = new obtaDexReport();
            r.PageSetting.PaperKind = System.Drawing.Printing.PaperKind.Letter;
            Add(r, new Detail("Detail"), 24, new obtaDexLine { Name = "ln", X2 = 500 });
            r.DataSource = Table(37);
            PageRow next = Rows(Pages(r)[1]).First();
            Assert.Equal(36, next.RowIndex);
            Assert.Single(next.PFields.Cast<PageField>());   // the line goes with its row
        }

        [Fact]
        public void Report_footer_printed_at_the_bottom()
        {
            var r = Grouped(Table(3));
            ((ReportFooter)Get(r, SectionType.ReportFooter)).PrintAtBottom = true;
            Page p = Pages(r).Single();
            PageRow rf = Rows(p).Last();
            Assert.Equal(SectionType.ReportFooter, rf.Type);
            Assert.Equal(p.PageFooterRow.Top, rf.Top + rf.Height, 3);
        }

        [Fact]
        public void Group_header_repeats_on_the_pages_its_group_runs_on()
        {
            var r = Grouped(Table(60, 60));
            ((GroupHeader)Get(r, SectionType.GroupHeader)).RepeatAllPages = true;
            var pages = Pages(r);
            Assert.True(pages.Count > 1);
            Assert.All(pages.Skip(1), p => Assert.Equal("Cat0", Text(Rows(p).First().PFields[0])));
        }

        [Fact]
        public void Text_boxes_grow_and_shrink_with_their_text()
        {
            var t = Table(2);
            t.Rows[0]["Item"] = string.Join(" ", Enumerable.Repeat("many words", 20));
            t.Rows[1]["Item"] = "one";
            var r = new obtaDexReport();
            var item = Box("item", "Item", 0, 150, 40);
            item.CanGrow = item.CanShrink = true;
            Add(r, new Detail("Detail") { CanGrow = true, CanShrink = true }, 44, item);
            r.DataSource = t;
            var rows = Rows(Pages(r)[0]).ToList();
            Assert.True(rows[0].Height > 1f, "grown: " + rows[0].Height);
            Assert.True(rows[1].Height < 40f / 96, "shrunk: " + rows[1].Height);
        }

        [Fact]
        public void Page_break_control_starts_a_new_page_per_detail()
        {
            var r = Grouped(Table(3));
            Get(r, SectionType.Detail).Controls.Add(new obtaDexPageBreak { Enabled = true, Location = new PointF(0, 25) });
            // the band is cut at the break: its rest opens the next page
            Assert.Equal(new[] { "RGD", "DD", "DD", "DFE" }, Pages(r).Select(Kinds));
        }

        [Theory]
        [InlineData(NewPage.None, NewPage.None)]
        [InlineData(NewPage.After, NewPage.Before)]
        public void Roll_paper_is_one_page_as_high_as_its_content(NewPage header, NewPage footer)
        {
            var r = Grouped(Table(60));
            r.UseRollPaper = true;
            ((ReportHeader)Get(r, SectionType.ReportHeader)).NewPage = header;
            ((ReportFooter)Get(r, SectionType.ReportFooter)).NewPage = footer;
            var pages = Pages(r);
            Assert.Single(pages);
            Assert.Equal(pages[0].PageFooterRow.Top + pages[0].PageFooterRow.Height + 1, r.Document.PageHeight, 2);
        }

        [Fact]
        public void Multi_column_detail_puts_records_side_by_side()
        {
            var r = Grouped(Table(6, 6));
            ((Detail)Get(r, SectionType.Detail)).MultiColumn.ColumnCount = 3;
            var details = Pages(r).SelectMany(Rows).Where(x => x.Type == SectionType.Detail).ToList();
            Assert.Equal(2, details.Count);
            var fields = details[0].PFields.Cast<PageField>().ToList();
            Assert.Equal(new[] { "Item 0", "0", "Item 1", "1", "Item 2", "2" }, fields.Select(Text));
            Assert.True(fields[2].X > fields[1].X + fields[1].Width - 1e-4, "column 2 right of column 1");
        }

        [Theory]
        [InlineData(AggregateType.Sum, "190", "1770")]
        [InlineData(AggregateType.Count, "20", "60")]
        [InlineData(AggregateType.Avg, "9", "29")]              // of whole numbers, as DataTable.Compute gives it
        [InlineData(AggregateType.Min, "0", "0")]
        [InlineData(AggregateType.Max, "19", "59")]
        public void Footers_total_their_group_and_the_report(AggregateType fx, string firstGroup, string report)
        {
            var rows = Pages(Grouped(Table(60), fx)).SelectMany(Rows).ToList();
            Assert.Equal(firstGroup, Text(rows.First(x => x.Type == SectionType.GroupFooter).PFields[0]));
            Assert.Equal(report, Text(rows.Last().PFields[0]));
        }

        [Theory]
        [InlineData(SummaryRunning.Group, "590")]
        [InlineData(SummaryRunning.All, "780")]
        public void Running_totals_per_group_and_overall(SummaryRunning running, string atRow39)
        {
            var r = Grouped(Table(60));
            var run = Box("run", "Qty", 420);
            run.SummaryFunc = AggregateType.Sum;
            run.SummaryRunning = running;
            Get(r, SectionType.Detail).Controls.Add(run);
            PageRow row39 = Pages(r).SelectMany(Rows).Last(x => x.Type == SectionType.Detail && x.RowIndex == 39);
            Assert.Equal(atRow39, Text(row39.PFields.Cast<PageField>().Single(f => f.control == run)));
        }

        [Fact]
        public void Page_footer_totals_its_page()
        {
            var r = Grouped(Table(60));
            var sum = Box("psum", "Qty", 300);
            sum.SummaryFunc = AggregateType.Sum;
            Get(r, SectionType.PageFooter).Controls.Add(sum);
            Get(r, SectionType.Detail).Controls.Insert(0, new obtaDexLabel("each") { Text = "each", Location = new PointF(520, 0), Size = new SizeF(60, 24) });
            var seen = new HashSet<int>();
            foreach (Page p in Pages(r))
            {
                // a row split over two pages counts on the page it starts on
                var ids = Rows(p).Where(x => x.Type == SectionType.Detail).Select(x => x.RowIndex).Where(seen.Add).ToList();
                Assert.Equal(ids.Count == 0 ? "" : ids.Sum().ToString(), Text(p.PageFooterRow.PFields.Cast<PageField>().Single(f => f.control == sum)));
            }
        }

        [Theory]
        [InlineData(AggregateType.Sum, "Qty", "3 15 36 36")]
        [InlineData(AggregateType.Count, "Item", "3 6 9 9")]
        public void Page_footer_running_total_goes_on_over_every_page(AggregateType fx, string field, string perPage)
        {
            var r = Grouped(Table(9, 3));
            ((GroupFooter)Get(r, SectionType.GroupFooter)).NewPage = NewPage.After;
            ((ReportFooter)Get(r, SectionType.ReportFooter)).NewPage = NewPage.Before;   // a last page without details
            var run = Box("prun", field, 300);
            run.SummaryFunc = fx;
            run.SummaryRunning = SummaryRunning.All;
            Get(r, SectionType.PageFooter).Controls.Add(run);
            Assert.Equal(perPage, string.Join(" ", Pages(r).Select(p => Text(p.PageFooterRow.PFields.Cast<PageField>().Single(f => f.control == run)))));
        }

        static List<bool> QtyShown(obtaDexReport r)
        {
            return Pages(r).SelectMany(Rows).Where(x => x.Type == SectionType.Detail)
                .Select(x => x.PFields.Cast<PageField>().Single(f => f.control.Name == "qty").visible).ToList();
        }

        [Fact]
        public void Report_and_section_events_change_fields_while_the_report_runs()
        {
            var r = Grouped(Table(6, 3));
            var calls = new List<string>();
            r.ReportStart += (s, e) => calls.Add("start");
            r.DataInitialize += (s, e) => calls.Add("init");
            r.ReportEnd += (s, e) => calls.Add("end");
            r.PageInitialize += (s, e) => calls.Add("page" + e.PageNumber);
            var detail = Get(r, SectionType.Detail);
            obtaDexControl qty = detail.Controls.Cast<obtaDexControl>().Single(c => c.Name == "qty");
            detail.Initialize += (s, e) => qty.Visible = Convert.ToInt32(r.GetCurrentDBValue("Qty")) % 2 == 0;
            Assert.Equal(new[] { true, false, true, false, true, false }, QtyShown(r));
            Assert.Equal(new[] { "start", "init", "page1", "end" }, calls);
        }

        [Theory]
        [InlineData(ScriptLanguage.CSharp, "int n;\npublic void Detail_Initialize(object sender, EventArgs e) {\n n++;\n foreach (obtaDexControl c in ((Section)sender).Controls) if (c.Name == \"qty\") c.Visible = n % 3 != 0;\n}")]
        [InlineData(ScriptLanguage.vbnet, "Dim n As Integer\nPublic Sub Detail_Initialize(sender As Object, e As EventArgs)\n n += 1\n For Each c As obtaDexControl In CType(sender, Section).Controls\n  If c.Name = \"qty\" Then c.Visible = n Mod 3 <> 0\n Next\nEnd Sub")]
        public void Scripts_change_fields_while_the_report_runs(ScriptLanguage language, string script)
        {
            // Mono compiles VB with vbnc, which Debian no longer ships: the VB case runs where it is
            bool vbnc = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(':').Any(d => System.IO.File.Exists(System.IO.Path.Combine(d, "vbnc")));
            if (language == ScriptLanguage.vbnet && Type.GetType("Mono.Runtime") != null && !vbnc)
                return;
            var r = Grouped(Table(6, 3));
            r.ScriptLanguage = language;
            r.Script = script;
            r.ScriptRefAssemblies = new[] { typeof(obtaDexReport).Assembly.Location };
            Assert.Equal(new[] { true, true, false, true, true, false }, QtyShown(r));
        }

        static obtaDexReport WithSubReport(out obtaDexSubReport sr)
        {
            var sub = new obtaDexReport();
            Add(sub, new Detail("SubDetail"), 24, Box("part", "Item", 0, 150));
            var parts = new DataTable("p");
            parts.Columns.Add("Item", typeof(string));
            foreach (string x in new[] { "bolt", "nut", "washer" }) parts.Rows.Add(x);
            sub.DataSource = parts;
            var r = new obtaDexReport();
            sr = new obtaDexSubReport { Name = "sr", Report = sub, CanGrow = true, Location = new PointF(200, 0), Size = new SizeF(200, 30) };
            Add(r, new Detail("Detail"), 32, Box("item", "Item", 0, 150), sr);
            r.DataSource = Table(2);
            return r;
        }

        [Fact]
        public void Sub_report_rows_are_built_inside_each_band_and_found()
        {
            obtaDexSubReport sr;
            var r = WithSubReport(out sr);
            var details = Pages(r).SelectMany(Rows).ToList();
            Assert.Equal(2, details.Count);
            var field = (PageSRField)details[1].PFields.Cast<PageField>().Single(f => f.Type == ControlType.SubReport);
            Assert.Equal(new[] { "bolt", "nut", "washer" }, field.pageRows.Cast<PageRow>().Select(x => Text(x.PFields[0])));
            Assert.True(details[1].Height >= 3 * 24 / 96f, "the band grows with its sub-report");
            Assert.Equal(new[] { "1:washer", "1:washer" }, FindAll(r.Document, "washer", false, false, 1));
            Assert.Equal(new[] { "1:nut", "1:nut" }, FindAll(r.Document, "nut", false, false, -1));
        }

        [Fact]
        public void Watermark_is_drawn_under_or_over_the_rows()
        {
            var r = Grouped(Table(3));
            r.WaterMark.Text = "DRAFT";
            r.WaterMark.Font = new Font("Arial", 72, FontStyle.Bold);
            r.WaterMark.ForeColor = Color.Black;
            r.WaterMark.Visible = true;
            r.Generate();
            using (var bmp = ThumbnailGenerator.DrawPage(r.Document, 0, 794, 1123))
                Assert.True(Ink(bmp, new Rectangle(96, 400, 600, 300)) > 0.02, "the watermark's text in mid-page");
        }

        [Fact]
        public void Bookmarks_follow_the_group_headers()
        {
            var r = Grouped(Table(60));
            obtaDexControl cat = Get(r, SectionType.GroupHeader).Controls[0];
            r.BookmarkTemplates.Add(new Bookmark(cat, "Group"));
            r.Generate();
            r.Document.SetBookmark();
            var nodes = r.Document.BookmarkNode.Nodes;
            Assert.Equal(new[] { "Cat0", "Cat1", "Cat2" }, nodes.Select(n => n.Text));
            Assert.Equal(new[] { 1, 1, 2 }, nodes.Select(n => n.PageIndex));
        }

        [Theory]
        [InlineData("\u0633\u0644\u0627\u0645", "\uFEB3\uFEFC\uFEE1")]           // seen initial, lam-alef as one final ligature, meem alone
        [InlineData("\u0645\u062D\u0645\u062F", "\uFEE3\uFEA4\uFEE4\uFEAA")]   // initial, medial, medial, final
        [InlineData("\u0628\u064E\u0627 ab", "\uFE91\u064E\uFE8E ab")]          // a mark between joined letters, Latin kept
        public void Arabic_letters_take_their_joined_forms(string text, string shaped)
        {
            Assert.Equal(shaped, new ArabicShaping(ArabicShaping.LETTERS_SHAPE).shape(text));
        }

        [Fact]
        public void Right_to_left_Arabic_text_wraps_within_its_width()
        {
            var font = new Font("DejaVu Sans", 12);
            if (new ComplexFont(font).IsError)
                return;   // needs an installed font with Arabic (fonts-dejavu-core)
            string text = string.Join(" ", Enumerable.Repeat("\u0633\u0644\u0627\u0645 \u0639\u0644\u064A\u0643\u0645", 6));
            var lines = new ProcessText_zm().Process(ref font, ref text, 1.5f, true);
            Assert.True(lines.Length > 2, "wrapped into " + lines.Length + " lines");
            Assert.Equal(text.Replace(" ", ""), string.Concat(lines.Select(l => l.Data.Substring(l.StartIndex, l.Length))).Replace(" ", ""));
            var metrics = new ComplexFont(font);
            Assert.All(lines, l => Assert.InRange(metrics.GetTextWidth(new ArabicShaping(ArabicShaping.LETTERS_SHAPE).shape(l.Data.Substring(l.StartIndex, l.Length).Trim()), 12) / 72f, 0.2f, 1.5f));
        }

        [Fact]
        public void Text_wraps_at_the_box_width()
        {
            var font = new Font("Arial", 10);
            string text = string.Join(" ", Enumerable.Repeat("abcde fghij", 20));
            var lines = new ProcessText_zm().Process(ref font, ref text, 2f, false);
            var metrics = new ComplexFont(font);   // the font file's own widths, in points
            for (int i = 0; i < lines.Length - 1; i++)
            {
                string line = lines[i].Data.Substring(lines[i].StartIndex, lines[i].Length).Trim();
                Assert.InRange(metrics.GetTextWidth(line, 10), 0, 144);
                Assert.True(metrics.GetTextWidth(line + " abcde", 10) > 144 - 4, "line " + i + " could take another word: " + line);
            }
            Assert.InRange(lines[0].Height, 0.14f, 0.18f);   // one 10 pt line
        }

        [Fact]
        public void Every_control_kind_is_drawn_on_its_page()
        {
            var picture = new Bitmap(8, 8);
            using (var g = Graphics.FromImage(picture)) g.Clear(Color.Black);
            string rtf;
            using (var box = new System.Windows.Forms.RichTextBox { Text = "Rich [!Item]" })
                rtf = box.Rtf;
            var controls = new obtaDexControl[]
            {
                new obtaDexLabel { Text = "Turned", Angle = Angle.Angle90, Location = new PointF(0, 0), Size = new SizeF(30, 90) },
                new obtaDexCheckBox { Text = "Checked", Checked = true, Location = new PointF(40, 0), Size = new SizeF(90, 24) },
                new obtaDexLine { X1 = 140, Y1 = 10, X2 = 230, Y2 = 80, LineWeight = 3 },
                new obtaDexShape { Style = ShapeStyle.Ellipse, BackColor = Color.Black, Location = new PointF(240, 0), Size = new SizeF(90, 90) },
                new obtaDexPicture { Image = picture, SizeMode = SizeMode.StretchImage, Location = new PointF(340, 0), Size = new SizeF(90, 90) },
                new obtaDexRichText { RTF = rtf, Location = new PointF(440, 0), Size = new SizeF(100, 40) },
                new obtaDexBarcode { CodeText = "12345", Location = new PointF(440, 50), Size = new SizeF(100, 40) },
            };
            var r = new obtaDexReport();
            Add(r, new Detail("Detail"), 96, controls);
            r.DataSource = Table(1);
            r.Generate();
            PageRow row = Rows(r.Document.Pages.GetPage(0)).Single();
            using (var bmp = ThumbnailGenerator.DrawPage(r.Document, 0, 794, 1123))
                foreach (obtaDexControl c in controls)
                {
                    PageField f = row.PFields.Cast<PageField>().Single(x => x.control == c);
                    var area = Rectangle.Round(new RectangleF(96 + f.X * 96, (row.Top + f.Y) * 96, Math.Max(f.Width * 96, 4), Math.Max(f.Height * 96, 4)));
                    Assert.True(Ink(bmp, area) > 0.01, c.Type + " is drawn");
                }
        }

        [Fact]
        public void Rich_text_is_split_over_pages()
        {
            string rtf;
            using (var box = new System.Windows.Forms.RichTextBox { Text = string.Join("\n", Enumerable.Range(1, 80).Select(i => "Line " + i)) })
                rtf = box.Rtf;
            var r = new obtaDexReport();
            Add(r, new Detail("Detail") { CanGrow = true }, 26, new obtaDexRichText { Name = "rt", RTF = rtf, CanGrow = true, Size = new SizeF(300, 24) });
            r.DataSource = Table(1);
            var pages = Pages(r);
            Assert.True(pages.Count >= 2, "80 lines take more than a page");
            var pieces = pages.Select(p => (RichTextField)Rows(p).Single().PFields[0]).ToList();
            Assert.Equal(0, pieces[0].charFrom);
            Assert.Equal(pieces[0].charTo + 1, pieces[1].charFrom);   // the next page goes on where this one stopped
        }
    }
}
