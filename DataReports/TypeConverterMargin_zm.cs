/*
 * Both directions ask IsCentimeter_pm for the unit on every call, so changing the report's units
 * changes how existing margins display without touching the stored inch values. ConvertTo
 * multiplies by 2.54 when needed and appends a unit suffix, and ConvertFrom strips such a suffix
 * and divides back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace DataReports
{
    /// <summary>
    /// Shows a margin (stored in inches) in the report's units: centimetres when the designed
    /// report (the designer's root component) uses ReportUnits.Centimeter, else inches. Text typed into the grid is read back in
    /// the same unit.
    /// </summary>
    public class TypeConverterMargin_zm : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s == null)
                return base.ConvertFrom(context, culture, value);
            // TrimEnd removes any trailing run of c, m, i, n, quote and space characters, so "2.5
            // cm", "1in" and 1" all parse. Text that is still not a number makes float.Parse
            // throw.
            float v = float.Parse(s.Trim().TrimEnd('c', 'm', 'i', 'n', '"', ' '), NumberStyles.Float, culture ?? CultureInfo.CurrentCulture);
            // Example in centimetres: "2.5 cm" parses to 2.5 and is stored as 2.5 / 2.54, about
            // 0.984 inch.
            return IsCentimeter_pm(context) ? v / 2.54f : v;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is float)
            {
                bool cm = IsCentimeter_pm(context);
                float v = (float)value * (cm ? 2.54f : 1f);
                // The "0.##" format drops trailing zeros, so 1 inch shows as "1 in", or as "2.54
                // cm" in centimetre mode.
                return v.ToString("0.##", culture ?? CultureInfo.CurrentCulture) + (cm ? " cm" : " in");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private static bool IsCentimeter_pm(ITypeDescriptorContext context)
        {
            // Without a designer host, a root component, or a ReportUnits property on that
            // component, the result is false and inches are used.
            IDesignerHost host = (context != null) ? context.GetService(typeof(IDesignerHost)) as IDesignerHost : null;
            PropertyDescriptor units = (host != null && host.RootComponent != null) ? TypeDescriptor.GetProperties(host.RootComponent)["ReportUnits"] : null;
            return units != null && Equals(units.GetValue(host.RootComponent), ReportUnits.Centimeter);
        }
    }
}
