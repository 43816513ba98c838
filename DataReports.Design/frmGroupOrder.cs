/*
 * Lets the user reorder the group header sections in a modal list. The setter loads the Section
 * objects, the Up and Down buttons move the selected one, and the getter returns them in their
 * displayed order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports.Design
{
    /// <summary>
    /// GroupList comes back with the same Section objects in their new order.
    /// </summary>
    public interface IGroupOrderDialog
    {
        Section[] GroupList { get; set; }
        DialogResult ShowDialogEx();
    }

    /// <summary>
    /// Lists the group headers by name; Up and Down change their order. GroupList returns the
    /// same Section objects in the new order.
    /// </summary>
    public class frmGroupOrder : Form, IGroupOrderDialog
    {
        /// <summary>
        /// Holds the Section objects themselves; DisplayMember shows each one's Name.
        /// </summary>
        private ListBox _List_pm;

        public frmGroupOrder()
        {
            Text = "Reorder Groups";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(300, 220);
            _List_pm = new ListBox();
            _List_pm.DisplayMember = "Name";
            _List_pm.SetBounds(10, 10, 190, 200);
            Controls.Add(_List_pm);
            // Up and Down move the selection one place. OK and Cancel close the dialog through
            // their DialogResult.
            AddButton_pm("Up", 10, delegate { Move_pm(-1); });
            AddButton_pm("Down", 40, delegate { Move_pm(1); });
            AcceptButton = AddButton_pm("OK", 150, null);
            CancelButton = AddButton_pm("Cancel", 180, null);
            ((Button)AcceptButton).DialogResult = DialogResult.OK;
            ((Button)CancelButton).DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Buttons stack in one column at x = 210; a null handler leaves the button without a Click
        /// handler.
        /// </summary>
        private Button AddButton_pm(string text_pm, int top_pm, EventHandler click_pm)
        {
            Button b = new Button();
            b.Text = text_pm;
            b.SetBounds(210, top_pm, 80, 25);
            if (click_pm != null)
                b.Click += click_pm;
            Controls.Add(b);
            return b;
        }

        /// <summary>
        /// Nothing happens with no selection or when the move would leave the list. With three
        /// items and the middle one selected, step 1 moves it to the end and keeps it selected, and
        /// step -1 on the first item does nothing.
        /// </summary>
        private void Move_pm(int step_pm)
        {
            int i = _List_pm.SelectedIndex;
            int j = i + step_pm;
            if (i < 0 || j < 0 || j >= _List_pm.Items.Count)
                return;
            object item = _List_pm.Items[i];
            _List_pm.Items.RemoveAt(i);
            _List_pm.Items.Insert(j, item);
            _List_pm.SelectedIndex = j;
        }

        public Section[] GroupList
        {
            get
            {
                // Copies the items in their shown order into a Section array; this works because
                // the setter only ever adds Sections.
                Section[] list = new Section[_List_pm.Items.Count];
                _List_pm.Items.CopyTo(list, 0);
                return list;
            }
            set
            {
                // Null leaves the list empty. Otherwise the first item is selected so Up and Down
                // work at once.
                _List_pm.Items.Clear();
                if (value != null)
                    _List_pm.Items.AddRange(value);
                if (_List_pm.Items.Count > 0)
                    _List_pm.SelectedIndex = 0;
            }
        }

        public DialogResult ShowDialogEx()
        {
            return ShowDialog();
        }
    }
}
