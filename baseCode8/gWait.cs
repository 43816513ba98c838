/*
 * Keeps one shared wait window in static fields. The first non-empty message creates and shows it,
 * later messages only replace the label text, and an empty message closes, disposes and forgets it
 * so the next message builds a fresh one.
 */
using System.Drawing;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// A modeless "please wait" window with a running progress bar.
    /// </summary>
    internal static class gWait
    {
        private static Form _waitForm;
        private static Label _waitLabel;

        /// <summary>Shows the window with the message; an empty message hides it.</summary>
        internal static void ShowProgressBar(string waitMessage)
        {
            // The message must not be null: its Length is read before anything else.
            if (waitMessage.Length == 0)
            {
                if (_waitForm != null)
                {
                    _waitForm.Close();
                    _waitForm.Dispose();
                    // Clearing the field is what makes the next non-empty call build a new window
                    // instead of touching the disposed one.
                    _waitForm = null;
                }
                return;
            }
            if (_waitForm == null)
            {
                _waitForm = new Form { FormBorderStyle = FormBorderStyle.FixedToolWindow, ControlBox = false, ShowInTaskbar = false, TopMost = true, StartPosition = FormStartPosition.CenterScreen, Size = new Size(360, 100), Text = "Please wait" };
                _waitLabel = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleCenter };
                var bar = new ProgressBar { Dock = DockStyle.Bottom, Height = 20, Style = ProgressBarStyle.Marquee };
                _waitForm.Controls.Add(bar);
                _waitForm.Controls.Add(_waitLabel);
                // Show returns at once, unlike ShowDialog, so the caller goes on with its work
                // while the window stays up.
                _waitForm.Show();
            }
            _waitLabel.Text = waitMessage;
            // Lets the window repaint the new text and animate the marquee while the caller's long
            // work holds the UI thread.
            Application.DoEvents();
        }
    }
}
