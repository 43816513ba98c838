using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// Small shared services of the engine, the exporters and the designer.
    /// </summary>
    public static class Helper
    {
        // Backing image of the measuring surfaces; kept alive as long as they may be used.
        private static Bitmap measureImage_zm;

        public static bool IsNullString(string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static bool strCompare(string a, string b, bool ignoreCase)
        {
            return string.Compare(a, b, ignoreCase) == 0;
        }

        /// <summary>
        /// A new measuring Graphics (96 dpi, pixel units) on a shared 1x1 image; needs no display.
        /// The caller disposes it.
        /// </summary>
        public static Graphics CreateGraphics()
        {
            if (measureImage_zm == null)
            {
                measureImage_zm = new Bitmap(1, 1);
                measureImage_zm.SetResolution(96f, 96f);
            }
            return Graphics.FromImage(measureImage_zm);
        }

        public static bool IsPartialTrust()
        {
            return !AppDomain.CurrentDomain.IsFullyTrusted;
        }

        /// <summary>
        /// An opaque colour from 0xRRGGBB.
        /// </summary>
        public static Color GetColor(int rgb)
        {
            return Color.FromArgb(255, (rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255);
        }

        /// <summary>
        /// An empty rectangle (a control not laid out yet) is widened to 1x1, which the brush needs.
        /// </summary>
        public static LinearGradientBrush CreateLinearGradientBrush(Rectangle r, Color c1, Color c2, float angle)
        {
            r.Width = Math.Max(r.Width, 1);
            r.Height = Math.Max(r.Height, 1);
            return new LinearGradientBrush(r, c1, c2, angle);
        }

        /// <summary>
        /// True when all four sides share one style and one colour.
        /// </summary>
        internal static bool IsSymmetric(Border b)
        {
            return b.BorderLeftStyle == b.BorderTopStyle && b.BorderRightStyle == b.BorderTopStyle && b.BorderBottomStyle == b.BorderTopStyle
                && b.BorderLeftColor == b.BorderTopColor && b.BorderRightColor == b.BorderTopColor && b.BorderBottomColor == b.BorderTopColor;
        }

        /// <summary>
        /// The image encoded as PNG, at position 0; null without an image.
        /// </summary>
        internal static Stream SaveImageToStream_zm(Image image)
        {
            if (image == null)
                return null;
            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Png);
            ms.Position = 0;
            return ms;
        }

        internal static byte[] SaveImageToArray_zm(Image image)
        {
            using (Stream s = SaveImageToStream_zm(image))
                return s == null ? null : ((MemoryStream)s).ToArray();
        }

        /// <summary>
        /// The image in the file, or null when the file is missing or no image.
        /// </summary>
        internal static Image GetImage(string path)
        {
            if (IsNullString(path) || !File.Exists(path))
                return null;
            try
            {
                return Image.FromFile(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// msgBox holds the caller's own message box once it has one; without it the standard box
        /// is shown.
        /// </summary>
        public static DialogResult ShowMessageBox(ref object msgBox, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
