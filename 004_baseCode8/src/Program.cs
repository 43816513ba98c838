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
        }
    }
}
