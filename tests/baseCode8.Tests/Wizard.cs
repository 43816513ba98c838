using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using baseCode8;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace baseCode8.Tests
{
    /// <summary>
    /// Runs the setup wizard as the program does (ShowSetupWizard on a fresh database) and drives it
    /// from inside its modal loop. Message boxes and input boxes are answered from a queue:
    /// "Yes", "No", "OK" click that button; "=text" types the text into an input box and clicks OK.
    /// Every box shown is recorded by its caption.
    /// </summary>
    internal sealed class Wizard
    {
        internal readonly List<string> Shown = new List<string>();
        internal readonly Queue<string> Answers = new Queue<string>();
        internal dlgSetup Dlg;
        /// <summary>Handles the report settings window when it is shown.</summary>
        internal Action<frmReportSettings> OnReportWindow;
        internal bool Result;

        internal static string NewDatabase()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bc8-" + Guid.NewGuid().ToString("N"));
            gBase.CurrentUser = Environment.UserName;
            mData.OpenDatabase(dir);
            return dir;
        }

        internal static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        internal static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        internal ListBox List(string name)
        {
            return (ListBox)Dlg.pnlLists.Controls[name];
        }

        /// <summary>Opens the wizard, runs <paramref name="body"/> while it is shown, then cancels it if still open.</summary>
        internal Wizard Run(Action<Wizard> body, params string[] answers)
        {
            foreach (string a in answers)
                Answers.Enqueue(a);
            Exception failure = null;
            Dlg = new dlgSetup();
            var answerer = new Timer { Interval = 60 };
            answerer.Tick += (s, e) => Answer();
            var start = new Timer { Interval = 60 };
            start.Tick += (s, e) =>
            {
                if (!Dlg.Visible)
                    return;
                start.Stop();
                try { body(this); }
                catch (Exception ex) { failure = ex; }
                if (Dlg.DialogResult == DialogResult.None)
                {
                    Dlg.GetType().GetField("_isClosing", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Dlg, true);
                    Dlg.DialogResult = DialogResult.Cancel;
                }
            };
            answerer.Start();
            start.Start();
            Result = Dlg.ShowSetupWizard();
            start.Dispose();
            answerer.Dispose();
            Dlg.Dispose();
            if (failure != null)
                throw new Exception("wizard body failed", failure);
            return this;
        }

        private void Answer()
        {
            Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !(f is dlgSetup) && f.Visible);
            if (box == null)
                return;
            Shown.Add(box.Text);
            if (box is frmReportSettings && OnReportWindow != null)
            {
                OnReportWindow((frmReportSettings)box);
                box.Close();
                return;
            }
            // an unexpected box gets its first button, so a test fails instead of hanging
            string answer = Answers.Count > 0 ? Answers.Dequeue() : null;
            var controls = All(box).ToList();
            if (answer != null && answer.StartsWith("="))
            {
                controls.OfType<TextBox>().First().Text = answer.Substring(1);
                answer = "OK";
            }
            Button button = controls.OfType<Button>().FirstOrDefault(b => answer == null || b.Text.Replace("&", "") == answer);
            if (button != null)
                button.PerformClick();
            else
                box.Close();
        }

        private static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grand in All(child))
                    yield return grand;
            }
        }
    }
}
