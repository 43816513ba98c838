/*
 * Represents a straight line element stored only as two end points in the order they were given.
 * Left, Top, Width and Height are computed from those points, and their setters write back into
 * the points. Moves therefore shift both ends by the same amount, while resizes move only one end.
 * SetLocation_zm and SetSize_zm route through those setters. Painting maps the LineStyle to a GDI+
 * dash style, draws from point 1 to point 2, and skips drawing entirely for LineStyle.None.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// A straight line from (X1, Y1) to (X2, Y2). The end points keep the direction it was drawn
    /// in; Left, Top, Width and Height are derived from them.
    /// </summary>
    public class obtaDexLine : obtaDexControl
    {
        /// <summary>
        /// No order is kept between X1 and X2 or between Y1 and Y2, which is why the bounding-box
        /// properties below use Min and Abs.
        /// </summary>
        private float _x1_pm, _y1_pm, _x2_pm, _y2_pm;
        private Color _lineColor_pm = Color.Black;
        private LineStyle _lineStyle_pm = LineStyle.Solid;
        private float _lineWeight_pm = 1f;

        public obtaDexLine()
        {
            _Type_zm = ControlType.Line;
        }

        public obtaDexLine(string name)
            : this()
        {
            _Name_zm = name;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float X1
        {
            get { return _x1_pm; }
            set { Set_zm(ref _x1_pm, value, Properties_zm.X1_zm, PropertyChangeType.LineBase); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float Y1
        {
            get { return _y1_pm; }
            set { Set_zm(ref _y1_pm, value, Properties_zm.Y1_zm, PropertyChangeType.LineBase); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float X2
        {
            get { return _x2_pm; }
            set { Set_zm(ref _x2_pm, value, Properties_zm.X2_zm, PropertyChangeType.LineBase); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float Y2
        {
            get { return _y2_pm; }
            set { Set_zm(ref _y2_pm, value, Properties_zm.Y2_zm, PropertyChangeType.LineBase); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Black")]
        public Color LineColor
        {
            get { return _lineColor_pm; }
            set { Set_zm(ref _lineColor_pm, value, Properties_zm.LineColor_zm, PropertyChangeType.Line); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(LineStyle.Solid)]
        public LineStyle LineStyle
        {
            get { return _lineStyle_pm; }
            set { Set_zm(ref _lineStyle_pm, value, Properties_zm.LineStyle_zm, PropertyChangeType.Line); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(1f)]
        public float LineWeight
        {
            get { return _lineWeight_pm; }
            set { Set_zm(ref _lineWeight_pm, value, Properties_zm.LineWeight_zm, PropertyChangeType.Line); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override float Left
        {
            get { return Math.Min(_x1_pm, _x2_pm); }
            // The shift is computed once from the old Left, then added to both ends, so the length
            // and direction stay the same. For example, X1=50 and X2=10 give Left 10; setting Left
            // to 30 gives d=20, so X1 becomes 70 and X2 becomes 30.
            set { float d = value - Left; X1 += d; X2 += d; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override float Top
        {
            get { return Math.Min(_y1_pm, _y2_pm); }
            set { float d = value - Top; Y1 += d; Y2 += d; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override float Width
        {
            get { return Math.Abs(_x2_pm - _x1_pm); }
            // Whichever end has the smaller X stays fixed, and the other end is moved. For
            // example, X1=50 and X2=10 take the else branch, so setting Width to 25 makes X1
            // become 35. A negative value puts the moved end on the other side, which reverses the
            // line.
            set { if (_x2_pm >= _x1_pm) X2 = _x1_pm + value; else X1 = _x2_pm + value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override float Height
        {
            get { return Math.Abs(_y2_pm - _y1_pm); }
            // The same rule as Width applies: the end with the smaller Y stays put.
            set { if (_y2_pm >= _y1_pm) Y2 = _y1_pm + value; else Y1 = _y2_pm + value; }
        }

        protected override void SetLocation_zm(PointF p)
        {
            // This moves the whole line so that its bounding box's top-left corner lands on p.
            Left = p.X;
            Top = p.Y;
        }

        protected override void SetSize_zm(SizeF s)
        {
            // The bounding box's top-left corner stays fixed while the far ends move.
            Width = s.Width;
            Height = s.Height;
        }

        public override void ConvertToInch_zm()
        {
            // If isInch is already true, the call returns at once, so the end points are never
            // divided a second time.
            if (isInch) return;
            base.ConvertToInch_zm();
            // The fields are written directly rather than through the setters and Set_zm. For
            // example, an X1 of 192 becomes 2.
            _x1_pm /= 96f;
            _y1_pm /= 96f;
            _x2_pm /= 96f;
            _y2_pm /= 96f;
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            // LineStyle.None draws nothing, and no pen is created for it.
            if (_lineStyle_pm == LineStyle.None) return;
            using (Pen pen = new Pen(_lineColor_pm, _lineWeight_pm))
            {
                pen.DashStyle = ToDashStyle_zm(_lineStyle_pm);
                e.Graphics.DrawLine(pen, _x1_pm, _y1_pm, _x2_pm, _y2_pm);
            }
        }

        internal static DashStyle ToDashStyle_zm(LineStyle style)
        {
            switch (style)
            {
                case LineStyle.Dash: return DashStyle.Dash;
                case LineStyle.Dot: return DashStyle.Dot;
                case LineStyle.DashDot: return DashStyle.DashDot;
                case LineStyle.DashDotDot: return DashStyle.DashDotDot;
                // Solid, None and any unlisted value all fall through to a solid dash style.
                default: return DashStyle.Solid;
            }
        }
    }
}
