using System;
using System.Windows.Forms;

namespace baseCode8
{
    internal static class Program
    {
        [STAThread]
        internal static void Main()
        {
            Application.EnableVisualStyles();
            try
            {
                // the database in the data folder; created with its schema and seed rows on first start
                mData.OpenDatabase(mData.DataFolder);
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true, mData.DatabaseFile);
                return;
            }
            My.MyProject.Forms.fMain = new fMain();
            // the program ends when the setup wizard closes
            using (var wizard = new dlgSetup())
                wizard.ShowSetupWizard();
        }
    }
}
