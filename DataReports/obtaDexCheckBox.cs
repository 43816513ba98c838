using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// A check box with a caption. CheckAlignment places the box (left, centre or right; top,
    /// middle or bottom) and aligns the caption; a bound field gives Checked.
    /// </summary>
    public class obtaDexCheckBox : obtaDexControl
    {
        /// <summary>
        /// Side of the check glyph and the gap around it, in design pixels (12 px = 9 pt).
        /// </summary>
        private const float glyph_pm = 12f, pad_pm = 2f;

        private Font _font_pm = new Font("Arial", 10f);
        private ContentAlignment _checkAlignment_pm = ContentAlignment.MiddleLeft;
        private bool _rightToLeft_pm;
        private Color _foreColor_pm = Color.Black;
        private Color _backColor_pm = Color.Transparent;
        private string _text_pm = string.Empty;
        private bool _checked_pm;
        private obtaDexField _Field_pm;

        public obtaDexCheckBox()
        {
            _Type_zm = ControlType.CheckBox;
        }

        public obtaDexCheckBox(string name)
            : this()
        {
            _Name_zm = name;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public obtaDexField Field
        {
            set { _Field_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Font), "Arial, 10pt")]
        public Font TextFont
        {
            get { return _font_pm; }
            set { Set_zm(ref _font_pm, value, Properties_zm.TextFont_zm, PropertyChangeType.TextFormat); }
        }

        /// <summary>
        /// Moves the box, so the layout rectangles change: raised as a Check change.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment CheckAlignment
        {
            get { return _checkAlignment_pm; }
            set { Set_zm(ref _checkAlignment_pm, value, Properties_zm.TextAlign_zm, PropertyChangeType.Check); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(false)]
        public bool RightToLeft
        {
            get { return _rightToLeft_pm; }
            set { Set_zm(ref _rightToLeft_pm, value, Properties_zm.RightToLeft_zm, PropertyChangeType.TextFormat); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Black")]
        public Color ForeColor
        {
            get { return _foreColor_pm; }
            set { Set_zm(ref _foreColor_pm, value, Properties_zm.ForeColor_zm, PropertyChangeType.Color); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Transparent")]
        public Color BackColor
        {
            get { return _backColor_pm; }
            set { Set_zm(ref _backColor_pm, value, Properties_zm.BackColor_zm, PropertyChangeType.Color); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue("")]
        public string Text
        {
            get { return _text_pm; }
            set { Set_zm(ref _text_pm, value, Properties_zm.Text_zm, PropertyChangeType.Check); }
        }

        /// <summary>
        /// The bound field's value as a bool while a field is bound (null, DBNull and anything
        /// unreadable are false; numbers are true unless 0; strings "true"/"1"), else the stored
        /// value.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Data"), DefaultValue(false)]
        public bool Checked
        {
            get
            {
                if (_Field_pm == null) return _checked_pm;
                object v = _Field_pm.Value;
                if (v == null || v is DBNull) return false;
                string s = v as string;
                if (s != null) return s.Trim() == "1" || string.Equals(s.Trim(), bool.TrueString, StringComparison.OrdinalIgnoreCase);
                try { return Convert.ToBoolean(v); }
                catch (Exception) { return false; }
            }
            set { _checked_pm = value; }
        }

        /// <summary>
        /// The box, relative to the control, in the control's units (pixels, inches after
        /// ConvertToInch_zm).
        /// </summary>
        [Browsable(false)]
        public RectangleF CheckLayout_zm
        {
            get
            {
                float u = isInch ? 1f / 96 : 1f, g = glyph_pm * u, p = pad_pm * u;
                int a = (int)_checkAlignment_pm;
                float x = (a & 0x444) != 0 ? Width - g - p : (a & 0x222) != 0 ? (Width - g) / 2 : p;
                float y = a >= 0x100 ? Height - g - p : a >= 0x10 ? (Height - g) / 2 : p;
                return new RectangleF(x, y, g, g);
            }
        }

        /// <summary>
        /// The caption's rectangle beside the box (the whole control when the box is centred).
        /// </summary>
        [Browsable(false)]
        public RectangleF StringLayout_zm
        {
            get
            {
                float u = isInch ? 1f / 96 : 1f, used = (glyph_pm + 2 * pad_pm) * u;
                int a = (int)_checkAlignment_pm;
                if ((a & 0x222) != 0) return new RectangleF(0, 0, Width, Height);
                float w = Math.Max(0, Width - used);
                return new RectangleF((a & 0x444) != 0 ? 0 : used, 0, w, Height);
            }
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            PaintFrame_zm(g, _backColor_pm);
            RectangleF box = CheckLayout_zm, text = StringLayout_zm;
            box.Offset(Left, Top);
            text.Offset(Left, Top);
            ControlPaint.DrawCheckBox(g, Rectangle.Round(box), _checked_pm ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
            PaintText_zm(g, _text_pm, text, _font_pm, _foreColor_pm, _checkAlignment_pm, true, _rightToLeft_pm);
        }
    }
}
