using System;
using System.IO;
using System.Windows.Forms;

namespace baseCode8
{
    /// <summary>
    /// The application's error log: a text file in the data folder, and a message for the user.
    /// </summary>
    internal static class gLogs
    {
        internal static string LogFile
        {
            get { return Path.Combine(mData.DataFolder, "baseCode8.log"); }
        }

        internal static void WriteToLog(ref Exception ex, bool showUser, string extraInfo = "")
        {
            WriteErrorLog(ex.Message + (extraInfo.Length > 0 ? "\r\n" + extraInfo : ""), ex.ToString());
            if (showUser)
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal static void WriteErrorLog(string errMessage, string errDetail)
        {
            try
            {
                Directory.CreateDirectory(mData.DataFolder);
                File.AppendAllText(LogFile, DateTime.Now.ToString("s") + "  " + errMessage + "\r\n" + errDetail + "\r\n\r\n");
            }
            catch (Exception)
            {
                // the log itself cannot be written: nothing left to tell
            }
        }
    }
}
