/*
 * Holds four float page margins that default to 1 and are shown and edited as one expandable
 * property, where only the sides that differ from 1 get serialized.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace DataReports
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand this object into its four side values
    /// instead of showing it as one opaque field.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Margins
    {
        /// <summary>
        /// Each side starts at 1.0, the same value the ShouldSerialize methods and ToString treat
        /// as the default.
        /// </summary>
        public Margins()
        {
            _Left_pm = 1.0F;
            _Top_pm = 1.0F;
            _Right_pm = 1.0F;
            _Bottom_pm = 1.0F;
        }
        public Margins(float left, float top, float right, float bottom)
        {
            _Left_pm = left;
            _Top_pm = top;
            _Right_pm = right;
            _Bottom_pm = bottom;
        }

        private float _Left_pm;
        private float _Top_pm;
        private float _Right_pm;
        private float _Bottom_pm;

        [TypeConverter(typeof(TypeConverterMargin_zm))]
        public float Bottom
        {
            get { return _Bottom_pm; }
            set { _Bottom_pm = value; }
        }
        /// <summary>
        /// By the ShouldSerialize naming pattern, a designer writes Bottom only when it is not 1,
        /// so a default side is left out of the saved output.
        /// </summary>
        public bool ShouldSerializeBottom()
        {
            return Bottom != 1;
        }

        [TypeConverter(typeof(TypeConverterMargin_zm))]
        public float Left
        {
            get { return _Left_pm; }
            set { _Left_pm = value; }
        }
        public bool ShouldSerializeLeft()
        {
            return Left != 1;
        }

        [TypeConverter(typeof(TypeConverterMargin_zm))]
        public float Right
        {
            get { return _Right_pm; }
            set { _Right_pm = value; }
        }
        public bool ShouldSerializeRight()
        {
            return Right != 1;
        }

        [TypeConverter(typeof(TypeConverterMargin_zm))]
        public float Top
        {
            get { return _Top_pm; }
            set { _Top_pm = value; }
        }
        public bool ShouldSerializeTop()
        {
            return Top != 1;
        }

        /// <summary>
        /// The summary text depends on exact float equality with 1 on all four sides, so Left = 0.5
        /// with the rest at 1 gives "(Margins)", not "(none)".
        /// </summary>
        public override string ToString()
        {
            if (_Top_pm == 1 && _Right_pm == 1 && _Bottom_pm == 1 && _Left_pm == 1)
            {
                return "(none)";
            }
            else
            {
                return "(Margins)";
            }
        }
    }
}
