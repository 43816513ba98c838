using System;
using System.Drawing;

namespace DataReports
{
    /// <summary>
    /// Draws small images of a document's pages: ImageWidth pixels wide, as high as the page's
    /// shape makes it. Pages are numbered from 1; a number outside the document gives null.
    /// </summary>
    internal class ThumbnailGenerator
    {
        private Document _document_pm;
        private int _imageWidth_pm = 100;
        private int _imageHeight_pm = 130;

        internal Document Document
        {
            get { return _document_pm; }
            set
            {
                _document_pm = value;
                if (value != null && value.PageWidth > 0)
                    _imageHeight_pm = (int)Math.Round(_imageWidth_pm * value.PageHeight / value.PageWidth);
            }
        }

        internal int ImageWidth { get { return _imageWidth_pm; } }

        internal int ImageHeight { get { return _imageHeight_pm; } }

        internal Image GetThumbnail(int pageNo_pm)
        {
            if (_document_pm == null || pageNo_pm < 1 || pageNo_pm > _document_pm.Pages.Count)
                return null;
            Bitmap bmp_pm = DrawPage(_document_pm, pageNo_pm - 1, _imageWidth_pm, _imageHeight_pm);
            using (Graphics g = Graphics.FromImage(bmp_pm))
                g.DrawRectangle(Pens.Gray, 0, 0, _imageWidth_pm - 1, _imageHeight_pm - 1);
            return bmp_pm;
        }

        /// <summary>
        /// A page drawn on white into a bitmap of the given size. The page is drawn in display
        /// pixels scaled to the bitmap (libgdiplus places text wrongly in other page units).
        /// </summary>
        internal static Bitmap DrawPage(Document doc_pm, int pageIndex_pm, int width_pm, int height_pm)
        {
            Bitmap bmp_pm = new Bitmap(width_pm, height_pm);
            float dpi_pm = width_pm / doc_pm.PageWidth;
            bmp_pm.SetResolution(dpi_pm, dpi_pm);
            using (Graphics g = Graphics.FromImage(bmp_pm))
            {
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Display;
                float scale_pm = width_pm / (doc_pm.PageWidth * 96f * obtaDexGraphics_zm.GetScaleDpi());
                g.ScaleTransform(scale_pm, scale_pm);
                doc_pm.PrintPage(g, pageIndex_pm, 0);
            }
            return bmp_pm;
        }
    }
}
