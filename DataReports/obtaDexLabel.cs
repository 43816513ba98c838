/*
 * Holds a block of static text with its font, alignment, wrapping, reading direction and colours,
 * and paints it onto a Graphics surface. The formatting properties store their values through
 * Set_zm, each tagged with a property id and a change kind: TextFormat for font, alignment,
 * wrapping and reading direction, and Color for the two colours. Text and Angle are plain stored
 * values. Painting draws the frame in the back colour and then the text inside Bounds.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// Static text.
    /// </summary>
    public class obtaDexLabel : obtaDexControl
    {
        /// <summary>
        /// These initial values match the DefaultValue attributes on the properties below, so
        /// change both together when a default changes.
        /// </summary>
        private Font _font_pm = new Font("Arial", 10f);
        private ContentAlignment _textAlign_pm = ContentAlignment.TopLeft;
        private bool _wordWrap_pm = true;
        private bool _rightToLeft_pm;
        private Color _foreColor_pm = Color.Black;
        private Color _backColor_pm = Color.Transparent;
        private string _text_pm;

        public obtaDexLabel()
        {
            _Type_zm = ControlType.Label;
            // Angle is set explicitly to Angle0 to match its DefaultValue. Text starts as an empty
            // string rather than null, matching DefaultValue("").
            Angle = Angle.Angle0;
            _text_pm = string.Empty;
        }

        public obtaDexLabel(string name)
            : this()
        {
            _Name_zm = name;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Font), "Arial, 10pt")]
        public Font TextFont
        {
            get { return _font_pm; }
            set { Set_zm(ref _font_pm, value, Properties_zm.TextFont_zm, PropertyChangeType.TextFormat); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(ContentAlignment.TopLeft)]
        public ContentAlignment TextAlign
        {
            get { return _textAlign_pm; }
            set { Set_zm(ref _textAlign_pm, value, Properties_zm.TextAlign_zm, PropertyChangeType.TextFormat); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(true)]
        public bool WordWrap
        {
            get { return _wordWrap_pm; }
            set { Set_zm(ref _wordWrap_pm, value, Properties_zm.WordWrap_zm, PropertyChangeType.TextFormat); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(false)]
        public bool RightToLeft
        {
            get { return _rightToLeft_pm; }
            set { Set_zm(ref _rightToLeft_pm, value, Properties_zm.RightToLeft_zm, PropertyChangeType.TextFormat); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(Angle.Angle0)]
        public Angle Angle { get; set; }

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
            // Text is assigned directly rather than through Set_zm, so no property id or change
            // kind is passed when it changes.
            set { _text_pm = value; }
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            // The frame is filled first with the back colour, so the text drawn next lies on top
            // of it; reversing the two calls would paint over the text.
            PaintFrame_zm(e.Graphics, _backColor_pm);
            PaintText_zm(e.Graphics, _text_pm, Bounds, _font_pm, _foreColor_pm, _textAlign_pm, _wordWrap_pm, _rightToLeft_pm);
        }
    }
}
