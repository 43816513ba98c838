/*
 * Defines report controls that span several sections: an abstract base that holds a start point
 * and an end point, each relative to its own section, along with line color, style, weight and
 * fill, plus two concrete kinds, a box and a vertical line, that differ only in the control type
 * they set. Document.Generate_pm calls ConvertToInch_zm on each control in the report's
 * CrossSectionControls before layout, turning the stored pixel points into inches. Appearance
 * setters go through Set_zm tagged PropertyChangeType.CrossSection, while the point setters assign
 * their fields directly.
 */
using System.ComponentModel;
using System.Drawing;

namespace DataReports
{
    /// <summary>
    /// A box or vertical line that runs from a point in StartSection to a point in EndSection,
    /// across the sections between. Points are relative to their own section's body, in design
    /// pixels until ConvertToInch_zm. Belongs to the report, not to a section.
    /// </summary>
    public abstract class CrossSectionControl : obtaDexControl
    {
        /// <summary>
        /// The same four fields hold design pixels at 96 per inch before ConvertToInch_zm and
        /// inches after it.
        /// </summary>
        private float _startX_pm, _startY_pm, _endX_pm, _endY_pm;
        private Color _lineColor_pm = Color.Black;
        private Color _backColor_pm = Color.Transparent;
        private LineStyle _lineStyle_pm = LineStyle.Solid;
        private float _lineWeight_pm = 1f;

        public CrossSectionControl()
        {
        }

        public CrossSectionControl(string name)
            : base(name)
        {
        }

        [Category("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section StartSection { get; set; }

        [Category("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section EndSection { get; set; }

        /// <summary>
        /// Unlike the appearance setters, the point setters write the field directly and pass
        /// nothing through Set_zm.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float StartPointX
        {
            get { return _startX_pm; }
            set { _startX_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float StartPointY
        {
            get { return _startY_pm; }
            set { _startY_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float EndPointX
        {
            get { return _endX_pm; }
            set { _endX_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public float EndPointY
        {
            get { return _endY_pm; }
            set { _endY_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Black")]
        public Color LineColor
        {
            get { return _lineColor_pm; }
            set { Set_zm(ref _lineColor_pm, value, Properties_zm.LineColor_zm, PropertyChangeType.CrossSection); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(LineStyle.Solid)]
        public LineStyle LineStyle
        {
            get { return _lineStyle_pm; }
            set { Set_zm(ref _lineStyle_pm, value, Properties_zm.LineStyle_zm, PropertyChangeType.CrossSection); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(1f)]
        public float LineWeight
        {
            get { return _lineWeight_pm; }
            set { Set_zm(ref _lineWeight_pm, value, Properties_zm.LineWeight_zm, PropertyChangeType.CrossSection); }
        }

        /// <summary>
        /// Fill of a box; the engine does not track its run-time changes.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Transparent")]
        public Color BackColor
        {
            get { return _backColor_pm; }
            set { Set_zm(ref _backColor_pm, value, Properties_zm.BackColor_zm, PropertyChangeType.CrossSection); }
        }

        public override void ConvertToInch_zm()
        {
            // When isInch is already true, the points are not divided again.
            if (isInch) return;
            base.ConvertToInch_zm();
            // Each point is divided by 96; for example, a start X of 192 pixels becomes 2 inches
            // and a Y of 48 becomes 0.5.
            _startX_pm /= 96f;
            _startY_pm /= 96f;
            _endX_pm /= 96f;
            _endY_pm /= 96f;
        }
    }

    /// <summary>
    /// A box whose top edge lies in StartSection and bottom edge in EndSection.
    /// </summary>
    public class CrossSectionBox : CrossSectionControl
    {
        public CrossSectionBox()
        {
            // Document.SetBookmarkRow_pm and PrintRow_pm read each cross-section field's vertex to
            // size it, so a box reaches the row's bottom unless it is anchored elsewhere.
            _Type_zm = ControlType.CrossSectionBox;
        }

        public CrossSectionBox(string name)
            : this()
        {
            _Name_zm = name;
        }
    }

    /// <summary>
    /// A vertical line from StartSection to EndSection.
    /// </summary>
    public class CrossSectionLine : CrossSectionControl
    {
        public CrossSectionLine()
        {
            // In PrintRow_pm, a line is stretched up across a print-at-bottom gap whatever its
            // vertex, while a box is stretched only when anchored at the bottom.
            _Type_zm = ControlType.CrossSectionLine;
        }

        public CrossSectionLine(string name)
            : this()
        {
            _Name_zm = name;
        }
    }
}
