using System.Drawing;

namespace baseCode8
{
    /// <summary>
    /// The user's display preferences.
    /// </summary>
    internal static class gPrefs
    {
        /// <summary>Background colour of the application's forms (setting "PrefFormBackColor", an ARGB number).</summary>
        internal static Color PrefFormBackColor
        {
            get
            {
                int argb;
                return int.TryParse(gBase.ReadSystemSetting("PrefFormBackColor", ""), out argb) ? Color.FromArgb(argb) : Color.FromArgb(214, 223, 236);
            }
        }
    }
}
