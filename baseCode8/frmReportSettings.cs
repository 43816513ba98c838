using System.Drawing;
using System.Windows.Forms;
using DataReports.Design;

namespace baseCode8
{
    /// <summary>
    /// Report settings: the end-user report designer on the application's report layout, bound to
    /// the Inventory table. The designer's Save writes the layout file.
    /// </summary>
    internal class frmReportSettings : Form
    {
        internal readonly UserDesigner Designer = new UserDesigner { Dock = DockStyle.Fill };

        internal frmReportSettings(string layoutFile, object dataSource)
        {
            Name = "frmReportSettings";
            Text = "Report Settings - Inventory Report";
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            Icon = My.MyProject.Forms.fMain.Icon;
            Controls.Add(Designer);
            // a file that does not exist yet gives a new report that Save writes there
            Designer.LoadLayout(layoutFile);
            Designer.DataSource = dataSource;
        }
    }
}
