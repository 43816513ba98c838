/*
 * Exports small reports to PDF with different PDFDocument options and inspects the files with
 * external tools. qpdf checks structure, encryption and attachments, while pdfinfo, pdftotext,
 * pdffonts and pdftoppm read metadata, text, fonts and page images. Names builds a two-page report
 * with one name per page and an optional hook that changes it before generation. Save writes into
 * one shared temp folder, and AssertChecks fails on any nonzero qpdf exit. Inflated rewrites a
 * file with uncompressed streams so XMP, ICC and font maps can be matched as text. The tools must
 * be reachable by name through the path.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using DataReports;
using DataReports.PDFExport;
using DataReports.PDFExport.Graphics;
using Xunit;

namespace DataReports.Tests
{
    /// <summary>PDFDocument's options, each checked in the exported file with qpdf and poppler's tools.</summary>
    public class PdfOptionTests
    {
        /// <summary>
        /// File names come from the test case, so each run overwrites the previous output and a
        /// failing file can be inspected afterwards.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "pdfoptiontests");

        static string Run(string tool, string args)
        {
            var psi = new ProcessStartInfo(tool, args) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                // Output and error are joined, and a nonzero exit adds the "FAILED " prefix.
                // Callers that compare output exactly therefore also need the tool to succeed.
                string o = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode == 0 ? "" : "FAILED ") + o;
            }
        }

        static string Save(byte[] pdf, string name)
        {
            Directory.CreateDirectory(Dir);
            string f = Path.Combine(Dir, name + ".pdf");
            File.WriteAllBytes(f, pdf);
            return f;
        }

        static void AssertChecks(string file, string password = "")
        {
            string r = Run("qpdf", "--check --password=" + password + " \"" + file + "\"");
            Assert.False(r.StartsWith("FAILED"), r);
        }

        /// <summary>The file with its streams inflated, as text.</summary>
        static string Inflated(string file)
        {
            string q = file + ".qdf";
            // QDF mode with object streams disabled writes every object and stream uncompressed.
            // The tool's exit status is not checked here.
            Run("qpdf", "--qdf --object-streams=disable \"" + file + "\" \"" + q + "\"");
            // Code page 1252 maps each byte to one character, so binary parts such as the ICC
            // header keep their byte offsets in the string.
            return Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(q));
        }

        /// <summary>Two rows of names, one page each.</summary>
        static Document Names(Action<obtaDexReport, obtaDexTextBox> more = null)
        {
            var t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Rows.Add("Alpha");
            t.Rows.Add("Beta");
            var r = new obtaDexReport();
            // A 192-high detail with a page break after it puts Alpha on page 1 and Beta on page
            // 2.
            var d = new Detail("Detail") { Height = 192, NewPage = NewPage.After };
            r.Sections.Add(d);
            var tb = new obtaDexTextBox { DataField = "Name", Location = new PointF(10, 100), Size = new SizeF(200, 24) };
            d.Controls.Add(tb);
            // The hook runs before DataSource and Generate, so whatever it adds or changes appears
            // in the generated pages.
            if (more != null) more(r, tb);
            r.DataSource = t;
            r.Generate();
            return r.Document;
        }

        [Fact]
        public void Viewer_preferences_document_info_and_open_script_reach_catalog_and_info()
        {
            // Compression is off so the catalog entries and the JavaScript action can be found in
            // the raw file text.
            var pdf = new PDFDocument
            {
                Compress = false, PageMode = PageMode.FullScreen, NonFullScreenPageMode = PageMode.UseThumbs, HideToolbar = true,
                FitWindow = true, DisplayDocTitle = true, Title = "Stock (list)", Author = "Ann", Keywords = "k1",
                OpenActionJavaScript = "app.alert('hi');"
            };
            pdf.AddCustomProperty("Order", "42");
            string f = Save(pdf.Export(Names()), "viewer");
            AssertChecks(f);
            string s = File.ReadAllText(f);
            // Parentheses inside PDF literal strings are escaped with backslashes, as the
            // JavaScript entry shows.
            foreach (string k in new[] { "/PageMode /FullScreen", "/NonFullScreenPageMode /UseThumbs", "/HideToolbar true", "/FitWindow true",
                "/DisplayDocTitle true", "/Order (42)", "/S /JavaScript /JS (app.alert\\('hi'\\);)" })
                Assert.Contains(k, s);
            Assert.Matches(@"/OpenAction \d+ 0 R", s);
            string info = Run("pdfinfo", "\"" + f + "\"");
            // pdfinfo reads the title back with its parentheses intact, which confirms they were
            // escaped correctly in the info dictionary.
            Assert.Matches(@"Title:\s+Stock \(list\)", info);
            Assert.Matches(@"Author:\s+Ann", info);
        }

        [Theory]
        [InlineData(Encryption.RC4_40Bit, "R = 2", null, "%PDF-1.4")]
        [InlineData(Encryption.RC4_128Bit, "R = 3", null, "%PDF-1.4")]
        [InlineData(Encryption.AES_128Bit, "R = 4", "AESv2", "%PDF-1.4")]
        [InlineData(Encryption.AES_256Bit, "R = 6", "AESv3", "%PDF-1.7")]
        public void Encrypted_file_opens_with_its_passwords_only_and_keeps_its_permissions(Encryption encryption, string revision, string method, string header)
        {
            // Each case expects the security handler revision that qpdf reports, the string method
            // for the AES kinds, and the file header. Only AES 256 raises the header to 1.7.
            var pdf = new PDFDocument
            {
                Title = "Secret title",
                SecurityManager = new SecurityManager { UseEncryption = true, Encryption = encryption, UserPassword = "user", OwnerPassword = "owner", AllowPrint = false }
            };
            // The attachment is encrypted with the rest of the file, so reading it back with the
            // user password checks that its stream decrypts.
            pdf.EmbeddedFiles.Add(new PdfEmbeddedFile("note.txt", Encoding.ASCII.GetBytes("sealed")));
            string f = Save(pdf.Export(Names()), "enc" + encryption);
            AssertChecks(f, "user");
            Assert.StartsWith(header, File.ReadAllText(f));
            string show = Run("qpdf", "--show-encryption --password=user \"" + f + "\"");
            Assert.Contains(revision, show);
            Assert.Contains("print high resolution: not allowed", show);
            if (method != null)
                Assert.Contains("string encryption method: " + method, show);
            // The file must recognise the owner password, reject any other password, and keep its
            // text unreadable without the right one.
            Assert.Contains("Supplied password is owner password", Run("qpdf", "--show-encryption --password=owner \"" + f + "\""));
            Assert.Contains("Incorrect password", Run("qpdf", "--show-encryption --password=wrong \"" + f + "\""));
            Assert.Contains("Alpha", Run("pdftotext", "-upw user \"" + f + "\" -"));
            // The title is encrypted too, so pdfinfo shows it only when given the user password.
            Assert.Matches(@"Title:\s+Secret title", Run("pdfinfo", "-upw user \"" + f + "\""));
            Assert.DoesNotContain("Alpha", Run("pdftotext", "-upw wrong \"" + f + "\" -"));
            Assert.Equal("sealed", Run("qpdf", "--password=user --show-attachment=note.txt \"" + f + "\""));
        }

        [Theory]
        [InlineData(ComformanceLevel.PDF1B, "1", "%PDF-1.4")]
        [InlineData(ComformanceLevel.PDF2B, "2", "%PDF-1.7")]
        [InlineData(ComformanceLevel.ZUGFeRDBasic, "3", "%PDF-1.7")]
        public void PdfA_levels_write_xmp_output_intent_and_embedded_fonts_and_no_encryption(ComformanceLevel level, string part, string header)
        {
            // Encryption is requested, but the PDF/A export must leave it out, as the "not
            // encrypted" check below confirms.
            var pdf = new PDFDocument { ComformanceLevel = level, Title = "Invoice", Author = "Ann", SecurityManager = new SecurityManager { UseEncryption = true, UserPassword = "u" } };
            pdf.OutputIntents.Add(new PdfOutputIntent(new PdfICCProfile()) { OutputConditionIdentifier = "sRGB IEC61966-2.1" });
            if (level == ComformanceLevel.ZUGFeRDBasic)
                pdf.EmbeddedFiles.Add(new PdfEmbeddedFile("ZUGFeRD-invoice.xml", Encoding.UTF8.GetBytes("<Invoice/>")) { MimeType = "text/xml" });
            string f = Save(pdf.Export(Names()), "pdfa" + level);
            AssertChecks(f);
            Assert.StartsWith(header, File.ReadAllText(f));
            Assert.Contains("File is not encrypted", Run("qpdf", "--show-encryption \"" + f + "\""));
            // raw is matched for dictionary entries, and the inflated s for stream contents such
            // as the XMP packet and the ICC profile.
            string raw = File.ReadAllText(f, Encoding.GetEncoding(1252)), s = Inflated(f);
            Assert.Matches(@"/Type /Metadata\s+/Subtype /XML", raw);
            // Line breaks are removed so the part number matches however the XMP packet is
            // wrapped.
            Assert.Contains("<pdfaid:part>" + part + "</pdfaid:part><", s.Replace("\n", "").Replace("\r", ""));
            Assert.Contains("<pdfaid:conformance>B</pdfaid:conformance>", s);
            Assert.Matches(@"<xmp:CreateDate>\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d(Z|[+-]\d\d:\d\d)</xmp:CreateDate>", s);
            // GTS_PDFA1 is the output intent subtype PDF/A uses for every part, so parts 2 and 3
            // expect it as well.
            Assert.Matches(@"/S /GTS_PDFA1", raw);
            Assert.Matches(@"/DestOutputProfile \d+ 0 R", raw);
            // The ICC stream carries an sRGB v2 display profile whose size field is its length.
            int at = s.IndexOf("mntrRGB XYZ ", StringComparison.Ordinal);
            // In an ICC header the device class sits at offset 12, the signature "acsp" at 36 and
            // the size at 0. From the match, the signature is 24 characters on and the size 12
            // characters back.
            Assert.Equal("acsp", s.Substring(at + 24, 4));
            byte[] size = Encoding.GetEncoding(1252).GetBytes(s.Substring(at - 12, 4));
            // The four size bytes are combined most significant byte first, as ICC headers store
            // them.
            Assert.Equal(2524, (size[0] << 24) | (size[1] << 16) | (size[2] << 8) | size[3]);
            string fonts = Run("pdffonts", "\"" + f + "\"");
            // A pdffonts row with "no" in the emb column, followed by the sub and uni columns and
            // an object number, would mark a font that is not embedded.
            Assert.DoesNotMatch(@"\sno\s+(yes|no)\s+(yes|no)\s+\d+", fonts);
            if (level == ComformanceLevel.ZUGFeRDBasic)
            {
                Assert.Contains("<zf:ConformanceLevel>BASIC</zf:ConformanceLevel>", s);
                // The invoice XML must be linked from the /AF array with the Alternative
                // relationship and declared in the XMP extension.
                Assert.Matches(@"/AF \[\d+ 0 R", raw);
                Assert.Matches(@"/AFRelationship /Alternative", raw);
                Assert.Contains("ZUGFeRD-invoice.xml", Run("qpdf", "--list-attachments \"" + f + "\""));
            }
        }

        [Theory]
        [InlineData(ComformanceLevel.PDF1B)]
        [InlineData(ComformanceLevel.PDF2B)]
        [InlineData(ComformanceLevel.PDF3B)]
        public void PdfA_report_with_a_ticked_check_box_embeds_every_font_and_draws_the_tick(ComformanceLevel level)
        {
            // The hook adds a ticked check box to the detail section, so every page carries one.
            var doc = Names((r, tb) => r.Sections[0].Controls.Add(new obtaDexCheckBox { Text = "In stock", Checked = true, Location = new PointF(10, 10), Size = new SizeF(120, 24) }));
            string f = Save(new PDFDocument { ComformanceLevel = level }.Export(doc), "tick" + level);
            AssertChecks(f);
            Assert.DoesNotMatch(@"\sno\s+(yes|no)\s+(yes|no)\s+\d+", Run("pdffonts", "\"" + f + "\""));
            // Wingdings is not installed here: its stand-in, DejaVu Sans, draws the tick as U+2714.
            Assert.Matches("<(?!0000)[0-9A-F]{4}> <2714>", Inflated(f));
        }

        [Fact]
        public void Level_set_back_to_none_lifts_the_pdfa_rules_and_an_intent_may_come_without_profile()
        {
            // Setting PDF1B and then NONE must lift what the level forced, so the export accepts
            // EmbedFont off and an output intent without a profile.
            var pdf = new PDFDocument { ComformanceLevel = ComformanceLevel.PDF1B, EmbedFont = false };
            pdf.ComformanceLevel = ComformanceLevel.NONE;
            pdf.OutputIntents.Add(new PdfOutputIntent(null));
            var doc = Names((r, tb) => tb.TextFont = new Font("DejaVu Sans", 10));
            string f = Save(pdf.Export(doc), "none");
            AssertChecks(f);
            Assert.Contains("/OutputIntents", File.ReadAllText(f));
        }

        [Fact]
        public void Report_bookmarks_become_the_outline_tree_pointing_at_their_pages()
        {
            // A bookmark template on the text box's Name field adds one outline entry per row
            // under the "Names" title.
            var doc = Names((r, tb) => { r.BookmarkTitle = "Names"; r.BookmarkTemplates.Add(new DataReports.Bookmark(tb, "Name")); });
            var pdf = new PDFDocument { PageMode = PageMode.UseOutlines };
            string f = Save(pdf.Export(doc), "bookmarks");
            AssertChecks(f);
            // Whitespace is collapsed so one regex can match qpdf's multi-line JSON.
            string json = Regex.Replace(Run("qpdf", "--json --json-key=outlines \"" + f + "\""), @"\s+", " ");
            // The expected tree is a root titled Names at page 1, with two childless entries:
            // Alpha at page 1 and Beta at page 2.
            Assert.Matches(@"""destpageposfrom1"": 1, ""kids"": \[ \{ [^}]*""destpageposfrom1"": 1, ""kids"": \[\], [^}]*""title"": ""Alpha"" \}, \{ [^}]*""destpageposfrom1"": 2, ""kids"": \[\], [^}]*""title"": ""Beta"" \} \], [^}]*""title"": ""Names""", json);
            // Exported again, the same tree is written once.
            Assert.Equal(3, Regex.Matches(File.ReadAllText(Save(pdf.Export(doc), "bookmarks2")), "/Title ").Count);
        }

        [Fact]
        public void Layers_and_attached_files_reach_the_catalog()
        {
            var pdf = new PDFDocument();
            // The regex below needs the hidden child nested under its parent in /Order and listed
            // in /OFF. Its backreferences tie both lists to the same objects.
            var layer = new PDFLayerBase("Prices");
            layer.Add(new PDFLayerBase("Old prices") { Visible = false });
            pdf.Layers.Add(layer);
            pdf.OCGListMode = OCGListMode.AllPages;
            pdf.EmbeddedFiles.Add(new PdfEmbeddedFile("stock.csv", Encoding.ASCII.GetBytes("item;count\nbolt;12\n")));
            string f = Save(pdf.Export(Names()), "layers");
            AssertChecks(f);
            string s = File.ReadAllText(f, Encoding.GetEncoding(1252));
            Assert.Matches(@"/OCProperties <</OCGs \[(\d+) 0 R (\d+) 0 R \] /D <</Order \[\1 0 R \[\2 0 R \] \] /OFF \[\2 0 R \] /ListMode /AllPages", s);
            Assert.Contains("/Type /OCG /Name (Old prices)", s);
            // The attachment must come back byte for byte, newlines included.
            Assert.Equal("item;count\nbolt;12\n", Run("qpdf", "--show-attachment=stock.csv \"" + f + "\""));
        }

        [Fact]
        public void Files_attached_out_of_name_order_open_by_name()
        {
            var pdf = new PDFDocument();
            // Adding b before a checks that the names tree is written sorted by key, which PDF
            // name trees require for lookup.
            pdf.EmbeddedFiles.Add(new PdfEmbeddedFile("b.txt", Encoding.ASCII.GetBytes("bee")));
            pdf.EmbeddedFiles.Add(new PdfEmbeddedFile("a.csv", Encoding.ASCII.GetBytes("a;1")));
            string f = Save(pdf.Export(Names()), "attached");
            AssertChecks(f);
            Assert.Equal("a;1", Run("qpdf", "--show-attachment=a.csv \"" + f + "\""));
            Assert.Equal("bee", Run("qpdf", "--show-attachment=b.txt \"" + f + "\""));
        }

        [Fact]
        public void Single_pass_writer_streams_two_reports_into_one_file()
        {
            string f = Path.Combine(Dir, "singlepass.pdf");
            Directory.CreateDirectory(Dir);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma, so any number formatted in the current culture
            // would break the PDF syntax. The test also requires the caller's culture to be back
            // after Close.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var fs = File.Create(f))
                {
                    var pdf = new PDFDocument();
                    pdf.SetSinglePassWriter(fs);
                    // With a single-pass writer Export writes to the stream and returns an empty
                    // array. Both exports end up in one file, which Close finishes.
                    Assert.Empty(pdf.Export(Names()));
                    pdf.Export(Names((r, tb) => r.Sections[0].Controls.Add(new obtaDexLabel("l") { Text = "Gamma", Size = new SizeF(200, 24) })));
                    pdf.Close();
                }
                // the caller's culture is back after Close()
                Assert.Equal("de-DE", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            AssertChecks(f);
            // Two reports of two pages each make four pages.
            Assert.Equal("4", Run("qpdf", "--show-npages \"" + f + "\"").Trim());
            string text = Run("pdftotext", "\"" + f + "\" -");
            // In the second report the Gamma label comes before the name on each page, so Gamma
            // appears before Alpha and again before Beta.
            Assert.Matches(@"(?s)Alpha.*Beta.*Gamma.*Alpha.*Gamma.*Beta", text);
        }

        [Theory]
        [InlineData(typeof(QRCodeBarcode), ZXing.BarcodeFormat.QR_CODE)]
        [InlineData(typeof(DataMatrixBarcode), ZXing.BarcodeFormat.DATA_MATRIX)]
        [InlineData(typeof(PDF417Barcode), ZXing.BarcodeFormat.PDF_417)]
        [InlineData(typeof(AztecBarcode), ZXing.BarcodeFormat.AZTEC)]
        public void Two_d_barcode_drawn_into_a_page_decodes_back_to_its_text(Type type, ZXing.BarcodeFormat format)
        {
            // Each 2D barcode type is created by reflection and centred on an A4 page of 595 × 842
            // points. The page is rasterised at 300 dpi and decoded with ZXing, allowing only the
            // expected format.
            var code = (BarcodeGraphics2D)Activator.CreateInstance(type);
            code.CodeText = "PART-4711 bolts";
            // In the middle of the page, where the DataMatrix and Aztec finders start looking.
            Size size = code.MeasureSize();
            // Half the measured size is subtracted so the code's centre, not its corner, lands on
            // the point.
            code.X = 297 - size.Width / 2f;
            code.Y = 421 - size.Height / 2f;
            var pdf = new PDFDocument();
            string f = Path.Combine(Dir, type.Name + ".pdf");
            Directory.CreateDirectory(Dir);
            using (var fs = File.Create(f))
            {
                // A page built by hand reaches the file only through the single-pass writer.
                pdf.SetSinglePassWriter(fs);
                // The steps run in this order: start the single-pass output, write the page's
                // objects with the document, register its object index in the page tree, then
                // Close.
                pdf.IntializeSinglePass_gm();
                var page = new PDFPage(PageSize.A4);
                page.Graphics.Add(code);
                DocumentBase d = pdf;
                page.DoSinglePass_gm(ref d);
                pdf.Pages.AddKid_gm(page.objIndex_gm);
                pdf.Close();
            }
            AssertChecks(f);
            string png = Path.ChangeExtension(f, null);
            // With -singlefile, pdftoppm adds ".png" to the given root, so the bitmap is opened at
            // png + ".png".
            Run("pdftoppm", "-r 300 -singlefile -png \"" + f + "\" \"" + png + "\"");
            using (var bmp = new Bitmap(png + ".png"))
            {
                var reader = new ZXing.BarcodeReader { Options = { PossibleFormats = new[] { format }, TryHarder = true } };
                var result = reader.Decode(bmp);
                Assert.NotNull(result);
                Assert.Equal("PART-4711 bolts", result.Text);
            }
        }

        [Theory]
        [InlineData(typeof(QRCodeBarcode))]
        [InlineData(typeof(PDF417Barcode))]
        public void DisableECI_leaves_the_character_set_marker_out(Type type)
        {
            // encode builds the same text twice, differing only in DisableECI. It flattens the bit
            // matrix row by row into a string of 0s and 1s.
            Func<bool, string> encode = disable =>
            {
                var code = (BarcodeGraphics2D)Activator.CreateInstance(type);
                code.CodeText = "Größe 12";
                // The Encoding property takes a name string on the QR type and an Encoding object
                // on the PDF417 type, so it is set by reflection with the matching value.
                type.GetProperty("Encoding").SetValue(code, type == typeof(QRCodeBarcode) ? (object)"UTF-8" : Encoding.UTF8);
                code.DisableECI = disable;
                // EncodeData_gm fills bitMatrix_gm without drawing anything, so the matrix can be
                // read directly.
                code.EncodeData_gm();
                var sb = new StringBuilder();
                for (int y = 0; y < code.bitMatrix_gm.Height; y++)
                    for (int x = 0; x < code.bitMatrix_gm.Width; x++)
                        sb.Append(code.bitMatrix_gm[x, y] ? '1' : '0');
                return sb.ToString();
            };
            // The text holds non-ASCII letters encoded as UTF-8. Different matrices show that the
            // flag changed the encoded data.
            Assert.NotEqual(encode(false), encode(true));
        }
    }
}
