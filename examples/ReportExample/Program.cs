/*
 * Builds a 24-row sample table and lays out a banded report in code: a report header, column
 * headings, a group per category, detail rows with a barcode, group totals and a numbered page
 * footer. The report is generated once, and that single generated document is exported to four
 * files in the given folder. Add sizes a section, fills it and appends it to the report in call
 * order.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DataReports;
using DataReports.ImageExport;
using DataReports.PDFExport;
using DataReports.XLSExport;

namespace ReportExample
{
    /// <summary>
    /// The library's example: a report built in code on a DataTable, generated, then written
    /// as PDF, XLSX, DOCX and PNG into the folder given on the command line.
    /// Sizes and positions are in design pixels, 96 to the inch.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Exactly one argument is accepted; any other count prints the usage to standard error
            // and exits with 1.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ReportExample <output folder>");
                return 1;
            }
            // CreateDirectory also succeeds on an existing folder, and FullName makes every
            // printed path absolute.
            string dir = Directory.CreateDirectory(args[0]).FullName;

            // The data: items in three categories.
            var table = new DataTable("Items");
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Item", typeof(string));
            table.Columns.Add("Qty", typeof(int));
            table.Columns.Add("InStock", typeof(bool));
            string[] categories = { "Hardware", "Software", "Supplies" };
            // i / 8 keeps each category's rows together. For i = 9 the row is Software, "1010",
            // "Item 10", Qty 63 % 25 = 13, and InStock false because 9 % 3 is 0.
            for (int i = 0; i < 24; i++)
                table.Rows.Add(categories[i / 8], (1001 + i).ToString(), "Item " + (i + 1), (i * 7) % 25, i % 3 != 0);

            // A small picture drawn in code.
            var logo = new Bitmap(64, 32);
            // Only the drawing surface is disposed; the bitmap itself is handed to the picture
            // control below.
            using (var g = Graphics.FromImage(logo))
            {
                g.Clear(Color.SteelBlue);
                g.FillEllipse(Brushes.Gold, 4, 4, 24, 24);
                g.FillRectangle(Brushes.White, 34, 8, 26, 16);
            }

            var report = new obtaDexReport();
            // The title spans 0 to 500 and the logo 504 to 600, the same 600-pixel (6.25-inch)
            // width the lines use.
            Add(report, new ReportHeader("ReportHeader"), 60,
                new obtaDexLabel("title") { Text = "Inventory by category", TextFont = new Font("DejaVu Sans", 18, FontStyle.Bold), Location = new PointF(0, 8), Size = new SizeF(500, 40) },
                new obtaDexPicture { Name = "logo", Image = logo, SizeMode = SizeMode.StretchImage, Location = new PointF(504, 6), Size = new SizeF(96, 48) });
            // The headings' X positions 0, 110, 240, 300 and 400 match the detail controls, so
            // each heading sits over its column; the line at Y 28 fits inside the 30-pixel
            // section.
            Add(report, new PageHeader("PageHeader"), 30,
                new obtaDexLabel("hCode") { Text = "Code", Location = new PointF(0, 4), Size = new SizeF(100, 22) },
                new obtaDexLabel("hItem") { Text = "Item", Location = new PointF(110, 4), Size = new SizeF(120, 22) },
                new obtaDexLabel("hQty") { Text = "Qty", Location = new PointF(240, 4), Size = new SizeF(50, 22) },
                new obtaDexLabel("hStock") { Text = "In stock", Location = new PointF(300, 4), Size = new SizeF(80, 22) },
                new obtaDexLabel("hBarcode") { Text = "Barcode", Location = new PointF(400, 4), Size = new SizeF(200, 22) },
                new obtaDexLine { Name = "hLine", X1 = 0, Y1 = 28, X2 = 600, Y2 = 28, LineWeight = 2 });
            // Grouped on Category; with the rows built in category order, this data forms three
            // groups.
            Add(report, new GroupHeader("GroupHeader") { GroupFields = new[] { "Category" } }, 34,
                new obtaDexShape { Name = "gMark", Style = ShapeStyle.Ellipse, BackColor = Color.SteelBlue, Location = new PointF(0, 9), Size = new SizeF(16, 16) },
                new obtaDexTextBox { Name = "gCategory", DataField = "Category", TextFont = new Font("DejaVu Sans", 11, FontStyle.Bold), Location = new PointF(22, 4), Size = new SizeF(300, 26) });
            // The barcode sizes itself; Module and BarHeight are in millimetres (0.53 mm is two pixels at 96 dpi).
            Add(report, new Detail("Detail") { KeepTogether = true }, 56,
                new obtaDexTextBox { Name = "dCode", DataField = "Code", Location = new PointF(0, 16), Size = new SizeF(100, 22) },
                new obtaDexTextBox { Name = "dItem", DataField = "Item", Location = new PointF(110, 16), Size = new SizeF(120, 22) },
                new obtaDexTextBox { Name = "dQty", DataField = "Qty", Location = new PointF(240, 16), Size = new SizeF(50, 22) },
                new obtaDexCheckBox { Name = "dStock", DataField = "InStock", Text = "", Location = new PointF(300, 16), Size = new SizeF(80, 22) },
                new obtaDexBarcode { Name = "dBarcode", DataField = "Code", BarcodeType = DataReports.Barcodes.BarCodeType.Code128, Module = 0.53f, BarHeight = 6, Location = new PointF(400, 2), Size = new SizeF(200, 52) });
            // Sums Qty over the group's rows; for Hardware (i = 0 to 7) that is
            // 0+7+14+21+3+10+17+24 = 96.
            Add(report, new GroupFooter("GroupFooter"), 34,
                new obtaDexLabel("gTotalLabel") { Text = "Total quantity", Location = new PointF(110, 6), Size = new SizeF(120, 22) },
                new obtaDexTextBox { Name = "gTotal", DataField = "Qty", SummaryFunc = AggregateType.Sum, TextFont = new Font("DejaVu Sans", 10, FontStyle.Bold), Location = new PointF(240, 4), Size = new SizeF(50, 26) });
            // Kept in a variable so the footer's Initialize handler can set its text; its right
            // edge ends at 600.
            var pageNumber = new obtaDexLabel("pageNumber") { TextAlign = ContentAlignment.TopRight, Location = new PointF(500, 8), Size = new SizeF(100, 22) };
            var pageFooter = Add(report, new PageFooter("PageFooter"), 34,
                new obtaDexLine { Name = "fLine", X1 = 0, Y1 = 4, X2 = 600, Y2 = 4 },
                new obtaDexLabel("fText") { Text = "Report example", Location = new PointF(0, 8), Size = new SizeF(300, 22) },
                pageNumber);
            // The page footer is set up once per page, in page order: count the pages there.
            int page = 0;
            // ++page counts before the text is built, so the first page reads "Page 1"; page is
            // never reset, so a second Generate in the same run would continue the count.
            pageFooter.Initialize += (s, e) => pageNumber.Text = "Page " + ++page;

            report.DataSource = table;
            // The data source must be set before Generate, and every export below reads the same
            // Document, so the layout runs only once.
            report.Generate();
            Document doc = report.Document;

            string pdf = Path.Combine(dir, "report.pdf");
            new PDFDocument().Export(doc, pdf);
            Wrote(pdf);
            string xlsx = Path.Combine(dir, "report.xlsx");
            new XLSDocument().Export(doc, xlsx);
            Wrote(xlsx);
            string docx = Path.Combine(dir, "report.docx");
            new MSWordDocument().Export(doc, docx);
            Wrote(docx);
            string png = Path.Combine(dir, "report.png");
            // The using block closes the file before Wrote reads its length; the export asks for
            // pages 1 through doc.Pages.Count.
            using (var stream = File.Create(png))
                new ImageDocument().Export(stream, ImageFormat.Png, doc, 1, doc.Pages.Count);
            Wrote(png);
            return 0;
        }

        /// <summary>
        /// The generic return keeps the concrete section type, as pageFooter needs for its
        /// Initialize event.
        /// </summary>
        static T Add<T>(obtaDexReport report, T section, float height, params obtaDexControl[] controls) where T : Section
        {
            section.Height = height;
            foreach (var c in controls)
                section.Controls.Add(c);
            report.Sections.Add(section);
            return section;
        }

        static void Wrote(string file)
        {
            // Reads the size from disk after the exporter has finished, so it reports the written
            // file's real length.
            Console.WriteLine("wrote " + file + " (" + new FileInfo(file).Length + " bytes)");
        }
    }
}
