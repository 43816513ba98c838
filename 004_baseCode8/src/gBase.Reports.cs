using System.Windows.Forms;

namespace baseCode8
{
    internal static partial class gBase
    {
        /// <summary>
        /// Opens the report designer on the application's report layout.
        /// Interim: DataReports.Design.UserDesigner is not in the build yet.
        /// </summary>
        internal static void ShowCustomReportSettings()
        {
            MessageBox.Show("The report designer is not available in this build.", "Report Settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
