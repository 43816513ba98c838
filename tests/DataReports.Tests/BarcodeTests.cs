/*
 * Renders barcodes through the library's per-symbology Graphics classes and checks the bitmaps in
 * two ways. Symbologies ZXing.Net can read are decoded and compared as text. The others are
 * compared by the widths of dark and light runs along the middle row. New builds a Graphics class
 * by name from a BarCodeType and can set one option property by its type, and Read restricts ZXing
 * to a single format. Further tests check that obtaDexBarcode validation matches whether
 * SaveAsBitmap returns null, and cover bitmap DPI and rotation, property-change kinds and painting
 * at a set DPI.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using DataReports.Barcodes;
using Xunit;
using ZXing;

namespace DataReports.Tests
{
    public class BarcodeTests
    {
        static BarcodeGraphics New(BarCodeType type, object option = null)
        {
            // The class name is built from the enum, so BarCodeType.Code39 gives
            // DataReports.Barcodes.Code39Graphics. If no such class exists, GetType returns null
            // and CreateInstance throws.
            var g = (BarcodeGraphics)Activator.CreateInstance(typeof(BarcodeGraphics).Assembly.GetType("DataReports.Barcodes." + type + "Graphics"));
            // The option goes into the first public property typed as the option's own type; for
            // example, MSICheckSum.Modulo11 sets the MSICheckSum property. If no property matches,
            // First throws.
            if (option != null) g.GetType().GetProperties().First(p => p.PropertyType == option.GetType()).SetValue(g, option);
            return g;
        }

        static Result Read(Bitmap bmp, BarcodeFormat format)
        {
            var reader = new BarcodeReader();
            reader.Options.PossibleFormats = new List<BarcodeFormat> { format };
            reader.Options.TryHarder = true;
            reader.Options.UseCode39ExtendedMode = true;
            reader.Options.AssumeGS1 = true;
            return reader.Decode(bmp);
        }

        /// <summary>Widths in pixels of the dark and light runs along row y, from the first dark pixel.</summary>
        static string Runs(Bitmap b, int y)
        {
            var sb = new StringBuilder();
            int x = 0, n = 0;
            while (x < b.Width && b.GetPixel(x, y).R > 128) x++;
            for (bool dark = true; x < b.Width; x++)
            {
                // A run is counted until the colour flips, then its width is appended with no
                // separator, so the result is only readable when every width is one digit. The run
                // reaching the right edge is never appended, and an all-light or all-dark row
                // gives "". Example: light, light, dark, dark, light, dark, dark, dark, light
                // gives "213".
                if ((b.GetPixel(x, y).R < 128) == dark) { n++; continue; }
                sb.Append(n);
                dark = !dark;
                n = 1;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each expected text includes the check characters the class appends; EAN13 "590123412345"
        /// comes back with 7 as its 13th digit. UPCE "0425261" and "04210000526" both decode to
        /// "04252614". Interleaved2of5 "123456" gets check digit 5 and a leading 0 for an even
        /// count: "01234565".
        /// </summary>
        [Theory]
        [InlineData(BarCodeType.CodaBar, "123456", BarcodeFormat.CODABAR, "123456$")]
        [InlineData(BarCodeType.Code39, "CODE39", BarcodeFormat.CODE_39, "CODE39W")]
        [InlineData(BarCodeType.Code39Extended, "Code39", BarcodeFormat.CODE_39, "Code39Q")]
        [InlineData(BarCodeType.Code93, "CODE 93", BarcodeFormat.CODE_93, "CODE 93")]
        [InlineData(BarCodeType.Code93Extended, "Code93!", BarcodeFormat.CODE_93, "Code93!")]
        [InlineData(BarCodeType.Code128, "Hello 1234567", BarcodeFormat.CODE_128, "Hello 1234567")]
        [InlineData(BarCodeType.Code128, "\tab12", BarcodeFormat.CODE_128, "\tab12")]
        [InlineData(BarCodeType.EAN128, "0112345678901231#10ABC", BarcodeFormat.CODE_128, "]C10112345678901231\u001d10ABC")]
        [InlineData(BarCodeType.EAN13, "590123412345", BarcodeFormat.EAN_13, "5901234123457")]
        [InlineData(BarCodeType.EAN8, "9638507", BarcodeFormat.EAN_8, "96385074")]
        [InlineData(BarCodeType.UPCA, "03600029145", BarcodeFormat.UPC_A, "036000291452")]
        [InlineData(BarCodeType.UPCE, "0425261", BarcodeFormat.UPC_E, "04252614")]
        [InlineData(BarCodeType.UPCE, "04210000526", BarcodeFormat.UPC_E, "04252614")]
        [InlineData(BarCodeType.UPCE, "1425261", BarcodeFormat.UPC_E, "14252611")]
        [InlineData(BarCodeType.Interleaved2of5, "1234567", BarcodeFormat.ITF, "12345670")]
        [InlineData(BarCodeType.Interleaved2of5, "123456", BarcodeFormat.ITF, "01234565")]
        [InlineData(BarCodeType.MSI, "1234567", BarcodeFormat.MSI, "12345674")]
        public void ReaderDecodesSymbolWithCheckDigits(BarCodeType type, string data, BarcodeFormat format, string expected)
        {
            // The last two arguments are the horizontal and vertical DPI, as
            // BitmapHasDpiAndTurnsWithOrientation checks.
            using (Bitmap bmp = New(type).SaveAsBitmap(data, 300, 300))
            {
                Result r = Read(bmp, format);
                Assert.NotNull(r);
                Assert.Equal(expected, r.Text);
            }
        }

        [Theory]
        [InlineData(UPCSupplement.Digits2, "12")]
        [InlineData(UPCSupplement.Digits5, "52495")]
        public void ReaderDecodesSupplement(UPCSupplement kind, string text)
        {
            var g = new EAN13Graphics { UPCSupplement = kind, UPCSupplementText = text };
            using (Bitmap bmp = g.SaveAsBitmap("590123412345", 300, 300))
            {
                Result r = Read(bmp, BarcodeFormat.EAN_13);
                Assert.Equal("5901234123457", r.Text);
                // The supplement comes back in the UPC_EAN_EXTENSION metadata, while the main text
                // keeps only the 13 digits.
                Assert.Equal(text, r.ResultMetadata[ResultMetadataType.UPC_EAN_EXTENSION]);
            }
        }

        /// <summary>Symbologies ZXing cannot read: the symbol with check digits on equals the full data drawn without.</summary>
        [Theory]
        [InlineData(BarCodeType.Code11, "123-45", "123-4552", null)]
        [InlineData(BarCodeType.Code11, "123-45", "123-455", Code11CheckSum.UseC)]
        [InlineData(BarCodeType.Industrial2of5, "1234567", "12345670", null)]
        [InlineData(BarCodeType.Matrix2of5, "123456", "1234565", null)]
        [InlineData(BarCodeType.MSI, "1234", "12343", MSICheckSum.Modulo11)]
        [InlineData(BarCodeType.MSI, "1234", "123448", MSICheckSum.Modulo1010)]
        [InlineData(BarCodeType.MSI, "1234", "123430", MSICheckSum.Modulo1110)]
        [InlineData(BarCodeType.CodaBar, "40156", "40156+", CodaBarStartStopPair.AB)]
        public void CheckDigitsAreAppended(BarCodeType type, string data, string full, object option)
        {
            // Both instances get the same option. One draws the data with check digits on; the
            // other draws the full string with them off. Their middle-row runs must match, so MSI
            // "1234" with Modulo1010 must draw as "123448".
            BarcodeGraphics on = New(type, option), off = New(type, option);
            off.EnableCheckSum = false;
            using (Bitmap a = on.SaveAsBitmap(data, 96, 96))
            using (Bitmap b = off.SaveAsBitmap(full, 96, 96))
                Assert.Equal(Runs(b, b.Height / 2), Runs(a, a.Height / 2));
        }

        [Theory]
        [InlineData(BarCodeType.Code11, "1", "22552252225222552")]
        [InlineData(BarCodeType.Industrial2of5, "1", "626222622222226262226")]
        [InlineData(BarCodeType.Matrix2of5, "1", "82222262226282222")]
        [InlineData(BarCodeType.CodaBar, "1", "22662622222266222266262")]
        public void ModulePattern(BarCodeType type, string data, string runs)
        {
            BarcodeGraphics g = New(type);
            g.EnableCheckSum = false;
            // With Unit Pixel and Module 2, a narrow element is 2 px, so the expected strings read
            // in pixels. Code11's wide elements are 5 px and Industrial2of5's are 6 px.
            g.Unit = GraphicsUnit.Pixel;
            g.Module = 2;
            using (Bitmap b = g.SaveAsBitmap(data, 96, 96))
                Assert.Equal(runs, Runs(b, b.Height / 2));
        }

        [Fact]
        public void PostNetTallBarsCarryDigitsAndCorrection()
        {
            var g = new PostNetGraphics { Unit = GraphicsUnit.Pixel, Module = 4, BarHeight = 40 };
            using (Bitmap b = g.SaveAsBitmap("12345", 96, 96))
            {
                var slots = new StringBuilder();
                // The bottom scan row, 2 px inside the bottom margin, crosses every bar. The top
                // row, 2 px inside the top margin, crosses only tall bars. Each bar's left edge on
                // the bottom row adds 1 when the pixel just right of it is dark on the top row.
                int bottom = (int)(b.Height - g.BottomMargin - 2), top = (int)(g.TopMargin + 2);
                for (int x = 1; x < b.Width; x++)
                    if (b.GetPixel(x, bottom).R < 128 && b.GetPixel(x - 1, bottom).R >= 128)
                        slots.Append(b.GetPixel(x + 1, top).R < 128 ? '1' : '0');
                // A frame bar, five digits of five bars each, the correction digit, then a frame
                // bar. The digits sum to 1+2+3+4+5 = 15, so the correction digit is 5, reaching
                // 20; it is drawn "01010".
                Assert.Equal("1" + "00011" + "00101" + "00110" + "01001" + "01010" + "01010" + "1", slots.ToString());
            }
        }

        /// <summary>
        /// IsValidCode and SaveAsBitmap must agree: rejected data gives a null bitmap. Rejected
        /// rows include an EAN13 with check digit 8, lowercase in plain Code39 and Code93, and
        /// empty Interleaved2of5 data; Code39Extended accepts "abc".
        /// </summary>
        [Theory]
        [InlineData(BarCodeType.EAN13, "5901234123458", false)]
        [InlineData(BarCodeType.EAN13, "5901234123457", true)]
        [InlineData(BarCodeType.UPCE, "12345678901", false)]
        [InlineData(BarCodeType.UPCE, "2425261", false)]
        [InlineData(BarCodeType.PostNet, "1234", false)]
        [InlineData(BarCodeType.Code39, "abc", false)]
        [InlineData(BarCodeType.Code39Extended, "abc", true)]
        [InlineData(BarCodeType.Code93, "abc", false)]
        [InlineData(BarCodeType.CodaBar, "12A", false)]
        [InlineData(BarCodeType.Code128, "\u00e9", false)]
        [InlineData(BarCodeType.EAN128, "#", false)]
        [InlineData(BarCodeType.Interleaved2of5, "", false)]
        public void ValidData(BarCodeType type, string data, bool valid)
        {
            Assert.Equal(valid, new obtaDexBarcode { BarcodeType = type }.IsValidCode(data));
            Assert.Equal(valid, New(type).SaveAsBitmap(data, 96, 96) != null);
        }

        /// <summary>
        /// Digits5 rejects four digits and a letter, while None accepts empty text.
        /// </summary>
        [Theory]
        [InlineData(UPCSupplement.None, "", true)]
        [InlineData(UPCSupplement.Digits2, "12", true)]
        [InlineData(UPCSupplement.Digits5, "1234", false)]
        [InlineData(UPCSupplement.Digits5, "1234a", false)]
        public void ValidSupplement(UPCSupplement kind, string data, bool valid)
        {
            Assert.Equal(valid, new obtaDexBarcode { UPCSupplement = kind }.IsValidSupplement(data));
            var g = new EAN13Graphics { UPCSupplement = kind, UPCSupplementText = data };
            Assert.Equal(valid, g.SaveAsBitmap("590123412345", 96, 96) != null);
        }

        [Fact]
        public void BitmapHasDpiAndTurnsWithOrientation()
        {
            var g = new Code39Graphics();
            // A 1×1 bitmap supplies a Graphics to measure with. The expected height is (4 + 12 +
            // 4) mm divided by 25.4, checked to three decimals.
            SizeF inch = g.MeasureSize("ABC", Graphics.FromImage(new Bitmap(1, 1)), GraphicsUnit.Inch);
            Assert.Equal((4 + 12 + 4) / 25.4f, inch.Height, 3);
            using (Bitmap up = g.SaveAsBitmap("ABC", 300, 150))
            {
                Assert.Equal(300f, up.HorizontalResolution);
                Assert.Equal(150f, up.VerticalResolution);
                // Pixels equal inches times the DPI on that axis, within one pixel: the width uses
                // 300 and the height 150.
                Assert.InRange(up.Width - inch.Width * 300, -1, 1);
                Assert.InRange(up.Height - inch.Height * 150, -1, 1);
            }
            // Angle90 swaps the sides: the bitmap width comes from the measured height at 300 DPI,
            // and its height from the width at 150 DPI.
            g.Orientation = Orientation.Angle90;
            using (Bitmap turned = g.SaveAsBitmap("ABC", 300, 150))
            {
                Assert.Equal(300f, turned.HorizontalResolution);
                Assert.InRange(turned.Width - inch.Height * 300, -1, 1);
                Assert.InRange(turned.Height - inch.Width * 150, -1, 1);
            }
        }
    
        /// <summary>Code-text settings belong to the BarText group the engine copies per row.</summary>
        [Theory]
        [InlineData("CodeTextVisible", true)]
        [InlineData("CodeTextSpace", 1f)]
        [InlineData("CodeTextFont", null)]
        [InlineData("CodeTextAsSymbol", true)]
        [InlineData("CodeTextAlignment", TextAlignment.Left)]
        public void CodeTextChangeRaisesBarText(string property, object value)
        {
            var bc = new obtaDexBarcode();
            PropertyChangeType? raised = null;
            // Only the last change type is kept, since the handler overwrites it.
            bc.OnPropertyChanged += (s, e) => raised = e.Type;
            // For CodeTextFont the row gives null, and an 8-point generic sans-serif Font is set.
            typeof(obtaDexBarcode).GetProperty(property).SetValue(bc, value ?? new Font(FontFamily.GenericSansSerif, 8));
            Assert.Equal(PropertyChangeType.BarText, raised);
        }

        static int LastDarkColumn(Bitmap b)
        {
            // Columns are scanned from the right, and the first holding a pixel with R below 128
            // is returned; an all-light bitmap gives -1.
            for (int x = b.Width - 1; x >= 0; x--)
                for (int y = 0; y < b.Height; y++)
                    if (b.GetPixel(x, y).R < 128) return x;
            return -1;
        }

        [Fact]
        public void DesignViewWithoutAutoSizeDrawsAtDpi()
        {
            var bc = new obtaDexBarcode { BarcodeType = BarCodeType.Code39, CodeText = "AB", AutoSize = false, DpiX = 300, DpiY = 300, Width = 650, Height = 280 };
            float expected;
            using (Bitmap b = new Code39Graphics().SaveAsBitmap("AB", 300, 300))
                expected = obtaDexGraphics_zm.ScaleToDpi_zm(LastDarkColumn(b) * 96f / 300);
            using (var page = new Bitmap(700, 300))
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // OnPaint_zm gets no sender and a white 700 by 300 page. The painted symbol's
                // right edge must fall within 2 px of the reference.
                bc.OnPaint_zm(null, new System.Windows.Forms.PaintEventArgs(g, new Rectangle(0, 0, 700, 300)));
                Assert.InRange(LastDarkColumn(page), expected - 2, expected + 2);
            }
        }
    }
}
