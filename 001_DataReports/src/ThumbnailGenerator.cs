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
            Bitmap bmp_pm = new Bitmap(_imageWidth_pm, _imageHeight_pm);
            using (Graphics g = Graphics.FromImage(bmp_pm))
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Gray, 0, 0, _imageWidth_pm - 1, _imageHeight_pm - 1);
                g.PageUnit = GraphicsUnit.Inch;
                g.ScaleTransform(_imageWidth_pm / (_document_pm.PageWidth * g.DpiX), _imageWidth_pm / (_document_pm.PageWidth * g.DpiX));
                _document_pm.PrintPage(g, pageNo_pm - 1, 0);
            }
            return bmp_pm;
        }
    }
}
