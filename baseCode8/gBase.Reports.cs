using System;
using System.Data;
using System.IO;

namespace baseCode8
{
    internal static partial class gBase
    {
        /// <summary>The application's report layout, in the data folder.</summary>
        internal static string ReportLayoutFile
        {
            get { return Path.Combine(mData.DataFolder, "InventoryReport.xml"); }
        }

        /// <summary>Opens the report designer on the report layout, bound to the active Inventory rows.</summary>
        internal static void ShowCustomReportSettings()
        {
            try
            {
                DataTable inventory = ReadTableData("Inventory", true, 0, mData.FILTER_ACTIVE, "Inventory_ID", false, false);
                using (var frm = new frmReportSettings(ReportLayoutFile, inventory))
                    frm.ShowDialog();
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
            }
        }
    }
}
