/*
 * Draws a filled rectangle or ellipse across the control's Bounds. It outlines the shape with a
 * pen built from the line colour, weight and style, then renders the shared border over it. All
 * five appearance setters go through Set_zm with the same Shape change type, so any of them is
 * reported as a shape change.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// A rectangle or ellipse filling the control's bounds.
    /// </summary>
    public class obtaDexShape : obtaDexControl
    {
        /// <summary>
        /// Transparent by default, so the fill brush leaves the area unpainted unless a colour is
        /// set.
        /// </summary>
        private Color _backColor_pm = Color.Transparent;
        private Color _lineColor_pm = Color.Black;
        private LineStyle _lineStyle_pm = LineStyle.Solid;
        /// <summary>
        /// Passed straight to the outline pen as its width; 1 by default.
        /// </summary>
        private float _lineWeight_pm = 1f;
        private ShapeStyle _style_pm = ShapeStyle.Rectangle;

        public obtaDexShape()
        {
            _Type_zm = ControlType.Shape;
        }

        public obtaDexShape(string name)
            : this()
        {
            _Name_zm = name;
        }

        /// <summary>
        /// Fill colour. The engine does not track its run-time changes (no Shape flag for it).
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Transparent")]
        public Color BackColor
        {
            get { return _backColor_pm; }
            set { Set_zm(ref _backColor_pm, value, Properties_zm.BackColor_zm, PropertyChangeType.Shape); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Black")]
        public Color LineColor
        {
            get { return _lineColor_pm; }
            set { Set_zm(ref _lineColor_pm, value, Properties_zm.LineColor_zm, PropertyChangeType.Shape); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(LineStyle.Solid)]
        public LineStyle LineStyle
        {
            get { return _lineStyle_pm; }
            set { Set_zm(ref _lineStyle_pm, value, Properties_zm.LineStyle_zm, PropertyChangeType.Shape); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(1f)]
        public float LineWeight
        {
            get { return _lineWeight_pm; }
            set { Set_zm(ref _lineWeight_pm, value, Properties_zm.LineWeight_zm, PropertyChangeType.Shape); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(ShapeStyle.Rectangle)]
        public ShapeStyle Style
        {
            get { return _style_pm; }
            set { Set_zm(ref _style_pm, value, Properties_zm.ShapeStyle_zm, PropertyChangeType.Shape); }
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            RectangleF r = Bounds;
            // A new brush and pen are made on each paint and disposed at the end of the using
            // blocks. The dash pattern comes from obtaDexLine's mapping of the LineStyle.
            using (Brush b = new SolidBrush(_backColor_pm))
            using (Pen pen = new Pen(_lineColor_pm, _lineWeight_pm) { DashStyle = obtaDexLine.ToDashStyle_zm(_lineStyle_pm) })
            {
                // Only Ellipse draws an ellipse; any other Style value falls through to the
                // rectangle branch.
                if (_style_pm == ShapeStyle.Ellipse)
                {
                    g.FillEllipse(b, r);
                    // LineStyle.None still fills the shape but skips the outline.
                    if (_lineStyle_pm != LineStyle.None) g.DrawEllipse(pen, r);
                }
                else
                {
                    g.FillRectangle(b, r);
                    // The outline is stroked along the edges of r, so a wide pen spreads over both
                    // sides of the bounds. For example, weight 4 reaches 2 units outside.
                    if (_lineStyle_pm != LineStyle.None) g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
            // The border is rendered last, so it lies over both fill and outline.
            _Border_zm.Render(g, r);
        }
    }
}
