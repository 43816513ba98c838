/*
 * Holds a report text field's settings: font, alignment, wrapping, format string, direction,
 * colours, growth flags and summary options. The formatting setters go through Set_zm with the
 * TextFormat change type, and the colour setters with Color. Angle, MultiLine, the growth flags
 * and the summary settings are plain auto-properties. Value reads and writes through the bound
 * field when one is set, and through a stored object otherwise. In the designer it paints its
 * frame, then either the DataField name in brackets or the stored value.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// A data-bound text field: shows its DataField's value (or a stored value), formatted with
    /// OutputFormat; in footers it can show an aggregate of the field.
    /// </summary>
    public class obtaDexTextBox : obtaDexControl
    {
        /// <summary>
        /// Each instance creates its own Arial 10 pt font, matching the DefaultValue on TextFont.
        /// </summary>
        private Font _font_pm = new Font("Arial", 10f);
        private ContentAlignment _textAlign_pm = ContentAlignment.TopLeft;
        private bool _wordWrap_pm = true;
        /// <summary>
        /// Empty rather than null, matching the DefaultValue on OutputFormat.
        /// </summary>
        private string _outputFormat_pm = string.Empty;
        private bool _rightToLeft_pm;
        private Color _foreColor_pm = Color.Black;
        private Color _backColor_pm = Color.Transparent;
        /// <summary>
        /// Read and written by Value only while no field is bound. The design-time paint reads it
        /// directly.
        /// </summary>
        private object _value_pm;
        private obtaDexField _Field_pm;

        public obtaDexTextBox()
        {
            // The three assignments below give Angle, SummaryFunc and SummaryRunning the same
            // values as their DefaultValue attributes.
            _Type_zm = ControlType.TextBox;
            Angle = Angle.Angle0;
            SummaryFunc = AggregateType.None;
            SummaryRunning = SummaryRunning.None;
        }

        public obtaDexTextBox(string name)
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

        /// <summary>
        /// .NET format string for non-string values (e.g. "N2", "yyyy-MM-dd").
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Data"), DefaultValue("")]
        public string OutputFormat
        {
            get { return _outputFormat_pm; }
            set { Set_zm(ref _outputFormat_pm, value, Properties_zm.OutputFormat_zm, PropertyChangeType.TextFormat); }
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

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(false)]
        public bool MultiLine { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(false)]
        public bool CanGrow { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(false)]
        public bool CanShrink { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Summary"), DefaultValue(AggregateType.None)]
        public AggregateType SummaryFunc { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Summary"), DefaultValue(SummaryRunning.None)]
        public SummaryRunning SummaryRunning { get; set; }

        /// <summary>
        /// Running counts skip records whose value is null.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Summary"), DefaultValue(false)]
        public bool IgnoreNullValue { get; set; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public obtaDexField Field
        {
            // Write-only. Assigning null unbinds the field, after which Value falls back to the
            // stored object that was set while unbound.
            set { _Field_pm = value; }
        }

        /// <summary>
        /// The bound field's value while a field is bound, else the stored value (footer
        /// aggregates are stored here).
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Data"), TypeConverter(typeof(StringConverter))]
        public object Value
        {
            // Example: after Value is set to 5 while unbound, then a field is bound, this returns
            // the field's value, not 5.
            get { return (_Field_pm != null) ? _Field_pm.Value : _value_pm; }
            set
            {
                // Setting Value while bound changes the field's value and leaves the stored object
                // as it was.
                if (_Field_pm != null)
                    _Field_pm.Value = value;
                else
                    _value_pm = value;
            }
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            PaintFrame_zm(e.Graphics, _backColor_pm);
            // A non-empty DataField wins: DataField "Total" paints "[Total]". Otherwise the stored
            // object is printed through Convert.ToString, which gives an empty string for null. It
            // reads the stored object, not Value, so a bound field's value is not shown here.
            string text = !string.IsNullOrEmpty(DataField) ? "[" + DataField + "]" : System.Convert.ToString(_value_pm);
            // Drawn with the font, colour, alignment, wrap and direction settings. OutputFormat,
            // Angle and MultiLine take no part in this paint.
            PaintText_zm(e.Graphics, text, Bounds, _font_pm, _foreColor_pm, _textAlign_pm, _wordWrap_pm, _rightToLeft_pm);
        }
    }
}
