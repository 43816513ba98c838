/*
 * Encode_pm, supplied by each symbology, turns a code into a BarPattern_pm of bars measured in
 * modules. Paint_pm then stacks margins, caption, bars and code text in inches from the painter's
 * settings. MeasureSize runs that layout without drawing and converts the size to a unit.
 * SaveAsBitmap runs it twice, first to size a bitmap and then to paint it, and turns the result to
 * Orientation. The static helpers give symbologies check digits and full-ASCII mappings, and
 * BarPattern_pm's builders append elements left to right while Width advances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataReports.Barcodes
{
    /// <summary>
    /// Base of the 1-D symbology painters. A painter turns the code into a pattern of bars (in modules),
    /// then lays out margins, caption, bars and code text (lengths in Unit) and draws them at a given dpi.
    /// </summary>
    public abstract class BarcodeGraphics
    {
        /// <summary>
        /// One shared instance serves as the default of both CodeTextFont and CaptionFont on every
        /// painter.
        /// </summary>
        static readonly Font DefaultFont_pm = new Font("Courier New", 3, GraphicsUnit.Millimeter);

        public abstract BarCodeType BarcodeType { get; }
        public bool CodeTextVisible { get; set; }
        public float CodeTextSpace { get; set; } = 0.3f;
        public bool CodeTextAsSymbol { get; set; }
        public Font CodeTextFont { get; set; } = DefaultFont_pm;
        public TextAlignment CodeTextAlignment { get; set; } = TextAlignment.Center;
        public string CaptionText { get; set; } = string.Empty;
        public float CaptionSpace { get; set; } = 0.3f;
        public TextAlignment CaptionAlignment { get; set; } = TextAlignment.Center;
        public CaptionType CaptionType { get; set; } = CaptionType.None;
        public Font CaptionFont { get; set; } = DefaultFont_pm;
        public float TopMargin { get; set; } = 4;
        public float BottomMargin { get; set; } = 4;
        public float RightMargin { get; set; } = 4;
        public float LeftMargin { get; set; } = 4;
        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = Color.Black;
        public Orientation Orientation { get; set; } = Orientation.Angle0;
        public bool EnableCheckSum { get; set; } = true;
        public float BarHeight { get; set; } = 12;
        /// <summary>
        /// Width of one module in Unit; every bar position is a module count times this, so a
        /// 100-module pattern at 0.3 mm is 30 mm of bars.
        /// </summary>
        public float Module { get; set; } = 0.3f;
        /// <summary>
        /// Unit applies to every float length here: margins, spaces, BarHeight and Module,
        /// converted through Inches_pm.
        /// </summary>
        public GraphicsUnit Unit { get; set; } = GraphicsUnit.Millimeter;

        /// <summary>The bar pattern of the code, or null when the symbology cannot encode it.</summary>
        internal abstract BarPattern_pm Encode_pm(string code);

        public virtual bool IsValidData(string data)
        {
            // Validity means a full encode succeeds, so checking costs as much as building the
            // pattern.
            return data != null && Encode_pm(data) != null;
        }

        /// <summary>Unrotated size of the drawn barcode in <paramref name="unit"/>; empty for invalid data.</summary>
        public SizeF MeasureSize(string code, Graphics g, GraphicsUnit unit)
        {
            // Paint_pm with draw false only measures text and returns inches; dividing by inches
            // per unit converts, e.g. a width of 2 in becomes 2 / (1 / 25.4) = 50.8 mm.
            BarPattern_pm p = code == null ? null : Encode_pm(code);
            if (p == null) return SizeF.Empty;
            SizeF s = Paint_pm(p, g, g.DpiX, g.DpiY, false);
            float k = Inches_pm(unit, g.DpiX);
            return new SizeF(s.Width / k, s.Height / k);
        }

        /// <summary>The barcode drawn at the given resolution and turned to Orientation; null for invalid data.</summary>
        public Bitmap SaveAsBitmap(string code, float dpiX, float dpiY)
        {
            BarPattern_pm p = code == null ? null : Encode_pm(code);
            if (p == null || dpiX <= 0 || dpiY <= 0) return null;
            // Drawn upright first: for the turned orientations the resolutions trade axes.
            bool turned = Orientation == Orientation.Angle90 || Orientation == Orientation.Angle270;
            // A 90 or 270 turn swaps the bitmap's axes after drawing, so the upright drawing uses
            // dpiY across; e.g. dpiX 300 and dpiY 600 at Angle90 draw at dx 600, dy 300.
            float dx = turned ? dpiY : dpiX, dy = turned ? dpiX : dpiY;
            SizeF s;
            // A 1x1 probe with the drawing resolution makes the measuring pass see the same dpi as
            // the painting pass.
            using (Bitmap probe = new Bitmap(1, 1))
            {
                probe.SetResolution(dx, dy);
                using (Graphics g = Graphics.FromImage(probe)) s = Paint_pm(p, g, dx, dy, false);
            }
            // Inches times dpi, rounded up; the 0.01 keeps a product such as 300.0001 from adding
            // a pixel, and Math.Max stops a zero-sized bitmap.
            Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(s.Width * dx - 0.01f)), Math.Max(1, (int)Math.Ceiling(s.Height * dy - 0.01f)));
            bmp.SetResolution(dx, dy);
            using (Graphics g = Graphics.FromImage(bmp)) Paint_pm(p, g, dx, dy, true);
            if (Orientation == Orientation.Angle90) bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
            else if (Orientation == Orientation.Angle180) bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if (Orientation == Orientation.Angle270) bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
            // After turning, the resolutions are set back to the requested ones for the final
            // axes.
            bmp.SetResolution(dpiX, dpiY);
            return bmp;
        }

        /// <summary>Inches per one <paramref name="unit"/>.</summary>
        static float Inches_pm(GraphicsUnit unit, float dpi)
        {
            // Pixel, World and other units fall to 1/dpi, so Module 3 in Pixel at 300 dpi is 0.01
            // in, or 3 pixels.
            switch (unit)
            {
                case GraphicsUnit.Inch: return 1;
                case GraphicsUnit.Millimeter: return 1 / 25.4f;
                case GraphicsUnit.Point: return 1 / 72f;
                case GraphicsUnit.Document: return 1 / 300f;
                case GraphicsUnit.Display: return 1 / 96f;
                default: return 1 / dpi;
            }
        }

        static SizeF Text_pm(Graphics g, string text, Font font)
        {
            // Measured in pixels and divided by the device dpi to give inches; PageUnit is
            // restored so a measuring pass leaves g as it came.
            GraphicsUnit pu = g.PageUnit;
            g.PageUnit = GraphicsUnit.Pixel;
            // An empty string is measured as a space so a blank line still keeps its height.
            SizeF s = g.MeasureString(text.Length == 0 ? " " : text, font);
            g.PageUnit = pu;
            return new SizeF(s.Width / g.DpiX, s.Height / g.DpiY);
        }

        /// <summary>
        /// Lays the barcode out (in inches) and, when <paramref name="draw"/>, paints it on g (pixels at dx, dy).
        /// Returns the whole size in inches.
        /// </summary>
        SizeF Paint_pm(BarPattern_pm p, Graphics g, float dx, float dy, bool draw)
        {
            // u is inches per Unit and m inches per module.
            float u = Inches_pm(Unit, dx), m = Module * u;
            bool text = CodeTextVisible;
            // Per-range texts are used only when the code text shows, not as symbol text, and the
            // pattern supplies ranges.
            bool parts = text && !CodeTextAsSymbol && p.Texts.Count > 0;
            string codeText = CodeTextAsSymbol ? p.SymbolText : p.Text;
            bool cap = CaptionType != CaptionType.None && !string.IsNullOrEmpty(CaptionText);
            // With parts only the height counts, taken from "0"; their width is ignored at 687.
            SizeF ts = text ? Text_pm(g, parts ? "0" : codeText, CodeTextFont) : SizeF.Empty;
            SizeF cs = cap ? Text_pm(g, CaptionText, CaptionFont) : SizeF.Empty;
            float minX = 0, maxX = p.Width;
            // Range texts may reach outside the bars, so the span widens: minX stays at most 0 and
            // maxX at least p.Width.
            if (parts) foreach (BarText_pm t in p.Texts) { minX = Math.Min(minX, t.From); maxX = Math.Max(maxX, t.To); }
            float barsW = (maxX - minX) * m;
            float w = Math.Max(barsW, Math.Max(parts ? 0 : ts.Width, cs.Width));
            // Bars are centred in the widest of bars, text and caption; e.g. 100 modules at m 0.01
            // in with a 1.4 in caption give w 1.4 and x0 = left + 0.2 in.
            float left = LeftMargin * u, x0 = left + (w - barsW) / 2 - minX * m;
            // Top to bottom: top margin, caption above and its space, bars, code text space and
            // text, caption below, bottom margin; ts is empty when text is hidden so it adds no
            // height.
            float y = TopMargin * u, capY = y;
            if (cap && CaptionType == CaptionType.Above) y += cs.Height + CaptionSpace * u;
            float barTop = y, bh = BarHeight * u;
            y += bh;
            if (text) y += CodeTextSpace * u;
            float textY = y;
            y += ts.Height;
            if (cap && CaptionType == CaptionType.Below) { y += CaptionSpace * u; capY = y; y += cs.Height; }
            SizeF size = new SizeF(left + w + RightMargin * u, y + BottomMargin * u);
            if (!draw) return size;

            // Painting is in pixels; every inch value is multiplied by dx or dy.
            g.PageUnit = GraphicsUnit.Pixel;
            g.Clear(BackColor);
            using (Brush fore = new SolidBrush(ForeColor))
            {
                foreach (Bar_pm b in p.Bars)
                {
                    float top = barTop, bottom = barTop + bh;
                    // Guard bars reach down to the middle of the code text line when it shows;
                    // short bars start 60% down the bar height.
                    if (b.Kind == 1 && text) bottom = textY + ts.Height / 2;
                    else if (b.Kind == 2) top = barTop + bh * 0.6f;
                    // Both edges are rounded from absolute positions so rounding never accumulates
                    // along the symbol; the 1-pixel minimum keeps thin modules visible.
                    int xa = (int)Math.Round((x0 + b.X * m) * dx), xb = (int)Math.Round((x0 + (b.X + b.W) * m) * dx);
                    int ya = (int)Math.Round(top * dy), yb = (int)Math.Round(bottom * dy);
                    g.FillRectangle(fore, xa, ya, Math.Max(1, xb - xa), yb - ya);
                }
                // Range texts are always centred under their module ranges, regardless of
                // CodeTextAlignment.
                if (parts)
                    foreach (BarText_pm t in p.Texts)
                        Draw_pm(g, t.Text, CodeTextFont, fore, TextAlignment.Center, x0 + t.From * m, x0 + t.To * m, textY, dx, dy);
                else if (text)
                    Draw_pm(g, codeText, CodeTextFont, fore, CodeTextAlignment, left, left + w, textY, dx, dy);
                // The caption is aligned across the whole layout width, from left to left + w.
                if (cap) Draw_pm(g, CaptionText, CaptionFont, fore, CaptionAlignment, left, left + w, capY, dx, dy);
            }
            return size;
        }

        static void Draw_pm(Graphics g, string s, Font font, Brush brush, TextAlignment align, float x0, float x1, float y, float dx, float dy)
        {
            using (StringFormat f = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip))
            {
                f.Alignment = align == TextAlignment.Left ? StringAlignment.Near : align == TextAlignment.Right ? StringAlignment.Far : StringAlignment.Center;
                // Twice the line height with NoClip and NoWrap keeps the text on one uncut line.
                float h = font.GetHeight(dy) * 2;
                g.DrawString(s, font, brush, new RectangleF(x0 * dx, y * dy, (x1 - x0) * dx, h), f);
            }
        }

        // ---- shared helpers of the symbologies ----

        internal static bool All_pm(string s, string chars)
        {
            // Null or empty input never passes, so an empty code is rejected.
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s) if (chars.IndexOf(c) < 0) return false;
            return true;
        }

        internal static bool Digits_pm(string s)
        {
            return All_pm(s, "0123456789");
        }

        /// <summary>Mod-10 check digit, weights from the rightmost digit: odd, even, odd, ...</summary>
        internal static char Mod10_pm(string digits, int odd, int even)
        {
            int sum = 0;
            // E.g. "12" with odd 3 and even 1: 2*3 + 1*1 = 7, check (10 - 7) % 10 = 3; the outer %
            // 10 turns a sum that is a multiple of 10 into '0'.
            for (int i = 0; i < digits.Length; i++) sum += (digits[digits.Length - 1 - i] - '0') * ((i & 1) == 0 ? odd : even);
            return (char)('0' + (10 - sum % 10) % 10);
        }

        /// <summary>Mod-n check value of <paramref name="s"/> over alphabet chars, weights 1..maxWeight from the right.</summary>
        internal static int ModWeighted_pm(string s, string chars, int maxWeight, int mod)
        {
            int sum = 0;
            // Weights cycle 1..maxWeight from the right; e.g. alphabet "0123456789", "12",
            // maxWeight 20, mod 47: 2*1 + 1*2 = 4.
            for (int i = 0; i < s.Length; i++) sum += chars.IndexOf(s[s.Length - 1 - i]) * (i % maxWeight + 1);
            return sum % mod;
        }

        /// <summary>Full-ASCII pair for a character (Code 39 / Code 93 extended), using the four shift characters for $ % / +.</summary>
        internal static string FullAscii_pm(string data, string shifts)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char ch in data)
            {
                int c = ch;
                string r;
                // Any character above 127 makes the whole mapping fail with null.
                if (c > 127) return null;
                // Each character stays itself or becomes a generic shift letter plus one letter,
                // e.g. 1 gives "$A", '!' (33) "/A", 'a' (97) "+A", '{' (123) "%P".
                if (c == 0) r = "%U";
                else if (c < 27) r = "$" + (char)('A' + c - 1);
                else if (c < 32) r = "%" + (char)('A' + c - 27);
                else if (c == ' ' || c == '-' || c == '.' || (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z')) r = ch.ToString();
                else if (c < 48) r = "/" + (char)('A' + c - 33);
                else if (c == ':') r = "/Z";
                else if (c < 64) r = "%" + (char)('F' + c - 59);
                else if (c == '@') r = "%V";
                else if (c < 96) r = "%" + (char)('K' + c - 91);
                else if (c == '`') r = "%W";
                else if (c < 123) r = "+" + (char)('A' + c - 97);
                else r = "%" + (char)('P' + c - 123);
                // The generic shift is swapped for the symbology's own, taken from shifts in the
                // order $ % / +.
                if (r.Length == 2) r = shifts["$%/+".IndexOf(r[0])] + r.Substring(1);
                sb.Append(r);
            }
            return sb.ToString();
        }

        /// <summary>Wide/narrow masks of the 2 of 5 digits (5 elements, first element in the high bit).</summary>
        internal static readonly int[] TwoOfFive_pm = { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
    }

    /// <summary>
    /// X and W are in modules from the symbol's left edge.
    /// </summary>
    internal struct Bar_pm
    {
        internal float X, W;
        /// <summary>0 = full height, 1 = guard (reaches into the code text), 2 = short (lower part only).</summary>
        internal byte Kind;
    }

    /// <summary>
    /// From and To are the module range the text is drawn under.
    /// </summary>
    internal struct BarText_pm
    {
        internal string Text;
        internal float From, To;
    }

    /// <summary>Bars of a symbol in modules, with its human-readable texts.</summary>
    internal sealed class BarPattern_pm
    {
        /// <summary>
        /// Only bars are stored; spaces exist as gaps between X values.
        /// </summary>
        internal readonly List<Bar_pm> Bars = new List<Bar_pm>();
        /// <summary>Code text drawn in parts under given module ranges (UPC/EAN); empty: one line.</summary>
        internal readonly List<BarText_pm> Texts = new List<BarText_pm>();
        /// <summary>
        /// Running module total including spaces, so the next element starts here.
        /// </summary>
        internal float Width;
        internal string Text, SymbolText;

        internal BarPattern_pm(string text, string symbolText)
        {
            Text = text;
            SymbolText = symbolText;
        }

        internal void Add(bool bar, float w, byte kind = 0)
        {
            int n = Bars.Count;
            // A bar joins the previous one when it starts exactly where that ended and has the
            // same kind, so Bits("11") makes one bar of width 2.
            if (bar && n > 0 && Bars[n - 1].X + Bars[n - 1].W == Width && Bars[n - 1].Kind == kind)
            {
                Bar_pm b = Bars[n - 1];
                b.W += w;
                Bars[n - 1] = b;
            }
            else if (bar) Bars.Add(new Bar_pm { X = Width, W = w, Kind = kind });
            Width += w;
        }

        /// <summary>One module per character: '1' bar, '0' space.</summary>
        internal void Bits(string bits, byte kind = 0)
        {
            // Each character is one module.
            foreach (char c in bits) Add(c == '1', 1, kind);
        }

        /// <summary><paramref name="count"/> elements, bar first, from a mask (high bit first, 1 = wide).</summary>
        internal void Wide(int mask, int count, float ratio)
        {
            // Even positions are bars; bit count-1-i picks wide. E.g. mask 4, count 3, ratio 3:
            // bar 3, space 1, bar 1.
            for (int i = 0; i < count; i++) Add((i & 1) == 0, ((mask >> (count - 1 - i)) & 1) != 0 ? ratio : 1);
        }

        /// <summary>Elements, bar first, given as module widths ("2331112").</summary>
        internal void Widths(string widths)
        {
            // E.g. "213": bar 2, space 1, bar 3 modules.
            for (int i = 0; i < widths.Length; i++) Add((i & 1) == 0, widths[i] - '0');
        }

        internal void Text_pm(string text, float from, float to)
        {
            Texts.Add(new BarText_pm { Text = text, From = from, To = to });
        }
    }
}
