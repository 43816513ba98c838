using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// GDI+ drawing and measuring shared by the page fields, the exporters and the designer.
    /// Page graphics come in Display units (96 per inch times GetScaleDpi) or in inches; line
    /// weights are in hundredths of an inch, as the exporters read them (weight * 0.72 pt).
    /// </summary>
    public static partial class obtaDexGraphics_zm
    {
        private static Bitmap _measureBitmap_zm;
        private static Graphics _measureGraphics_zm;

        /// <summary>Typographic format that measures trailing spaces, for rich text runs.</summary>
        private static readonly StringFormat _runFormat_zm = CreateRunFormat_zm();

        /// <summary>Inner padding of text boxes: 2 points, as TextBoxInfo and DocHelper measure it.</summary>
        private const float TextPadInch_zm = 2f / 72f;

        /// <summary>Resolution of rich text bitmaps (libgdiplus sizes glyphs for 96 dpi only).</summary>
        private const float RtfDpi_zm = 96f;

        private static StringFormat CreateRunFormat_zm()
        {
            var sf = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            return sf;
        }

        #region Units

        /// <summary>
        /// The factor from the engine's 96-per-inch layout to Display units. It is 1 on every
        /// host: the engine measures on a 96-dpi bitmap (GetGraphics_zm) and draws pages into the
        /// image exporter's 96-dpi bitmap, and a screen factor would cut those pages off on a
        /// high-DPI host.
        /// </summary>
        public static float GetScaleDpi()
        {
            return 1f;
        }

        /// <summary>Scales a 96-per-inch length by the DPI factor.</summary>
        public static float ScaleToDpi_zm(float value)
        {
            return value * GetScaleDpi();
        }

        /// <summary>
        /// A shared Graphics for measuring, on a 96-dpi bitmap so it needs no display. Never
        /// disposed; callers that change its PageUnit restore it.
        /// </summary>
        public static Graphics GetGraphics_zm()
        {
            if (_measureGraphics_zm == null)
            {
                _measureBitmap_zm = new Bitmap(1, 1);
                _measureBitmap_zm.SetResolution(96f, 96f);
                _measureGraphics_zm = Graphics.FromImage(_measureBitmap_zm);
            }
            return _measureGraphics_zm;
        }

        /// <summary>
        /// Width of s in points, measured in Display units on the 96-dpi measuring bitmap: libgdiplus
        /// returns MeasureString in 96-dpi pixels whatever the PageUnit, GDI+ does so in Display.
        /// </summary>
        private static float MeasurePt_zm(Graphics g, string s, Font font)
        {
            return g.MeasureString(s, font, PointF.Empty, _runFormat_zm).Width * 72f / 96f;
        }

        /// <summary>Page units per inch of g, by the engine's convention; a null g means inches.</summary>
        private static float UnitsPerInch_zm(Graphics g)
        {
            if (g == null)
                return 1f;
            float upi;
            switch (g.PageUnit)
            {
                case GraphicsUnit.Inch: upi = 1f; break;
                case GraphicsUnit.Point: upi = 72f; break;
                case GraphicsUnit.Document: upi = 300f; break;
                case GraphicsUnit.Millimeter: upi = 25.4f; break;
                case GraphicsUnit.Pixel: upi = g.DpiX; break;
                default: upi = 96f * GetScaleDpi(); break;
            }
            return upi / (g.PageScale > 0 ? g.PageScale : 1f);
        }

        private static void FillBack_zm(Graphics g, Color back, RectangleF bound)
        {
            if (back.A == 0)
                return;
            using (var brush = new SolidBrush(back))
                g.FillRectangle(brush, bound);
        }

        #endregion

        #region Text

        /// <summary>
        /// Sets the format's Alignment (along the baseline) and LineAlignment (across the lines)
        /// for an alignment of the box, turned with the text. At 90 the text reads upwards, so the
        /// box's top is the far end of the baseline and its left is the near side of the lines.
        /// </summary>
        public static void SetTextAlignment(ContentAlignment align, Angle angle, ref StringFormat sf)
        {
            if (sf == null)
                sf = (StringFormat)StringFormat.GenericTypographic.Clone();

            int col = 0, row = 0;   // 0 = left/top, 1 = center/middle, 2 = right/bottom
            switch (align)
            {
                case ContentAlignment.TopCenter: col = 1; break;
                case ContentAlignment.TopRight: col = 2; break;
                case ContentAlignment.MiddleLeft: row = 1; break;
                case ContentAlignment.MiddleCenter: row = 1; col = 1; break;
                case ContentAlignment.MiddleRight: row = 1; col = 2; break;
                case ContentAlignment.BottomLeft: row = 2; break;
                case ContentAlignment.BottomCenter: row = 2; col = 1; break;
                case ContentAlignment.BottomRight: row = 2; col = 2; break;
            }

            int along, across;
            if (angle == Angle.Angle90) { along = 2 - row; across = col; }
            else if (angle == Angle.Angle180) { along = 2 - col; across = 2 - row; }
            else if (angle == Angle.Angle270) { along = row; across = 2 - col; }
            else { along = col; across = row; }

            sf.Alignment = (StringAlignment)along;
            sf.LineAlignment = (StringAlignment)across;
        }

        /// <summary>
        /// Height in inches of the text wrapped at width (inches) less pad points on each side,
        /// measured by character ranges (in 96-dpi pixels, see MeasurePt_zm). Half a line of
        /// spacing is added below the last line; TextBoxInfo.sizeField takes that half line off
        /// again.
        /// </summary>
        public static float GetCharRangeHeight(ref StringFormat sf, ref Font font, ref string text, float width, float pad)
        {
            Graphics g = GetGraphics_zm();
            GraphicsUnit unit = g.PageUnit;
            try
            {
                g.PageUnit = GraphicsUnit.Display;
                float lineSpace = font.GetHeight(96f);
                float bottom = lineSpace;
                if (!string.IsNullOrEmpty(text))
                {
                    sf.SetMeasurableCharacterRanges(new[] { new CharacterRange(0, text.Length) });
                    var layout = new RectangleF(0, 0, Math.Max((width * 72f - 2f * pad) * 96f / 72f, 1f), 1e6f);
                    Region[] regions = g.MeasureCharacterRanges(text, font, layout, sf);
                    if (regions.Length > 0)
                    {
                        RectangleF r = regions[0].GetBounds(g);
                        if (r.Height > 0)
                            bottom = r.Bottom;
                    }
                }
                return (bottom + lineSpace / 2f) / 96f + 2f * pad / 72f;
            }
            finally
            {
                g.PageUnit = unit;
            }
        }

        #endregion

        #region Check box

        /// <summary>
        /// Fills the box, draws the check square with its tick and the caption, then the border.
        /// checkBound and stringBound are in inches relative to the box, as the control lays them
        /// out. The last argument is unused: its one caller passes false.
        /// </summary>
        public static void RenderCheckBox_zm(ref Graphics g, RectangleF bound, ref Font font, StringFormat sf, Color back, Color fore,
            string text, bool isChecked, RectangleF stringBound, RectangleF checkBound, ref Border border, bool flag)
        {
            float upi = UnitsPerInch_zm(g);
            FillBack_zm(g, back, bound);
            GraphicsState state = g.Save();
            try
            {
                g.IntersectClip(bound);
                float side = 9f / 72f * upi;
                var box = new RectangleF(bound.X + checkBound.X * upi, bound.Y + checkBound.Y * upi,
                    checkBound.Width > 0 ? checkBound.Width * upi : side, checkBound.Height > 0 ? checkBound.Height * upi : side);
                using (var pen = new Pen(Color.Black, 0.75f / 72f * upi))
                    g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
                if (isChecked)
                    DrawTick_zm(g, box);

                if (!string.IsNullOrEmpty(text))
                {
                    float pad = 1f / 72f * upi;
                    var r = new RectangleF(bound.X + stringBound.X * upi + pad, bound.Y + stringBound.Y * upi + pad,
                        stringBound.Width * upi - 2f * pad, stringBound.Height * upi - 2f * pad);
                    using (var brush = new SolidBrush(fore))
                        g.DrawString(text, font, brush, r, sf);
                }
            }
            finally
            {
                g.Restore(state);
            }
            if (border != null)
                border.Render(g, bound);
        }

        private static void DrawTick_zm(Graphics g, RectangleF box)
        {
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var pen = new Pen(Color.Black, Math.Max(box.Width / 7f, 1f)))
            {
                pen.LineJoin = LineJoin.Round;
                g.DrawLines(pen, new[]
                {
                    new PointF(box.X + box.Width * 0.2f, box.Y + box.Height * 0.5f),
                    new PointF(box.X + box.Width * 0.42f, box.Y + box.Height * 0.74f),
                    new PointF(box.X + box.Width * 0.8f, box.Y + box.Height * 0.26f)
                });
            }
            g.SmoothingMode = mode;
        }

        /// <summary>The tick of a checked box on a white ground, for the DOCX exporter's 13x13 image.</summary>
        internal static void DrawCheckBitmap(ref Bitmap bmp)
        {
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                DrawTick_zm(g, new RectangleF(0, 0, bmp.Width - 1, bmp.Height - 1));
            }
        }

        #endregion

        #region Lines and shapes

        /// <summary>A pen of the colour, weight (1/100 inch) and dash style; null for LineStyle.None.</summary>
        private static Pen CreatePen_zm(Graphics g, Color c, LineStyle ls, float weight)
        {
            if (ls == LineStyle.None)
                return null;
            var pen = new Pen(c, Math.Max(weight, 0f) / 100f * UnitsPerInch_zm(g));
            switch (ls)
            {
                case LineStyle.Dash: pen.DashStyle = DashStyle.Dash; break;
                case LineStyle.Dot: pen.DashStyle = DashStyle.Dot; break;
                case LineStyle.DashDot: pen.DashStyle = DashStyle.DashDot; break;
                case LineStyle.DashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
                default: pen.DashStyle = DashStyle.Solid; break;
            }
            return pen;
        }

        public static void RenderLine_zm(ref Graphics g, float x1, float y1, float x2, float y2, Color c, LineStyle ls, float weight)
        {
            using (Pen pen = CreatePen_zm(g, c, ls, weight))
            {
                if (pen != null)
                    g.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        /// <summary>An open polyline, e.g. the three edges of a cross-section box end.</summary>
        public static void RenderLines_zm(ref Graphics g, PointF[] points, Color c, LineStyle ls, float weight)
        {
            if (points == null || points.Length < 2)
                return;
            using (Pen pen = CreatePen_zm(g, c, ls, weight))
            {
                if (pen != null)
                    g.DrawLines(pen, points);
            }
        }

        /// <summary>Fills and outlines an ellipse, or a rectangle for every other style.</summary>
        public static void RenderShape_zm(ref Graphics g, RectangleF b, ShapeStyle s, Color back, Color line, LineStyle ls, float weight)
        {
            bool ellipse = s == ShapeStyle.Ellipse;
            if (back.A != 0)
            {
                using (var brush = new SolidBrush(back))
                {
                    if (ellipse) g.FillEllipse(brush, b);
                    else g.FillRectangle(brush, b);
                }
            }
            using (Pen pen = CreatePen_zm(g, line, ls, weight))
            {
                if (pen == null)
                    return;
                if (ellipse) g.DrawEllipse(pen, b);
                else g.DrawRectangle(pen, b.X, b.Y, b.Width, b.Height);
            }
        }

        /// <summary>
        /// The piece of a cross-section control in one section row. A line is one vertical line at
        /// the left edge. A box is filled, then outlined per vertex: Both closed, Top (the start
        /// piece) open at the bottom, Bottom (the end piece) open at the top, None only its sides.
        /// </summary>
        public static void RenderCrossSectionControl_zm(ref Graphics g, ControlType t, RectangleF b, Color back, Color line,
            LineStyle ls, float w, CrossSectionVertex_zm v)
        {
            if (t == ControlType.CrossSectionLine)
            {
                RenderLine_zm(ref g, b.X, b.Y, b.X, b.Bottom, line, ls, w);
                return;
            }
            FillBack_zm(g, back, b);
            var tl = new PointF(b.X, b.Y);
            var tr = new PointF(b.Right, b.Y);
            var bl = new PointF(b.X, b.Bottom);
            var br = new PointF(b.Right, b.Bottom);
            if (v == CrossSectionVertex_zm.Both)
                RenderLines_zm(ref g, new[] { tl, tr, br, bl, tl }, line, ls, w);
            else if (v == CrossSectionVertex_zm.Top)
                RenderLines_zm(ref g, new[] { bl, tl, tr, br }, line, ls, w);
            else if (v == CrossSectionVertex_zm.Bottom)
                RenderLines_zm(ref g, new[] { tl, bl, br, tr }, line, ls, w);
            else
            {
                RenderLine_zm(ref g, tl.X, tl.Y, bl.X, bl.Y, line, ls, w);
                RenderLine_zm(ref g, tr.X, tr.Y, br.X, br.Y, line, ls, w);
            }
        }

        #endregion

        #region Rich text

        /// <summary>
        /// The RichTextBox the rich text fields measure and draw with (RichTextField.GetRichTextBox).
        /// Mono's RichTextBox sets every character to the control's Font and ForeColor when either
        /// changes (or when its handle is created after a change), which would wipe the RTF's own
        /// formatting, and its Find does not select the match that the mail merge then replaces.
        /// The fields hand it their BackColor, Transparent by default, which a plain RichTextBox
        /// refuses.
        /// </summary>
        internal class RichTextBox_zm : RichTextBox
        {
            internal RichTextBox_zm()
            {
                SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            }

            protected override void OnFontChanged(EventArgs e)
            {
            }

            protected override void OnForeColorChanged(EventArgs e)
            {
            }

            public new int Find(string str)
            {
                int index = base.Find(str);
                if (index >= 0)
                    Select(index, str.Length);
                return index;
            }

            /// <summary>
            /// Replaces the selection, the new text taking the formatting of its first character as
            /// with RichEdit. Without a handle Mono puts the new text into the run before the
            /// selection, and the emptied run takes over the run after it: both are put back.
            /// </summary>
            public new string SelectedText
            {
                get { return base.SelectedText; }
                set
                {
                    int start = SelectionStart, end = start + SelectionLength, next = end;
                    Select(start, 1);
                    Font font = SelectionFont, nextFont = null;
                    Color color = SelectionColor, nextColor = Color.Empty;
                    for (; next < TextLength; next++)
                    {
                        Select(next, 1);
                        if (next > end && (!Equals(SelectionFont, nextFont) || SelectionColor != nextColor))
                            break;
                        nextFont = SelectionFont;
                        nextColor = SelectionColor;
                    }
                    Select(start, end - start);
                    base.SelectedText = value;
                    Format_zm(start, value.Length, font, color);
                    Format_zm(start + value.Length, next - end, nextFont, nextColor);
                    Select(start + value.Length, 0);
                }
            }

            private void Format_zm(int start, int length, Font font, Color color)
            {
                if (length <= 0 || font == null)
                    return;
                Select(start, length);
                SelectionFont = font;
                SelectionColor = color;
            }
        }

        /// <summary>A piece of one line in one font and colour; positions in points.</summary>
        private sealed class RtfRun_zm
        {
            internal string Text;
            internal Font Font;
            internal Color Color;
            internal float X;
            internal float Width;
        }

        /// <summary>A laid-out line: characters Start..End-1 (with its line break), metrics in points.</summary>
        private sealed class RtfLine_zm
        {
            internal int Start;
            internal int End;
            internal float Top;
            internal float Height;
            internal float Ascent;
            internal float Width;
            internal readonly List<RtfRun_zm> Runs = new List<RtfRun_zm>();
        }

        /// <summary>
        /// Lays characters from..end-1 of the box's formatted text out into lines at widthPt, the
        /// first line starting at from (as RichEdit formats a range): runs read with
        /// Select/SelectionFont/SelectionColor, paragraph alignment with SelectionAlignment, words
        /// wrapped at spaces, words longer than a line broken between characters. Right-to-left
        /// mirrors the lines. An empty range gives no lines.
        /// </summary>
        private static List<RtfLine_zm> LayoutRtf_zm(RichTextBox rtb, int from, int end, float widthPt, bool rtl, out float overlongPt)
        {
            overlongPt = 0;
            var lines = new List<RtfLine_zm>();
            string text = rtb.Text ?? string.Empty;
            int n = Math.Min(Math.Max(end, 0), text.Length);
            if (from < 0 || from >= n)
                return lines;
            rtl = rtl || rtb.RightToLeft == RightToLeft.Yes;

            // Fonts and colours are read character by character from a copy without a handle:
            // with a handle every Select of Mono's RichTextBox costs a round trip to the display.
            // The copy's RTF turns the automatic colour into black, so the colour of each run is
            // read once from the box itself; automatic (system) colours take its ForeColor.
            var fonts = new Font[n];
            var colors = new Color[n];
            using (var copy = new RichTextBox())
            {
                copy.Rtf = rtb.Rtf;
                int m = Math.Min(n, copy.TextLength);
                for (int i = from; i < n; i++)
                {
                    if (i < m)
                        copy.Select(i, 1);
                    Font f = i < m ? copy.SelectionFont : null;
                    fonts[i] = f ?? (i > from ? fonts[i - 1] : rtb.Font);
                    Color c = i < m ? copy.SelectionColor : Color.Empty;
                    colors[i] = !c.IsEmpty ? c : i > from ? colors[i - 1] : rtb.ForeColor;
                }
            }
            for (int i = from; i < n; )
            {
                int e = i + 1;
                while (e < n && fonts[e] == fonts[i] && colors[e] == colors[i]) e++;
                rtb.Select(i, 1);
                Color c = rtb.SelectionColor;
                if (c.IsEmpty || c.IsSystemColor)
                {
                    for (int j = i; j < e; j++)
                        colors[j] = rtb.ForeColor;
                }
                i = e;
            }

            Graphics g = GetGraphics_zm();
            GraphicsUnit unit = g.PageUnit;
            g.PageUnit = GraphicsUnit.Display;
            try
            {
                float top = 0;
                int p = from;
                do
                {
                    int pe = p;
                    while (pe < n && text[pe] != '\n' && text[pe] != '\r') pe++;
                    HorizontalAlignment align = HorizontalAlignment.Left;
                    try
                    {
                        rtb.Select(Math.Min(p, Math.Max(n - 1, 0)), 0);
                        align = rtb.SelectionAlignment;
                    }
                    catch (NullReferenceException)
                    {
                        // Mono's SelectionAlignment fails on some positions; the paragraph stays left.
                    }
                    if (rtl && align != HorizontalAlignment.Center)
                        align = align == HorizontalAlignment.Right ? HorizontalAlignment.Left : HorizontalAlignment.Right;

                    var line = new RtfLine_zm { Start = p };
                    float x = 0;
                    int w = p;
                    while (w < pe)
                    {
                        int we = w;
                        while (we < pe && text[we] != ' ' && text[we] != '\t') we++;
                        int ws = we;
                        while (ws < pe && (text[ws] == ' ' || text[ws] == '\t')) ws++;
                        float wordWidth = MeasureRange_zm(g, text, fonts, w, we);
                        if (x > 0 && x + wordWidth > widthPt)
                        {
                            lines.Add(FinishLine_zm(g, line, w, ref top, widthPt, align, rtl, fonts));
                            line = new RtfLine_zm { Start = w };
                            x = 0;
                        }
                        if (wordWidth > widthPt)
                        {
                            // An overlong word: as many characters as fit on each line, at least one.
                            int c = w;
                            while (c < we)
                            {
                                int e = c + 1;
                                while (e < we && x + MeasureRange_zm(g, text, fonts, c, e + 1) <= widthPt) e++;
                                float pieceWidth = MeasureRange_zm(g, text, fonts, c, e);
                                overlongPt = Math.Max(overlongPt, pieceWidth - widthPt);
                                AddRuns_zm(g, line, text, fonts, colors, c, e, ref x);
                                c = e;
                                if (c < we)
                                {
                                    lines.Add(FinishLine_zm(g, line, c, ref top, widthPt, align, rtl, fonts));
                                    line = new RtfLine_zm { Start = c };
                                    x = 0;
                                }
                            }
                            AddRuns_zm(g, line, text, fonts, colors, we, ws, ref x);
                        }
                        else
                            AddRuns_zm(g, line, text, fonts, colors, w, ws, ref x);
                        w = ws;
                    }
                    int next = pe < n ? pe + 1 : pe;
                    lines.Add(FinishLine_zm(g, line, next, ref top, widthPt, align, rtl, fonts));
                    p = next;
                }
                while (p < n);
            }
            finally
            {
                g.PageUnit = unit;
            }
            return lines;
        }

        private static float MeasureRange_zm(Graphics g, string text, Font[] fonts, int from, int to)
        {
            float width = 0;
            int s = from;
            while (s < to)
            {
                int e = s + 1;
                while (e < to && fonts[e] == fonts[s]) e++;
                width += MeasurePt_zm(g, text.Substring(s, e - s), fonts[s]);
                s = e;
            }
            return width;
        }

        /// <summary>Adds characters from..to-1 as runs of one font and colour, advancing x.</summary>
        private static void AddRuns_zm(Graphics g, RtfLine_zm line, string text, Font[] fonts, Color[] colors, int from, int to, ref float x)
        {
            int s = from;
            while (s < to)
            {
                int e = s + 1;
                while (e < to && fonts[e] == fonts[s] && colors[e] == colors[s]) e++;
                string piece = text.Substring(s, e - s);
                float width = MeasurePt_zm(g, piece, fonts[s]);
                line.Runs.Add(new RtfRun_zm { Text = piece, Font = fonts[s], Color = colors[s], X = x, Width = width });
                x += width;
                s = e;
            }
        }

        /// <summary>Sets the line's end, height and baseline, and places its runs for the alignment.</summary>
        private static RtfLine_zm FinishLine_zm(Graphics g, RtfLine_zm line, int end, ref float top, float widthPt,
            HorizontalAlignment align, bool rtl, Font[] fonts)
        {
            line.End = end;
            line.Top = top;
            float descent = 0;
            if (line.Runs.Count == 0)
            {
                int i = Math.Min(line.Start, fonts.Length - 1);
                Font f = i >= 0 ? fonts[i] : Control.DefaultFont;
                line.Runs.Add(new RtfRun_zm { Text = string.Empty, Font = f, Color = Color.Empty });
            }
            float inkWidth = 0;
            foreach (RtfRun_zm run in line.Runs)
            {
                FontFamily ff = run.Font.FontFamily;
                FontStyle st = run.Font.Style;
                float em = ff.GetEmHeight(st);
                float size = run.Font.SizeInPoints;
                line.Ascent = Math.Max(line.Ascent, size * ff.GetCellAscent(st) / em);
                descent = Math.Max(descent, size * ff.GetCellDescent(st) / em);
                line.Height = Math.Max(line.Height, run.Font.GetHeight(72f));
                if (run.Text.Trim().Length > 0)
                    inkWidth = run.X + MeasurePt_zm(g, run.Text.TrimEnd(), run.Font);
            }
            line.Height = Math.Max(line.Height, line.Ascent + descent);
            line.Width = inkWidth;

            float shift = 0;
            if (align == HorizontalAlignment.Center) shift = (widthPt - inkWidth) / 2f;
            else if (align == HorizontalAlignment.Right) shift = widthPt - inkWidth;
            foreach (RtfRun_zm run in line.Runs)
            {
                // Right-to-left lines run from the right: the first run sits at the right end,
                // its trailing spaces to the left of its text.
                if (rtl)
                {
                    string ink = run.Text.TrimEnd();
                    float spaces = ink.Length < run.Text.Length ? run.Width - MeasurePt_zm(g, ink, run.Font) : 0;
                    run.X = shift + inkWidth - run.X - run.Width + spaces;
                }
                else
                    run.X += shift;
            }
            top += line.Height;
            return line;
        }

        /// <summary>
        /// Draws lines first..last from the top left of g, k page units per point. Runs are drawn
        /// at points, not in rectangles: libgdiplus drops a line whose rectangle is lower than the
        /// line measured in pixels, and it places text in 96-dpi pixels whatever the PageUnit, so
        /// bitmaps are drawn in pixels at 96 dpi.
        /// </summary>
        private static void DrawRtfLines_zm(Graphics g, List<RtfLine_zm> lines, int first, int last, float k)
        {
            if (first < 0)
                return;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            float top0 = lines[first].Top;
            for (int i = first; i <= last; i++)
            {
                RtfLine_zm line = lines[i];
                foreach (RtfRun_zm run in line.Runs)
                {
                    if (run.Text.Length == 0)
                        continue;
                    FontFamily ff = run.Font.FontFamily;
                    float ascent = run.Font.SizeInPoints * ff.GetCellAscent(run.Font.Style) / ff.GetEmHeight(run.Font.Style);
                    using (var brush = new SolidBrush(run.Color))
                        g.DrawString(run.Text, run.Font, brush, new PointF(run.X * k, (line.Top - top0 + line.Ascent - ascent) * k), _runFormat_zm);
                }
            }
        }

        private static RichTextBox RichTextBoxOf_zm(IntPtr hwnd)
        {
            return Control.FromHandle(hwnd) as RichTextBox;
        }

        /// <summary>Height in inches of the box's text laid out at width (inches); 0 when unknown.</summary>
        public static float MeasureRTF_zm(Graphics g, IntPtr hwnd, int textLength, float width, float height)
        {
            RichTextBox rtb = RichTextBoxOf_zm(hwnd);
            if (rtb == null || width <= 0)
                return 0;
            List<RtfLine_zm> lines = LayoutRtf_zm(rtb, 0, textLength, width * 72f, false, out _);
            if (lines.Count == 0)
                return 0;
            RtfLine_zm last = lines[lines.Count - 1];
            return (last.Top + last.Height) / 72f;
        }

        /// <summary>
        /// Splits the text that starts at charFrom at splitHeight (inches): charFrom becomes the
        /// first character of the first line that ends below splitHeight, or -1 when everything
        /// fits. restHeight is what the rest needs: the box's height below the split, or the rest
        /// of the text when that is taller. overlongWidth is how far (inches) an unbreakable
        /// character overhangs the width.
        /// </summary>
        public static void SplitRTF(IntPtr hwnd, int textLength, float width, float height, float splitHeight,
            ref int charFrom, out float restHeight, out float overlongWidth)
        {
            restHeight = Math.Max(height - splitHeight, 0);
            overlongWidth = 0;
            RichTextBox rtb = RichTextBoxOf_zm(hwnd);
            if (rtb == null || charFrom < 0)
            {
                charFrom = -1;
                return;
            }
            float overlong;
            List<RtfLine_zm> lines = LayoutRtf_zm(rtb, charFrom, textLength, width * 72f, false, out overlong);
            overlongWidth = overlong / 72f;
            int split = lines.FindIndex(l => (l.Top + l.Height) / 72f > splitHeight);
            if (split < 0)
            {
                charFrom = -1;
                return;
            }
            charFrom = lines[split].Start;
            RtfLine_zm last = lines[lines.Count - 1];
            restHeight = Math.Max(restHeight, (last.Top + last.Height - lines[split].Top) / 72f);
        }

        /// <summary>
        /// Draws characters charFrom..charTo of the box's text, laid out from charFrom. With
        /// drawToInputGraphics they are drawn into g at bound (back colour first, border last) and
        /// null is returned; otherwise the range comes back as a Metafile (useMetafile) or as a
        /// 96-dpi Bitmap of the bound's size, without the border (the exporters draw it). A null
        /// g means the bound is in inches. b is unused: its one caller passes false.
        /// </summary>
        public static Image RenderRTF(Graphics g, IntPtr hwnd, Color back, Border border, RectangleF bound, bool b, bool rtl,
            int charFrom, int charTo, bool useMetafile, bool drawToInputGraphics)
        {
            RichTextBox rtb = RichTextBoxOf_zm(hwnd);
            float upi = UnitsPerInch_zm(g);
            float widthIn = bound.Width / upi, heightIn = bound.Height / upi;
            if (rtb == null || widthIn <= 0 || heightIn <= 0)
                return null;

            List<RtfLine_zm> lines = LayoutRtf_zm(rtb, charFrom, Math.Min(charTo + 1, rtb.TextLength), widthIn * 72f, rtl, out _);
            int first = lines.Count > 0 ? 0 : -1, last = lines.Count - 1;

            if (drawToInputGraphics && g != null)
            {
                FillBack_zm(g, back, bound);
                // Drawn through a bitmap so the text keeps its size whatever unit the page uses.
                using (Bitmap bmp = RenderRtfBitmap_zm(lines, first, last, Color.Transparent, widthIn, heightIn))
                    g.DrawImage(bmp, bound);
                if (border != null)
                    border.Render(g, bound);
                return null;
            }

            if (useMetafile)
            {
                Graphics refGraphics = GetGraphics_zm();
                IntPtr hdc = refGraphics.GetHdc();
                Metafile mf;
                try
                {
                    mf = new Metafile(hdc, new RectangleF(0, 0, widthIn, heightIn), MetafileFrameUnit.Inch, EmfType.EmfPlusDual);
                }
                finally
                {
                    refGraphics.ReleaseHdc(hdc);
                }
                using (Graphics mg = Graphics.FromImage(mf))
                {
                    mg.PageUnit = GraphicsUnit.Point;
                    FillBack_zm(mg, back, new RectangleF(0, 0, widthIn * 72f, heightIn * 72f));
                    DrawRtfLines_zm(mg, lines, first, last, 1f);
                }
                return mf;
            }
            return RenderRtfBitmap_zm(lines, first, last, back, widthIn, heightIn);
        }

        private static Bitmap RenderRtfBitmap_zm(List<RtfLine_zm> lines, int first, int last, Color back,
            float widthIn, float heightIn)
        {
            var bmp = new Bitmap(Math.Max((int)Math.Ceiling(widthIn * RtfDpi_zm), 1), Math.Max((int)Math.Ceiling(heightIn * RtfDpi_zm), 1));
            bmp.SetResolution(RtfDpi_zm, RtfDpi_zm);
            using (Graphics bg = Graphics.FromImage(bmp))
            {
                bg.Clear(back);
                bg.PageUnit = GraphicsUnit.Pixel;
                DrawRtfLines_zm(bg, lines, first, last, RtfDpi_zm / 72f);
            }
            return bmp;
        }

        #endregion
    }
}
