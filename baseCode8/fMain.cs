using System.Drawing;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// The application's main window. The setup wizard takes its icon.
    /// </summary>
    internal class fMain : Form
    {
        internal fMain()
        {
            Text = My.MyProject.Application.Info.AssemblyName;
            Icon = SystemIcons.Application;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(800, 600);
        }
    }
}
