/*
 * Edits a control's border in a modal dialog that has one row per side, each with a line-style
 * list and a colour button. The row index matches the Top, Left, Right, Bottom order used by both
 * the getter and the setter of Border. CopyBorder lets other code copy a Border field by field,
 * and the undo serialization uses it for the same purpose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports.Design
{
    /// <summary>
    /// Lets a caller fill the dialog with a Border, show it modally and read back the edited
    /// Border.
    /// </summary>
    public interface IFormatBorderDialog
    {
        Border Border { get; set; }
        DialogResult ShowDialogEx();
    }

    /// <summary>
    /// Line style and colour of each side of a control's border. Border returns a new Border made
    /// from what the dialog shows.
    /// </summary>
    public class frmFormatBorder : Form, IFormatBorderDialog
    {
        /// <summary>
        /// Index 0 to 3 is Top, Left, Right, Bottom in this array, in both control arrays and in
        /// the Border property.
        /// </summary>
        private static readonly string[] _Sides_pm = { "Top", "Left", "Right", "Bottom" };
        private ComboBox[] _Styles_pm = new ComboBox[4];
        /// <summary>
        /// Each button's BackColor is where the chosen colour for its side is kept.
        /// </summary>
        private Button[] _Colors_pm = new Button[4];

        public frmFormatBorder()
        {
            Text = "Format Border";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(330, 190);
            // Rows are 32 pixels apart: row i sits at y = 10 + 32i, so the Bottom row is at 106.
            // Each label sits 3 pixels lower to line up with its list.
            for (int i = 0; i < 4; i++)
            {
                Label l = new Label();
                l.Text = _Sides_pm[i];
                l.SetBounds(10, 13 + i * 32, 60, 20);
                ComboBox cb = new ComboBox();
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                // Items are the enum values themselves, so the getter can cast SelectedItem
                // straight back to BorderLineStyle.
                foreach (BorderLineStyle s in Enum.GetValues(typeof(BorderLineStyle)))
                    cb.Items.Add(s);
                cb.SetBounds(70, 10 + i * 32, 150, 22);
                Button color = new Button();
                color.SetBounds(230, 10 + i * 32, 90, 24);
                color.Text = "Color";
                color.Click += new EventHandler(OnColor_pm);
                _Styles_pm[i] = cb;
                _Colors_pm[i] = color;
                Controls.Add(l);
                Controls.Add(cb);
                Controls.Add(color);
            }
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(150, 152, 80, 26);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(240, 152, 80, 26);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // Gives every list a selection (None, black) before the dialog is shown; the getter
            // casts SelectedItem and would fail on an empty selection.
            Border = null;
        }

        private void OnColor_pm(object sender, EventArgs e)
        {
            // The colour dialog starts from the button's current colour, and Cancel leaves it
            // unchanged.
            Button b = (Button)sender;
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = b.BackColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    b.BackColor = dlg.Color;
            }
        }

        /// <summary>
        /// A null border shows every side without a line.
        /// </summary>
        public Border Border
        {
            // A new Border is built on every read, so two reads never return the same object.
            get
            {
                Border b = new Border();
                b.BorderTopStyle = (BorderLineStyle)_Styles_pm[0].SelectedItem;
                b.BorderLeftStyle = (BorderLineStyle)_Styles_pm[1].SelectedItem;
                b.BorderRightStyle = (BorderLineStyle)_Styles_pm[2].SelectedItem;
                b.BorderBottomStyle = (BorderLineStyle)_Styles_pm[3].SelectedItem;
                b.BorderTopColor = _Colors_pm[0].BackColor;
                b.BorderLeftColor = _Colors_pm[1].BackColor;
                b.BorderRightColor = _Colors_pm[2].BackColor;
                b.BorderBottomColor = _Colors_pm[3].BackColor;
                return b;
            }
            set
            {
                // Null means None and black for all four sides.
                BorderLineStyle[] styles = value == null ? new BorderLineStyle[] { BorderLineStyle.None,
                    BorderLineStyle.None, BorderLineStyle.None, BorderLineStyle.None } : new BorderLineStyle[] {
                    value.BorderTopStyle, value.BorderLeftStyle, value.BorderRightStyle, value.BorderBottomStyle };
                Color[] colors = value == null ? new Color[] { Color.Black, Color.Black, Color.Black, Color.Black }
                    : new Color[] { value.BorderTopColor, value.BorderLeftColor, value.BorderRightColor, value.BorderBottomColor };
                for (int i = 0; i < 4; i++)
                {
                    _Styles_pm[i].SelectedItem = styles[i];
                    _Colors_pm[i].BackColor = colors[i];
                }
            }
        }

        /// <summary>
        /// A separate Border with the same sides, so controls do not share one.
        /// </summary>
        internal static Border CopyBorder(Border b)
        {
            if (b == null)
                return null;
            Border n = new Border();
            n.BorderTopStyle = b.BorderTopStyle;
            n.BorderLeftStyle = b.BorderLeftStyle;
            n.BorderRightStyle = b.BorderRightStyle;
            n.BorderBottomStyle = b.BorderBottomStyle;
            n.BorderTopColor = b.BorderTopColor;
            n.BorderLeftColor = b.BorderLeftColor;
            n.BorderRightColor = b.BorderRightColor;
            n.BorderBottomColor = b.BorderBottomColor;
            return n;
        }

        public DialogResult ShowDialogEx()
        {
            return ShowDialog();
        }
    }
}
