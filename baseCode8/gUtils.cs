using System;
using System.Diagnostics;

namespace baseCode8
{
    /// <summary>
    /// Opens web pages and e-mail messages with the system's default programs.
    /// </summary>
    internal static class gUtils
    {
        internal static void OpenWebSite(string webAddress)
        {
            StartShell(webAddress, true);
        }

        internal static void RequestSendEmail(string sendTo, string subject, string body, bool showErrors)
        {
            StartShell("mailto:" + sendTo + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body), showErrors);
        }

        private static void StartShell(string target, bool showErrors)
        {
            try
            {
                // Mono's shell start fails on a URL or mailto: there the desktop's opener (xdg-open) gets the target
                if (Type.GetType("Mono.Runtime") != null)
                    Process.Start(new ProcessStartInfo("xdg-open", "\"" + target + "\"") { UseShellExecute = false });
                else
                    Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, showErrors, target);
            }
        }
    }
}
