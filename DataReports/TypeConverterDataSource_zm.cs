/*
 * Lets the property grid pick a data source from the components in the designer's container. The
 * standard list holds null followed by every component of a recognised data type. ConvertTo shows
 * a component by its site name and null as "(none)", and ConvertFrom looks a picked or typed name
 * up in the container again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;

namespace DataReports
{
    /// <summary>
    /// Offers the data sources among the designer container's components (by site name) for
    /// the DataSource property.
    /// </summary>
    public class TypeConverterDataSource_zm : TypeConverter
    {
        private const string None_pm = "(none)";

        private static bool IsSource_pm(object o)
        {
            // Only these types count as data sources; other components in the container are left
            // out of the list.
            return o is DataSet || o is DataTable || o is DataView || o is IDataReader
                || o is IListDataSource || o is XmlDataSource || o is ExternalDataSource;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList list_pm = new ArrayList();
            // ConvertTo shows this leading null as "(none)", which lets the property be cleared.
            list_pm.Add(null);
            if (context != null && context.Container != null)
            {
                foreach (IComponent c in context.Container.Components)
                {
                    if (IsSource_pm(c))
                        list_pm.Add(c);
                }
            }
            return new StandardValuesCollection(list_pm);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string name_pm = (string)value;
                // Empty text, "(none)" or a missing container all give null; otherwise the result
                // is whatever the container's name indexer returns for that site name.
                if (context != null && context.Container != null && name_pm != None_pm && name_pm.Length > 0)
                    return context.Container.Components[name_pm];
                return null;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                    return None_pm;
                IComponent c_pm = value as IComponent;
                if (c_pm != null && c_pm.Site != null)
                    return c_pm.Site.Name;
                // An unsited component has no site name, so it falls back to its type name for
                // display.
                return value.GetType().Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
