using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace baseCode8
{
    internal static partial class gBase
    {
        /// <summary>The application's report layout, in the data folder.</summary>
        internal static string ReportLayoutFile
        {
            get { return Path.Combine(mData.DataFolder, "InventoryReport.xml"); }
        }

        /// <summary>
        /// Opens the end-user report designer (DataReports.Design.UserDesigner) on the report layout,
        /// bound to the active Inventory rows; the designer's Save writes the layout file. The
        /// designer is looked up in its assembly, as it joins the designer part's build later.
        /// </summary>
        internal static void ShowCustomReportSettings()
        {
            try
            {
                Type designerType = Assembly.Load("DataReports.Design").GetType("DataReports.Design.UserDesigner");
                if (designerType == null)
                {
                    MessageBox.Show("The report designer is not part of this build.", "Report Settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                var designer = (Control)Activator.CreateInstance(designerType);
                DataTable inventory = ReadTableData("Inventory", true, 0, mData.FILTER_ACTIVE, "Inventory_ID", false, false);
                using (var frm = new frmReportSettings(designer))
                {
                    // a layout file that does not exist yet gives a new report that Save writes there
                    designerType.GetMethod("LoadLayout", new[] { typeof(string) }).Invoke(designer, new object[] { ReportLayoutFile });
                    designerType.GetProperty("DataSource").SetValue(designer, inventory);
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
        }
    }
}
