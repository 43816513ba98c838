using System;
using System.ComponentModel.Design;
using System.IO;

namespace DataReports
{
    // Placeholder so obtaDexReport builds until helper "layout" lands its XmlSerialize (same file
    // name: on merging branch layout, take layout's file whole). Layout files are not read or
    // written until then.
    internal static class XmlSerialize
    {
        private static Exception Pending_pm()
        {
            return new NotSupportedException("Report layout files: XmlSerialize is not in this build yet.");
        }

        internal static void DeSerialize(Stream stream, obtaDexReport report, string password) { throw Pending_pm(); }
        internal static void DeSerialize(string file, obtaDexReport report, string password) { throw Pending_pm(); }
        internal static void DeSerialize(string file, obtaDexReport report, IDesignerHost host, string password) { throw Pending_pm(); }
        internal static void DeSerialize(Stream stream, obtaDexReport report, IDesignerHost host, string password) { throw Pending_pm(); }
        internal static void Serialize(ref Stream stream, obtaDexReport report, string password) { throw Pending_pm(); }
        internal static void Serialize(string file, obtaDexReport report, string password) { throw Pending_pm(); }
    }
}
