using System;
using System.ComponentModel;

namespace DataReports
{
    /// <summary>
    /// Multi-column printing of the detail section. ColumnSpacing is in design pixels (96 per
    /// inch) until ConvertToInch_zm turns it into inches for generation.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MultiColumn
    {
        private int _columnCount_pm;
        private float _columnSpacing_pm;
        private bool _isInch_pm;

        public MultiColumn()
        {
            _columnCount_pm = 0;
            _columnSpacing_pm = 0f;
        }

        /// <summary>
        /// Number of detail columns; 0 or 1 prints one column.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Description("Number of detail columns; 0 or 1 prints one column."), DefaultValue(0)]
        public int ColumnCount
        {
            get { return _columnCount_pm; }
            set { _columnCount_pm = value < 0 ? 0 : value; }
        }

        /// <summary>
        /// Space between two columns.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Description("Space between two columns."), DefaultValue(0f)]
        public float ColumnSpacing
        {
            get { return _columnSpacing_pm; }
            set { _columnSpacing_pm = value; }
        }

        public void ConvertToInch_zm()
        {
            if (!_isInch_pm)
            {
                _columnSpacing_pm /= 96f;
                _isInch_pm = true;
            }
        }

        public override string ToString()
        {
            return _columnCount_pm.ToString();
        }
    }
}
