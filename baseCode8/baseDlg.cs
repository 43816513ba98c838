/*
 * Gives each dialog derived from it the same start: centred on screen, no taskbar entry or
 * minimize box, keys previewed by the form, and scaling by font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// Common base of the application's dialogs.
    /// </summary>
    internal class baseDlg : Form
    {
        internal baseDlg()
        {
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MinimizeBox = false;
            KeyPreview = true;
            Font = new Font("Microsoft Sans Serif", 8.25f);
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
