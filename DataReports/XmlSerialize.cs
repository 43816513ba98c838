using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;

namespace DataReports
{
    /// <summary>
    /// Saves and loads a report layout as plain XML: the report's own properties, its page
    /// settings and watermark, its sections (element = section class, in band order) with their
    /// controls (element = control class), and its cross-section controls (start and end section
    /// by position). A class's properties marked XmlSerializeAttribute_zm Visible_zm are written as
    /// text, or as child elements when they hold an object (Content_zm: always as an object); a
    /// class without any mark (Margins) writes all its public read/write properties. A property is
    /// left out when its ShouldSerializeX() says so, else when it equals its DefaultValue. The
    /// report's own properties are always written, so loading sets them even on a used report.
    /// Enum values are written by their converter (canonical names for aliased enums), images as
    /// PNG in base64. With a password the XML is encrypted (AES-256-CBC, key and MAC key from
    /// Rfc2898DeriveBytes with a random salt, HMAC-SHA256 over salt, IV and cipher text).
    /// Loading adds the sections and cross-section controls to those the report already has; the
    /// report's own properties, page settings and watermark are replaced.
    /// </summary>
    public static class XmlSerialize
    {
        private static readonly string[] _reportProperties_pm = { "ScriptLanguage", "ScriptRefAssemblies", "ScriptRefNameSpaces",
            "Script", "ShowGrid", "ShowMargin", "ReportUnits", "RightToLeftLayout", "UseRollPaper", "BookmarkTitle", "PageSetting", "WaterMark" };
        private const int _iterations_pm = 10000;

        public static void Serialize(string file, obtaDexReport report, string password)
        {
            using (Stream s = File.Create(file))
                Write_pm(s, report, password);
        }

        /// <summary>
        /// Writes at the stream's position; a null stream becomes a MemoryStream left at 0.
        /// </summary>
        public static void Serialize(ref Stream stream, obtaDexReport report, string password)
        {
            if (stream != null)
            {
                Write_pm(stream, report, password);
                return;
            }
            stream = new MemoryStream();
            Write_pm(stream, report, password);
            stream.Position = 0;
        }

        public static void DeSerialize(string file, obtaDexReport report, string password)
        {
            DeSerialize(file, report, null, password);
        }

        public static void DeSerialize(string file, obtaDexReport report, IDesignerHost host, string password)
        {
            using (Stream s = File.OpenRead(file))
                DeSerialize(s, report, host, password);
        }

        public static void DeSerialize(Stream stream, obtaDexReport report, string password)
        {
            DeSerialize(stream, report, null, password);
        }

        /// <summary>
        /// Reads from the stream's position to its end. With a host, sections and controls are
        /// made by host.CreateComponent, so they are sited under their saved names (a name the
        /// container already holds gets a number added).
        /// </summary>
        public static void DeSerialize(Stream stream, obtaDexReport report, IDesignerHost host, string password)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] data = Helper.IsNullString(password) ? ms.ToArray() : Decrypt_pm(ms.ToArray(), password);
            XElement root = XDocument.Load(new MemoryStream(data)).Root;
            if (root.Name != "Report")
                throw new XmlException("Not a report layout: " + root.Name);
            // The watermark is get-only: it starts again from its defaults, which the file leaves out.
            WaterMark fresh = new WaterMark();
            foreach (KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm> p in Persisted_pm(fresh))
                p.Key.SetValue(report.WaterMark, p.Key.GetValue(fresh, null), null);
            Read_pm(root, report);
            List<Section> sections = new List<Section>();
            XElement x = root.Element("Sections");
            if (x != null)
                foreach (XElement xs in x.Elements())
                {
                    Section s = (Section)Create_pm(xs, typeof(Section), host);
                    XElement xc = xs.Element("Controls");
                    if (xc != null)
                        foreach (XElement e in xc.Elements())
                        {
                            obtaDexControl c = (obtaDexControl)Create_pm(e, typeof(obtaDexControl), host);
                            c.Parent = s;
                            s.Controls.Add(c);
                        }
                    sections.Add(s);
                    report.Sections.Add(s);
                }
            x = root.Element("CrossSectionControls");
            if (x != null)
                foreach (XElement e in x.Elements())
                {
                    CrossSectionControl c = (CrossSectionControl)Create_pm(e, typeof(CrossSectionControl), host);
                    c.StartSection = SectionAt_pm(sections, e.Element("StartSection"));
                    c.EndSection = SectionAt_pm(sections, e.Element("EndSection"));
                    report.CrossSectionControls.Add(c);
                }
        }

        private static void Write_pm(Stream stream, obtaDexReport report, string password)
        {
            XElement root = Object_pm("Report", report);
            root.Add(new XAttribute("Version", report.Version));
            XElement sections = new XElement("Sections");
            foreach (Section s in report.Sections)
            {
                XElement xc = new XElement("Controls");
                foreach (obtaDexControl c in s.Controls)
                    xc.Add(Control_pm(c));
                XElement xs = Object_pm(s.GetType().Name, s);
                xs.Add(xc);
                sections.Add(xs);
            }
            root.Add(sections);
            XElement cross = new XElement("CrossSectionControls");
            foreach (CrossSectionControl c in report.CrossSectionControls)
            {
                XElement xc = Control_pm(c);
                if (c.StartSection != null)
                    xc.Add(new XElement("StartSection", report.Sections.IndexOf(c.StartSection)));
                if (c.EndSection != null)
                    xc.Add(new XElement("EndSection", report.Sections.IndexOf(c.EndSection)));
                cross.Add(xc);
            }
            root.Add(cross);

            MemoryStream ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Indent = true }))
                new XDocument(root).Save(w);
            byte[] data = Helper.IsNullString(password) ? ms.ToArray() : Encrypt_pm(ms.ToArray(), password);
            stream.Write(data, 0, data.Length);
        }

        private static XElement Control_pm(obtaDexControl c)
        {
            XElement x = Object_pm(c.GetType().Name, c);
            if (!Helper.IsNullString(c.Name))
                x.AddFirst(new XElement("Name", c.Name));
            return x;
        }

        private static Section SectionAt_pm(List<Section> sections, XElement x)
        {
            int i = x == null ? -1 : (int)x;
            return i >= 0 && i < sections.Count ? sections[i] : null;
        }

        /// <summary>
        /// The element of an object: one child per written property.
        /// </summary>
        private static XElement Object_pm(string name, object o)
        {
            XElement x = new XElement(name);
            foreach (KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm> p in Persisted_pm(o))
            {
                if (!(o is obtaDexReport) && !ShouldSerialize_pm(o, p.Key))
                    continue;
                object value = p.Key.GetValue(o, null);
                if (value == null)
                    continue;
                Type t = p.Key.PropertyType;
                if (p.Value == XmlSerializationVisibility_zm.Content_zm || !IsText_pm(t))
                {
                    XElement inner = Object_pm(p.Key.Name, value);
                    if (inner.HasElements)
                        x.Add(inner);
                }
                else if (t == typeof(string[]))
                {
                    XElement a = new XElement(p.Key.Name);
                    foreach (string s in (string[])value)
                        a.Add(new XElement("Item", s));
                    x.Add(a);
                }
                else
                    x.Add(new XElement(p.Key.Name, ToText_pm(t, value)));
            }
            return x;
        }

        /// <summary>
        /// Sets the properties written in x (Name is given when the object is made; elements that
        /// are no written property, such as Controls, are left to the caller).
        /// </summary>
        private static void Read_pm(XElement x, object o)
        {
            Dictionary<string, PropertyInfo> props = new Dictionary<string, PropertyInfo>();
            foreach (KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm> p in Persisted_pm(o))
                props[p.Key.Name] = p.Key;
            foreach (XElement e in x.Elements())
            {
                PropertyInfo p;
                if (e.Name == "Name" || !props.TryGetValue(e.Name.LocalName, out p))
                    continue;
                Type t = p.PropertyType;
                if (e.HasElements || (!IsText_pm(t) && e.IsEmpty))
                {
                    if (t == typeof(string[]))
                    {
                        List<string> items = new List<string>();
                        foreach (XElement i in e.Elements())
                            items.Add(i.Value);
                        p.SetValue(o, items.ToArray(), null);
                        continue;
                    }
                    // A settable object starts from a new instance, a get-only one is filled.
                    object inner = p.CanWrite ? Activator.CreateInstance(t) : p.GetValue(o, null);
                    Read_pm(e, inner);
                    if (p.CanWrite)
                        p.SetValue(o, inner, null);
                }
                else if (t == typeof(string[]))
                    p.SetValue(o, new string[0], null);
                else
                    p.SetValue(o, FromText_pm(t, e.Value), null);
            }
        }

        private static object Create_pm(XElement x, Type kind, IDesignerHost host)
        {
            Type t = typeof(XmlSerialize).Assembly.GetType("DataReports." + x.Name.LocalName);
            if (t == null || !kind.IsAssignableFrom(t) || t.IsAbstract)
                throw new XmlException("Not a " + kind.Name + " in a report layout: " + x.Name);
            string name = (string)x.Element("Name");
            object o;
            if (host == null)
            {
                o = Activator.CreateInstance(t);
                if (name != null && o is Section)
                    ((Section)o).Name = name;
                else if (name != null)
                    ((obtaDexControl)o).Name = name;
            }
            else if (Helper.IsNullString(name))
                o = host.CreateComponent(t);
            else
            {
                string unique = name;
                for (int n = 1; host.Container.Components[unique] != null; n++)
                    unique = name + n;
                o = host.CreateComponent(t, unique);
            }
            Read_pm(x, o);
            return o;
        }

        /// <summary>
        /// The written properties of o, base class first: the report's list, or those marked
        /// Visible_zm/Content_zm (a declaration hidden from designer serialization is left out),
        /// or every public read/write property of a class without marks.
        /// </summary>
        private static List<KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm>> Persisted_pm(object o)
        {
            List<KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm>> list = new List<KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm>>();
            Type t = o.GetType();
            if (o is obtaDexReport)
            {
                foreach (string n in _reportProperties_pm)
                    list.Add(new KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm>(typeof(obtaDexReport).GetProperty(n), XmlSerializationVisibility_zm.Visible_zm));
                return list;
            }
            List<Type> chain = new List<Type>();
            for (Type b = t; b != null; b = b.BaseType)
                chain.Insert(0, b);
            List<string> seen = new List<string>();
            bool marked = false;
            foreach (Type b in chain)
                foreach (PropertyInfo d in b.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (seen.Contains(d.Name) || d.GetIndexParameters().Length > 0)
                        continue;
                    seen.Add(d.Name);
                    PropertyInfo p = null;
                    for (Type b2 = t; p == null; b2 = b2.BaseType)
                        p = b2.GetProperty(d.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    XmlSerializeAttribute_zmAttribute mark = (XmlSerializeAttribute_zmAttribute)Attribute.GetCustomAttribute(p, typeof(XmlSerializeAttribute_zmAttribute), true);
                    DesignerSerializationVisibilityAttribute dsv = (DesignerSerializationVisibilityAttribute)Attribute.GetCustomAttribute(p, typeof(DesignerSerializationVisibilityAttribute), false);
                    marked |= mark != null;
                    if (mark != null && mark.Visibility != XmlSerializationVisibility_zm.Hidden_zm
                        && (dsv == null || dsv.Visibility != DesignerSerializationVisibility.Hidden) && p.CanRead)
                        list.Add(new KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm>(p, mark.Visibility));
                }
            if (!marked)
                foreach (string n in seen)
                {
                    PropertyInfo p = t.GetProperty(n);
                    if (p.CanRead && p.CanWrite)
                        list.Add(new KeyValuePair<PropertyInfo, XmlSerializationVisibility_zm>(p, XmlSerializationVisibility_zm.Visible_zm));
                }
            return list;
        }

        private static bool ShouldSerialize_pm(object o, PropertyInfo p)
        {
            MethodInfo m = o.GetType().GetMethod("ShouldSerialize" + p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (m != null)
                return (bool)m.Invoke(o, null);
            DefaultValueAttribute d = (DefaultValueAttribute)Attribute.GetCustomAttribute(p, typeof(DefaultValueAttribute), true);
            return d == null || !object.Equals(d.Value, p.GetValue(o, null));
        }

        private static bool IsText_pm(Type t)
        {
            if (t == typeof(string) || t == typeof(object) || t == typeof(string[]) || typeof(Image).IsAssignableFrom(t))
                return true;
            TypeConverter c = TypeDescriptor.GetConverter(t);
            return c.CanConvertFrom(typeof(string)) && c.CanConvertTo(typeof(string));
        }

        private static string ToText_pm(Type t, object value)
        {
            if (typeof(Image).IsAssignableFrom(t))
                return Convert.ToBase64String(Helper.SaveImageToArray_zm((Image)value));
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (t == typeof(object))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            string text = TypeDescriptor.GetConverter(t).ConvertToInvariantString(value);
            // A font is named as asked for, not by the family the system put in its place.
            Font f = value as Font;
            if (f != null && f.OriginalFontName != null && text.StartsWith(f.Name))
                text = f.OriginalFontName + text.Substring(f.Name.Length);
            return text;
        }

        private static object FromText_pm(Type t, string text)
        {
            if (typeof(Image).IsAssignableFrom(t))
                return Image.FromStream(new MemoryStream(Convert.FromBase64String(text)));
            if (t == typeof(string) || t == typeof(object))
                return text;
            return TypeDescriptor.GetConverter(t).ConvertFromInvariantString(text);
        }

        private static byte[] Encrypt_pm(byte[] data, string password)
        {
            byte[] salt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            byte[] key, macKey;
            Keys_pm(password, salt, out key, out macKey);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                MemoryStream ms = new MemoryStream();
                ms.Write(salt, 0, salt.Length);
                ms.Write(aes.IV, 0, aes.IV.Length);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                ms.Write(cipher, 0, cipher.Length);
                using (HMACSHA256 mac = new HMACSHA256(macKey))
                {
                    byte[] sum = mac.ComputeHash(ms.ToArray());
                    ms.Write(sum, 0, sum.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// File = salt (16) + IV (16) + cipher text + MAC (32); a wrong password fails the MAC.
        /// </summary>
        private static byte[] Decrypt_pm(byte[] file, string password)
        {
            if (file.Length < 16 + 16 + 16 + 32)
                throw new CryptographicException("The layout is not encrypted or is damaged.");
            byte[] salt = new byte[16], iv = new byte[16];
            Array.Copy(file, 0, salt, 0, 16);
            Array.Copy(file, 16, iv, 0, 16);
            byte[] key, macKey;
            Keys_pm(password, salt, out key, out macKey);
            int body = file.Length - 32;
            byte[] sum;
            using (HMACSHA256 mac = new HMACSHA256(macKey))
                sum = mac.ComputeHash(file, 0, body);
            int diff = 0;
            for (int i = 0; i < 32; i++)
                diff |= sum[i] ^ file[body + i];
            if (diff != 0)
                throw new CryptographicException("The password does not open this layout.");
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.IV = iv;
                return aes.CreateDecryptor().TransformFinalBlock(file, 32, body - 32);
            }
        }

        private static void Keys_pm(string password, byte[] salt, out byte[] key, out byte[] macKey)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password, salt, _iterations_pm))
            {
                key = kdf.GetBytes(32);
                macKey = kdf.GetBytes(32);
            }
        }
    }
}
