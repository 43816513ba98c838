using System;
using System.ComponentModel;

namespace DataReports
{
    /// <summary>
    /// Marks a property for the layout file (XmlSerialize) with how it is written.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class XmlSerializeAttribute_zmAttribute : Attribute
    {
        public XmlSerializeAttribute_zmAttribute(XmlSerializationVisibility_zm visibility)
        {
            this.Visibility = visibility;
        }

        public XmlSerializationVisibility_zm Visibility { get; private set; }
    }

    /// <summary>
    /// A property grid description given by its key; no translation table is loaded, so the key is
    /// the text.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class _Description_zmAttribute : DescriptionAttribute
    {
        public _Description_zmAttribute(string key) : base(key)
        {
        }
    }

    /// <summary>
    /// A property grid description with a translation key; no translation is loaded, so the
    /// default text is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        public LocalizedDescriptionAttribute(string key, string defaultText) : base(defaultText)
        {
        }
    }
}
