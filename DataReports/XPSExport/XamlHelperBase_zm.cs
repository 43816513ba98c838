using System.Drawing;
using System.Globalization;

namespace DataReports.XPSExport
{
    /// <summary>
    /// Builds the XAML of one report page for the XPS paginator. The page is drawn by the engine
    /// (Document.PrintPage) into a bitmap at PageScale_zm times 96 dpi, handed to the image
    /// source, and placed as Canvas > Canvas > Border > Image whose Tag is the image key.
    /// </summary>
    internal class XamlHelperBase_zm
    {
        internal const string tagError_zm = "#ERR#";
        private const string marker_zm = "%WPFPRINT%";
        private const int PageScale_zm = 2;

        /// <summary>
        /// pageNo is 1-based. forPrint and addPageInfo change nothing in a drawn page.
        /// </summary>
        internal string GetPage_zm(Document doc, int pageNo, XamlImageSource_zm imageSource, bool forPrint, bool addPageInfo)
        {
            if (pageNo < 1 || pageNo > doc.Pages.Count)
                return tagError_zm + "Page " + pageNo + " not found.";
            float w = doc.PageWidth * 96, h = doc.PageHeight * 96;
            string key;
            using (Bitmap bmp = new Bitmap((int)System.Math.Ceiling(w * PageScale_zm), (int)System.Math.Ceiling(h * PageScale_zm)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.PageUnit = GraphicsUnit.Display;
                    g.ScaleTransform(PageScale_zm, PageScale_zm);
                    g.Clear(Color.White);
                    doc.PrintPage(g, pageNo - 1, 0);
                }
                key = imageSource(bmp);
            }
            if (key.StartsWith(marker_zm))
                key = key.Substring(marker_zm.Length);
            return string.Format(CultureInfo.InvariantCulture,
                "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"{0}\" Height=\"{1}\" Background=\"White\">" +
                "<Canvas Canvas.Left=\"0\" Canvas.Top=\"0\"><Border Width=\"{0}\" Height=\"{1}\">" +
                "<Image Stretch=\"Fill\" Tag=\"{2}\" /></Border></Canvas></Canvas>", w, h, System.Security.SecurityElement.Escape(key));
        }
    }
}
