using System;
using System.ComponentModel;
using System.Globalization;

namespace DataReports
{
    /// <summary>
    /// Shows a paper width or height (hundredths of an inch) in the report's units: inches, or
    /// centimetres when the report uses them.
    /// </summary>
    public class TypeConverterPaperSize_zm : TypeConverter
    {
        private static float Factor_pm(ITypeDescriptorContext context)
        {
            // The instance is the report; its ReportUnits decide.
            PropertyDescriptor units_pm = (context == null || context.Instance == null) ? null
                : TypeDescriptor.GetProperties(context.Instance)["ReportUnits"];
            return (units_pm != null && !ReportUnits.Inch.Equals(units_pm.GetValue(context.Instance))) ? 2.54f / 100f : 1f / 100f;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return (float)Math.Round(float.Parse((string)value, culture) / Factor_pm(context), 2);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is float)
                return ((float)value * Factor_pm(context)).ToString("0.00", culture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
