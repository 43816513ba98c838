/*
 * Edits paper kind, size, orientation and margins in a modal dialog. The setter fills the controls
 * from a PageSettings and the getter builds a new one from them. Choosing a standard paper fills
 * in its size and locks the width and height boxes, while Custom unlocks them. The code treats
 * paper width and height as hundredths of an inch and shows them in inches, but passes margins
 * through unconverted.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DataReports.Design
{
    /// <summary>
    /// Lets a caller fill the dialog with page settings, show it modally and read back new
    /// settings.
    /// </summary>
    public interface IPageSetupDialog
    {
        PageSettings PageSetting { get; set; }
        DialogResult ShowDialogEx();
    }

    /// <summary>
    /// Paper, orientation and margins of the report, in inches. PageSetting returns a new
    /// PageSettings made from what the dialog shows; the one it was given is not changed.
    /// </summary>
    public class frmPageSetup : Form, IPageSetupDialog
    {
        private ComboBox _Paper_pm;
        private NumericUpDown _Width_pm, _Height_pm, _Left_pm, _Top_pm, _Right_pm, _Bottom_pm;
        private RadioButton _Portrait_pm, _Landscape_pm;
        /// <summary>
        /// True only while the setter selects the paper, so OnPaperChanged_pm skips its work; the
        /// setter sets Enabled and both sizes itself right afterward.
        /// </summary>
        private bool _IsFilling_pm;

        public frmPageSetup()
        {
            Text = "Page Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(330, 215);

            _Paper_pm = new ComboBox();
            _Paper_pm.DropDownStyle = ComboBoxStyle.DropDownList;
            // The Contains check adds each distinct PaperKind value once, even if the enum lists a
            // value under more than one name.
            foreach (PaperKind kind in Enum.GetValues(typeof(PaperKind)))
                if (!_Paper_pm.Items.Contains(kind))
                    _Paper_pm.Items.Add(kind);
            _Paper_pm.SelectedIndexChanged += new EventHandler(OnPaperChanged_pm);
            AddRow_pm("Paper", 10, _Paper_pm, 200);
            _Width_pm = AddNumber_pm("Width (in)", 40, 10);
            _Height_pm = AddNumber_pm("Height (in)", 40, 170);
            _Portrait_pm = new RadioButton();
            _Portrait_pm.Text = "Portrait";
            _Portrait_pm.SetBounds(100, 70, 90, 22);
            _Landscape_pm = new RadioButton();
            _Landscape_pm.Text = "Landscape";
            _Landscape_pm.SetBounds(200, 70, 110, 22);
            Controls.Add(_Portrait_pm);
            Controls.Add(_Landscape_pm);
            // A caption only; the two radio buttons are placed by hand on the same row.
            AddRow_pm("Orientation", 70, null, 0);
            _Left_pm = AddNumber_pm("Left", 110, 10);
            _Right_pm = AddNumber_pm("Right", 110, 170);
            _Top_pm = AddNumber_pm("Top", 140, 10);
            _Bottom_pm = AddNumber_pm("Bottom", 140, 170);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(150, 180, 80, 26);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(240, 180, 80, 26);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void AddRow_pm(string caption_pm, int top_pm, Control c_pm, int width_pm)
        {
            Label l = new Label();
            l.Text = caption_pm;
            l.SetBounds(10, top_pm + 3, 85, 20);
            Controls.Add(l);
            if (c_pm != null)
            {
                c_pm.SetBounds(100, top_pm, width_pm, 22);
                Controls.Add(c_pm);
            }
        }

        /// <summary>
        /// Each box runs from the default minimum of 0 up to 100, with two decimals in steps of
        /// 0.1, and sits 80 pixels to the right of its label.
        /// </summary>
        private NumericUpDown AddNumber_pm(string caption_pm, int top_pm, int left_pm)
        {
            Label l = new Label();
            l.Text = caption_pm;
            l.SetBounds(left_pm, top_pm + 3, 80, 20);
            NumericUpDown n = new NumericUpDown();
            n.DecimalPlaces = 2;
            n.Increment = 0.1M;
            n.Maximum = 100;
            n.SetBounds(left_pm + 80, top_pm, 65, 22);
            Controls.Add(l);
            Controls.Add(n);
            return n;
        }

        /// <summary>
        /// A standard paper gives its size; only a custom size can be typed.
        /// </summary>
        private void OnPaperChanged_pm(object sender, EventArgs e)
        {
            // Custom keeps the current numbers and unlocks them. A standard kind shows the size a
            // new PageSettings reports for it, divided by 100, so a width of 850 shows as 8.50.
            if (_IsFilling_pm || _Paper_pm.SelectedItem == null)
                return;
            PaperKind kind = (PaperKind)_Paper_pm.SelectedItem;
            bool custom = kind == PaperKind.Custom;
            _Width_pm.Enabled = _Height_pm.Enabled = custom;
            if (!custom)
            {
                PageSettings ps = new PageSettings();
                ps.PaperKind = kind;
                SetNumber_pm(_Width_pm, ps.PaperWidth / 100f);
                SetNumber_pm(_Height_pm, ps.PaperHeight / 100f);
            }
        }

        private static void SetNumber_pm(NumericUpDown n, float value)
        {
            // Rounds to two decimals and clamps to the box's range, because setting Value outside
            // it throws. For example, 8.504 becomes 8.50 and 120 becomes 100.
            n.Value = Math.Min(n.Maximum, Math.Max(n.Minimum, (decimal)Math.Round(value, 2)));
        }

        public PageSettings PageSetting
        {
            get
            {
                PageSettings ps = new PageSettings();
                // No selection counts as Custom. For a standard kind only PaperKind is set and the
                // size boxes are not read. For Custom, inches are multiplied by 100, so 8.5
                // becomes 850.
                PaperKind kind = _Paper_pm.SelectedItem == null ? PaperKind.Custom : (PaperKind)_Paper_pm.SelectedItem;
                ps.PaperKind = kind;
                if (kind == PaperKind.Custom)
                {
                    ps.PaperWidth = (float)_Width_pm.Value * 100f;
                    ps.PaperHeight = (float)_Height_pm.Value * 100f;
                }
                ps.Orientation = _Landscape_pm.Checked ? PageOrientation.Landscape : PageOrientation.Portrait;
                ps.Margins = new Margins((float)_Left_pm.Value, (float)_Top_pm.Value,
                    (float)_Right_pm.Value, (float)_Bottom_pm.Value);
                return ps;
            }
            set
            {
                // Null falls back to a new PageSettings. The given object is only read, never kept
                // or changed.
                PageSettings ps = value ?? new PageSettings();
                _IsFilling_pm = true;
                _Paper_pm.SelectedItem = ps.PaperKind;
                _IsFilling_pm = false;
                // Done here because the paper-change handler was suppressed just above.
                _Width_pm.Enabled = _Height_pm.Enabled = ps.PaperKind == PaperKind.Custom;
                SetNumber_pm(_Width_pm, ps.PaperWidth / 100f);
                SetNumber_pm(_Height_pm, ps.PaperHeight / 100f);
                _Landscape_pm.Checked = ps.Orientation == PageOrientation.Landscape;
                // Both buttons are set because unchecking Landscape does not by itself check
                // Portrait.
                _Portrait_pm.Checked = !_Landscape_pm.Checked;
                SetNumber_pm(_Left_pm, ps.Margins.Left);
                SetNumber_pm(_Top_pm, ps.Margins.Top);
                SetNumber_pm(_Right_pm, ps.Margins.Right);
                SetNumber_pm(_Bottom_pm, ps.Margins.Bottom);
            }
        }

        public DialogResult ShowDialogEx()
        {
            return ShowDialog();
        }
    }
}
