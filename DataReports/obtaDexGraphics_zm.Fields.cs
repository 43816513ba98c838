using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataReports
{
    /// <summary>
    /// The members of obtaDexGraphics_zm that take the engine's page fields.
    /// </summary>
    public static partial class obtaDexGraphics_zm
    {
        /// <summary>
        /// Fills the box, draws either the text (turned by angle) or the pre-split lines, then
        /// the border. Exactly one of text and lines is non-null.
        /// </summary>
        internal static void RenderTextBox(ref Graphics g, RectangleF bound, Color back, string text, TextLineBase[] lines,
            Color fore, ref Font font, StringFormat sf, Angle angle, ref Border border)
        {
            FillBack_zm(g, back, bound);
            float pad = TextPadInch_zm * UnitsPerInch_zm(g);
            GraphicsState state = g.Save();
            try
            {
                g.IntersectClip(bound);
                using (var brush = new SolidBrush(fore))
                {
                    if (lines != null)
                        DrawTextLines_zm(g, bound, pad, lines, brush, font, sf);
                    else if (!string.IsNullOrEmpty(text))
                    {
                        RectangleF r = RectangleF.Inflate(bound, -pad, -pad);
                        if (angle == Angle.Angle90 || angle == Angle.Angle180 || angle == Angle.Angle270)
                        {
                            bool turned = angle != Angle.Angle180;
                            float w = turned ? r.Height : r.Width, h = turned ? r.Width : r.Height;
                            g.TranslateTransform(r.X + r.Width / 2f, r.Y + r.Height / 2f);
                            // Positive angles turn clockwise on the page: 90 reads upwards.
                            g.RotateTransform(angle == Angle.Angle90 ? -90f : angle == Angle.Angle180 ? 180f : 90f);
                            r = new RectangleF(-w / 2f, -h / 2f, w, h);
                        }
                        // The engine counts the whole lines a box holds at the font's line spacing
                        // (TextBoxInfo.MaxLine), as GDI+ lays them out, and grows a box to its
                        // measured lines. libgdiplus lays lines out taller and LineLimit drops one
                        // that does not fit, so the rectangle takes the counted lines as far as the
                        // insets allow, and a little for float rounding.
                        int n = (int)(r.Height / font.GetHeight(g) + 0.01f);
                        float room = Math.Min(n * g.MeasureString("X", font, PointF.Empty, sf).Height - r.Height,
                            sf.LineAlignment == StringAlignment.Center ? 2f * pad : pad);
                        room = Math.Max(room, 0f) + pad / 100f;
                        r.Y -= room * (int)sf.LineAlignment / 2f;
                        r.Height += room;
                        g.DrawString(text, font, brush, r, sf);
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
            if (border != null)
                border.Render(g, bound);
        }

        /// <summary>Lines from a split text box: heights in inches, stacked by the format's LineAlignment.</summary>
        private static void DrawTextLines_zm(Graphics g, RectangleF bound, float pad, TextLineBase[] lines, Brush brush, Font font, StringFormat sf)
        {
            float upi = UnitsPerInch_zm(g);
            float total = 0;
            foreach (TextLineBase line in lines)
                total += line.Height * upi;

            float y = bound.Y + pad;
            float room = bound.Height - 2f * pad - total;
            if (room > 0 && sf.LineAlignment == StringAlignment.Center) y += room / 2f;
            else if (room > 0 && sf.LineAlignment == StringAlignment.Far) y += room;

            using (var lineFormat = (StringFormat)sf.Clone())
            {
                lineFormat.LineAlignment = StringAlignment.Near;
                lineFormat.FormatFlags = (sf.FormatFlags & StringFormatFlags.DirectionRightToLeft) | StringFormatFlags.NoWrap;
                foreach (TextLineBase line in lines)
                {
                    float h = line.Height * upi;
                    if (!line.IsNewLine && line.Data != null && line.Length > 0)
                    {
                        string s = line.Data.Substring(line.StartIndex, line.Length);
                        g.DrawString(s, font, brush, new RectangleF(bound.X + pad, y, bound.Width - 2f * pad, Math.Max(bound.Bottom - y, font.GetHeight(g))), lineFormat);
                    }
                    y += h;
                }
            }
        }

        /// <summary>The barcode of the field as a bitmap at its own DPI; null when it cannot be drawn.</summary>
        internal static Image GetBarcodeGraphics(BarcodeField f)
        {
            Barcodes.BarcodeGraphics bg = BarcodeField.GetBarcodeGraphics(f);
            if (bg == null)
                return null;
            return bg.SaveAsBitmap(f.codeText, f.barBaseData.DpiX, f.barBaseData.DpiY);
        }

        /// <summary>The rich text field's character range as an image, for the exporters.</summary>
        internal static Image RenderRTF(ref RichTextField f, bool useMetafile)
        {
            return RichTextField.Render(null, f, new RectangleF(0, 0, f.Width, f.Height), useMetafile, false);
        }
    }
}
