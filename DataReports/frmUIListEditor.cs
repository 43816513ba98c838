/*
 * Defines a modal string-list editor contract and a form implementing it: the caller sets Caption
 * and ListData, calls ShowDialogEx, and reads ListData back after an OK result.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// A modal editor for a list of strings (used by UITypeEditorList).
    /// </summary>
    public interface IListEditorDialog
    {
        string Caption { set; }
        string[] ListData { get; set; }
        DialogResult ShowDialogEx();
    }

    /// <summary>
    /// The default list editor: one item per line of a text box; blank lines are dropped and items
    /// are trimmed.
    /// </summary>
    public class frmUIListEditor : Form, IListEditorDialog
    {
        private readonly TextBox _text_pm;

        public frmUIListEditor()
        {
            _text_pm = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsReturn = true, Dock = DockStyle.Fill };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            // The panel flows right to left, so Cancel, added first, sits at the far right with OK
            // to its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            ClientSize = new Size(400, 300);
            Controls.Add(_text_pm);
            Controls.Add(buttons);
            // AcceptsReturn on the text box means Enter adds a line while the box has focus,
            // rather than pressing OK.
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
        }

        public string Caption
        {
            set { Text = value; }
        }

        public string[] ListData
        {
            get
            {
                // Both line endings are split on, then items are trimmed and empty ones dropped,
                // so " a \r\n\r\nb" yields ["a", "b"].
                return _text_pm.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                    .Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            }
            // Null shows an empty box, which reads back as an empty array.
            set { _text_pm.Text = (value == null) ? string.Empty : string.Join(Environment.NewLine, value); }
        }

        public DialogResult ShowDialogEx()
        {
            return ShowDialog();
        }
    }
}
