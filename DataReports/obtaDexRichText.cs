using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// Formatted (RTF) text. "[!FieldName]" placeholders in the text are replaced by the field
    /// values on every record (mail merge). A hidden RichTextBox holds the text for searching.
    /// </summary>
    public class obtaDexRichText : obtaDexControl
    {
        private string _rtf_pm;
        private bool _rightToLeft_pm;
        private Color _foreColor_pm = Color.Black;
        private Color _backColor_pm = Color.Transparent;
        private obtaDexField _Field_pm;
        private RichTextBox _box_pm;
        private string _boxRtf_pm;

        public obtaDexRichText()
        {
            _Type_zm = ControlType.RichTextField;
        }

        public obtaDexRichText(string name)
            : this()
        {
            _Name_zm = name;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public obtaDexField Field
        {
            set { _Field_pm = value; }
        }

        /// <summary>
        /// The RTF text; with a bound field, the field's value (plain text is turned into RTF).
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Data"), DefaultValue(null)]
        public string RTF
        {
            get
            {
                if (_Field_pm == null) return _rtf_pm;
                object v = _Field_pm.Value;
                if (v == null || v is DBNull) return string.Empty;
                string s = v.ToString();
                if (s.StartsWith(@"{\rtf")) return s;
                using (RichTextBox box = new RichTextBox())
                {
                    box.Text = s;
                    return box.Rtf;
                }
            }
            set { _rtf_pm = value; }
        }

        /// <summary>
        /// True when the text holds "[!Field]" placeholders to merge.
        /// </summary>
        [Browsable(false)]
        public bool DataBound
        {
            get { return _rtf_pm != null && _rtf_pm.IndexOf("[!", StringComparison.Ordinal) >= 0; }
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

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(false)]
        public bool CanGrow { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(false)]
        public bool CanShrink { get; set; }

        /// <summary>
        /// Position of text in the rich text's plain text, or -1.
        /// </summary>
        public int Find(string text, RichTextBoxFinds options)
        {
            RichTextBox box = GetBox_pm();
            return (box == null || box.TextLength == 0) ? -1 : box.Find(text, options);
        }

        /// <summary>
        /// The hidden box loaded with the current RTF (reloaded when RTF changed); null when the
        /// text is empty or not RTF.
        /// </summary>
        private RichTextBox GetBox_pm()
        {
            if (string.IsNullOrEmpty(_rtf_pm)) return null;
            if (_box_pm == null) _box_pm = RichTextField.GetRichTextBox();
            if (_boxRtf_pm != _rtf_pm)
            {
                try { _box_pm.Rtf = _rtf_pm; }
                catch (ArgumentException) { return null; }
                _boxRtf_pm = _rtf_pm;
            }
            return _box_pm;
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            PaintFrame_zm(e.Graphics, _backColor_pm);
            RichTextBox box = GetBox_pm();
            if (box != null)
                obtaDexGraphics_zm.RenderRTF(e.Graphics, box.Handle, _backColor_pm, _Border_zm, Bounds, false, _rightToLeft_pm, 0, box.TextLength, false, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _box_pm != null) _box_pm.Dispose();
            base.Dispose(disposing);
        }
    }
}
