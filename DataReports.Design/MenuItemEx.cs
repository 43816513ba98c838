/*
 * Menu item whose Tag is set to the same text given as its caption.
 */
using System.Windows.Forms;

namespace DataReports.Design
{
    internal class MenuItemEx : MenuItem
    {
        public MenuItemEx(string text, System.EventHandler onClick)
            :base(text,onClick)
        {
            this.Tag = text;
        }
    }
}
