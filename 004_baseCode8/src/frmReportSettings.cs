using System.Drawing;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// Report settings: the window of the end-user report designer.
    /// </summary>
    internal class frmReportSettings : Form
    {
        internal readonly Control Designer;

        internal frmReportSettings(Control designer)
        {
            Name = "frmReportSettings";
            Text = "Report Settings - Inventory Report";
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            Icon = My.MyProject.Forms.fMain.Icon;
            Designer = designer;
            Designer.Dock = DockStyle.Fill;
            Controls.Add(Designer);
        }
    }
}
