/*
 * Holds the line style and colour of each side of a frame, and draws each visible side as one GDI+
 * line along an edge of a rectangle. Render calls RenderSide_pm once per side. That method maps
 * the style to a dash pattern or a compound (striped) pen and to a width in points.
 * UnitsPerPoint_zm then converts that width to the page unit of the Graphics, so the stroke keeps
 * its physical size whatever unit g uses.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataReports
{
    /// <summary>
    /// The four sides of a control's frame. A side is drawn only when its style is not None and its
    /// colour is not Transparent. Page fields share the control's instance by reference.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Border
    {
        public Border()
        {
            // Starting the colours at Black keeps the initial values equal to the DefaultValue
            // attribute on each colour property.
            BorderTopColor = BorderLeftColor = BorderRightColor = BorderBottomColor = Color.Black;
        }

        /// <summary>
        /// Styles default to None, so a new Border draws nothing until a style is set.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(BorderLineStyle.None)]
        public BorderLineStyle BorderTopStyle { get; set; }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(BorderLineStyle.None)]
        public BorderLineStyle BorderLeftStyle { get; set; }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(BorderLineStyle.None)]
        public BorderLineStyle BorderRightStyle { get; set; }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(BorderLineStyle.None)]
        public BorderLineStyle BorderBottomStyle { get; set; }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(typeof(Color), "Black")]
        public Color BorderTopColor { get; set; }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(typeof(Color), "Black")]
        public Color BorderLeftColor { get; set; }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(typeof(Color), "Black")]
        public Color BorderRightColor { get; set; }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(typeof(Color), "Black")]
        public Color BorderBottomColor { get; set; }

        public override string ToString()
        {
            // None is 0 and the other members are nonzero, so the OR is None only when all four
            // sides are None; for example Dash or'ed with None is Dash and gives "(Border)".
            return (BorderTopStyle | BorderLeftStyle | BorderRightStyle | BorderBottomStyle) == BorderLineStyle.None ? "(none)" : "(Border)";
        }

        /// <summary>
        /// Draws the visible sides on the edges of r, in the units of g.
        /// </summary>
        public void Render(Graphics g, RectangleF r)
        {
            // The sides are drawn top, left, right and bottom, so a later side paints over an
            // earlier one where they meet at a corner.
            RenderSide_pm(g, BorderTopStyle, BorderTopColor, r.Left, r.Top, r.Right, r.Top);
            RenderSide_pm(g, BorderLeftStyle, BorderLeftColor, r.Left, r.Top, r.Left, r.Bottom);
            RenderSide_pm(g, BorderRightStyle, BorderRightColor, r.Right, r.Top, r.Right, r.Bottom);
            RenderSide_pm(g, BorderBottomStyle, BorderBottomColor, r.Left, r.Bottom, r.Right, r.Bottom);
        }

        private static void RenderSide_pm(Graphics g, BorderLineStyle style, Color color, float x1, float y1, float x2, float y2)
        {
            if (style == BorderLineStyle.None || color == Color.Transparent)
                return;
            // Plain styles such as Solid, Dash, Dot and DashDotStroked keep this 0.75 pt width.
            float points = 0.75f;
            float[] compound = null;
            DashStyle dash = DashStyle.Solid;
            switch (style)
            {
                case BorderLineStyle.Dash: case BorderLineStyle.ThickDash: dash = DashStyle.Dash; break;
                case BorderLineStyle.Dot: case BorderLineStyle.ThickDot: dash = DashStyle.Dot; break;
                case BorderLineStyle.DashDot: case BorderLineStyle.ThickDashDot: case BorderLineStyle.DashDotStroked: dash = DashStyle.DashDot; break;
                case BorderLineStyle.DashDotDot: case BorderLineStyle.ThickDashDotDot: dash = DashStyle.DashDotDot; break;
                // Compound positions are fractions of the pen width taken in pairs: 0 to 1/3 and
                // 2/3 to 1 give two equal stripes with a gap between them.
                case BorderLineStyle.Double: case BorderLineStyle.ThickDouble: case BorderLineStyle.Thick: compound = new float[] { 0f, 1f / 3, 2f / 3, 1f }; break;
                // The pairs 0 to 0.25 and 0.5 to 1 give a thin stripe and a thick one.
                case BorderLineStyle.ThinThickSmallGap: case BorderLineStyle.ThinThickMedGap: case BorderLineStyle.ThinThickLargeGap: case BorderLineStyle.ExThickTnThin: compound = new float[] { 0f, 0.25f, 0.5f, 1f }; break;
                // Three stripes, each a fifth of the width, with two gaps of the same size.
                case BorderLineStyle.Triple: compound = new float[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f }; break;
            }
            // ExtraThickSolid, ThickDouble and Triple get 2.25 pt. Any other compound style, or
            // any name starting with "Thick" (ThickDot, ThickSolid, Thick itself), gets 1.5 pt.
            // For example, Double is compound and gets 1.5 pt.
            if (compound != null || style == BorderLineStyle.ExtraThickSolid || style.ToString().StartsWith("Thick"))
                points = (style == BorderLineStyle.ExtraThickSolid || style == BorderLineStyle.ThickDouble || style == BorderLineStyle.Triple) ? 2.25f : 1.5f;
            // The point width is converted to page units: with Pixel at 96 dpi, 1.5 pt becomes 1.5
            // * 96 / 72 = 2 pixels.
            using (Pen pen = new Pen(color, points * UnitsPerPoint_zm(g)))
            {
                pen.DashStyle = dash;
                // Without a compound array the pen draws a single line with its dash style.
                if (compound != null)
                    pen.CompoundArray = compound;
                g.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Length of one point in the page units of g (Display and Pixel follow the device DPI).
        /// </summary>
        internal static float UnitsPerPoint_zm(Graphics g)
        {
            switch (g.PageUnit)
            {
                // An inch has 72 points.
                case GraphicsUnit.Inch: return 1f / 72;
                case GraphicsUnit.Point: return 1f;
                // An inch is 25.4 mm, so one point is 25.4 / 72 mm.
                case GraphicsUnit.Millimeter: return 25.4f / 72;
                // The Document unit is 1/300 inch, so one point is 300 / 72 units.
                case GraphicsUnit.Document: return 300f / 72;
                // Display, Pixel and any other unit use the horizontal DPI; for example, at 96 dpi
                // one point is about 1.333 units.
                default: return g.DpiX / 72;
            }
        }
    }
}
