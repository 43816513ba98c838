/*
 * A modal rich-text editor. A caller sets RtfText, calls ShowDialogEx and reads RtfText back after
 * OK. The setter keeps the given string and loads it into the RichTextBox as RTF or as plain text.
 * OnLoad loads that kept string again, and the getter returns the box's current Rtf. Each toolbar
 * button changes only the current selection, and SetImage can switch the buttons to icons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports.Design
{
    public interface IRTFEditorDialog
    {
        string RtfText { get; set; }
        DialogResult ShowDialogEx();
    }

    /// <summary>
    /// Rich-text editor of a RichText control: a RichTextBox with a toolbar for bold, italic,
    /// underline, strike-out, alignment, font, colour and bullets (images 0-9 of the designer's
    /// image list).
    /// </summary>
    public class frmRTFEditor : Form, IRTFEditorDialog
    {
        private RichTextBox _Box_pm;
        private ToolStrip _Tools_pm;
        /// <summary>
        /// The last value given to RtfText, which OnLoad loads into the box again.
        /// </summary>
        private string _Rtf_pm;

        public frmRTFEditor()
        {
            Text = "Edit RTF";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(560, 380);
            _Box_pm = new RichTextBox();
            _Box_pm.Dock = DockStyle.Fill;
            // Keeps the selection visible while the font or colour dialog has focus, so the user
            // still sees what the change applies to.
            _Box_pm.HideSelection = false;
            _Tools_pm = new ToolStrip();
            AddTool_pm("Bold", 0, delegate { ToggleStyle_pm(FontStyle.Bold); });
            AddTool_pm("Italic", 1, delegate { ToggleStyle_pm(FontStyle.Italic); });
            AddTool_pm("Underline", 2, delegate { ToggleStyle_pm(FontStyle.Underline); });
            AddTool_pm("Strikeout", 3, delegate { ToggleStyle_pm(FontStyle.Strikeout); });
            AddTool_pm("Align Left", 4, delegate { _Box_pm.SelectionAlignment = HorizontalAlignment.Left; });
            AddTool_pm("Center", 5, delegate { _Box_pm.SelectionAlignment = HorizontalAlignment.Center; });
            AddTool_pm("Align Right", 6, delegate { _Box_pm.SelectionAlignment = HorizontalAlignment.Right; });
            AddTool_pm("Font", 7, OnFont_pm);
            AddTool_pm("Color", 8, OnColor_pm);
            AddTool_pm("Bullets", 9, delegate { _Box_pm.SelectionBullet = !_Box_pm.SelectionBullet; });

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            // With RightToLeft flow the first control added sits rightmost, so Cancel is at the
            // right edge and OK to its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            CancelButton = cancel;

            // The Fill box is added first, so it is docked last and takes only the space the
            // toolbar and button panel leave.
            Controls.Add(_Box_pm);
            Controls.Add(_Tools_pm);
            Controls.Add(buttons);
        }

        private void AddTool_pm(string text_pm, int image_pm, EventHandler click_pm)
        {
            ToolStripButton b = new ToolStripButton(text_pm, null, click_pm);
            b.ImageIndex = image_pm;
            b.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            _Tools_pm.Items.Add(b);
        }

        /// <summary>
        /// With the images the toolbar shows icons only, the names become tool tips.
        /// </summary>
        public void SetImage(ref ImageList images)
        {
            _Tools_pm.ImageList = images;
            // A null list also clears the toolbar's images, and the buttons keep showing both
            // image and text.
            if (images == null)
                return;
            foreach (ToolStripItem item in _Tools_pm.Items)
            {
                item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                item.ToolTipText = item.Text;
            }
        }

        private void ToggleStyle_pm(FontStyle style_pm)
        {
            // SelectionFont is null when the selection spans several fonts; the box's own font is
            // used as the base then.
            Font f = _Box_pm.SelectionFont ?? _Box_pm.Font;
            // XOR flips only the given style bit and keeps the others: Bold|Italic ^ Bold gives
            // Italic, and Italic ^ Bold gives Bold|Italic.
            _Box_pm.SelectionFont = new Font(f, f.Style ^ style_pm);
        }

        private void OnFont_pm(object sender, EventArgs e)
        {
            using (FontDialog dlg = new FontDialog())
            {
                dlg.Font = _Box_pm.SelectionFont ?? _Box_pm.Font;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    _Box_pm.SelectionFont = dlg.Font;
            }
        }

        private void OnColor_pm(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = _Box_pm.SelectionColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    _Box_pm.SelectionColor = dlg.Color;
            }
        }

        public string RtfText
        {
            // Returns RTF even when plain text was set, since the box converts its content.
            get { return _Box_pm.Rtf; }
            set
            {
                _Rtf_pm = value;
                // Empty input clears the box. Text that starts with {\rtf after any leading
                // whitespace is loaded as RTF, and anything else as plain text, so "Total" shows
                // literally.
                if (string.IsNullOrEmpty(value))
                    _Box_pm.Clear();
                else if (value.TrimStart().StartsWith(@"{\rtf"))
                    _Box_pm.Rtf = value;
                else
                    _Box_pm.Text = value;
            }
        }

        /// <summary>
        /// Mono drops the formatting of Rtf set before the box is created: the text is set again
        /// when the form loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs the setter again with the kept value; if RtfText was never set, that value is
            // null and the box is cleared.
            RtfText = _Rtf_pm;
        }

        public DialogResult ShowDialogEx()
        {
            return ShowDialog();
        }
    }
}
