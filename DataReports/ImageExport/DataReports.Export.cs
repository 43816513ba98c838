using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
namespace DataReports.ImageExport
{
    /// <summary>
    /// Export currect document to an image file or metafile (EMF or WMF).
    /// </summary>
    public class ImageDocument 
    {
        private Document _document_pm = null;

        private float _pageWidth_pm   = 0;
        private float _pageHeight_pm  = 0;
        private float _totalPageHeight_pm = 0;
        private ImageFormat _format_pm;

        public ImageDocument()
        {
        }
        public void Export(Stream stream, ImageFormat format, Document document, int fromPageNo, int toPageNo)
        {
            int pageCount = toPageNo - fromPageNo + 1;
            _document_pm = document;
            _format_pm = GetValidFormat(format);
            // Page size is in inches; 96 converts it to device-independent pixels, so an 8.5 x 11
            // page gives 816 x 1056.
            _pageWidth_pm  = _document_pm.PageWidth  * 96;
            _pageHeight_pm = _document_pm.PageHeight * 96;
            // All selected pages are stacked vertically on one surface, so three 1056-pixel pages
            // need a height of 3168.
            _totalPageHeight_pm = _pageHeight_pm * pageCount;
            // The original format is tested here, not the validated one; GetValidFormat never maps
            // to EMF or WMF, so the result is the same.
            if (IsMetafile_pm(format))
                ExportMetafile_pm(stream, fromPageNo, toPageNo);
            else
                ExportImage_pm(stream, fromPageNo, toPageNo);
        }

        private bool IsMetafile_pm(ImageFormat format_pm)
        {
            return (format_pm == ImageFormat.Emf || format_pm == ImageFormat.Wmf);
        }

        private void ExportMetafile_pm(Stream stream_pm, int fromPageNo_pm, int toPageNo_pm)
        {
            // Always records EMF content, even when WMF was requested.
            Image image_pm = CreateMetafile_pm(stream_pm, EmfType.EmfOnly);
            Graphics g = CreateGraphics_pm(image_pm);
            try
            {
                Generate_pm(g, fromPageNo_pm, toPageNo_pm);
            }
            finally
            {
                g.Dispose();
                image_pm.Dispose();
            }
        }

        private void ExportImage_pm(Stream stream_pm, int fromPageNo_pm, int toPageNo_pm)
        {
            // Ceiling keeps a fractional page size from clipping the last pixel row or column.
            int width_pm = (int)Math.Ceiling(_pageWidth_pm);
            int height_pm = (int)Math.Ceiling(_totalPageHeight_pm);

            Image image_pm = new Bitmap(width_pm, height_pm);
            Graphics g = CreateGraphics_pm(image_pm);
            // Drawing happens before the try, so a failure while rendering leaves the bitmap and
            // graphics undisposed.
            Generate_pm(g, fromPageNo_pm, toPageNo_pm);
            try
            {
                HTMLExport.ImageSource.SaveImage(stream_pm, image_pm, _format_pm);
            }
            finally
            {
                image_pm.Dispose();
                g.Dispose();
            }
        }

        private void Generate_pm(Graphics g, int fromPageNo_pm, int toPageNo_pm)
        {
            // Paints the whole surface first so areas a page does not draw keep the window colour
            // instead of transparent or black.
            g.FillRectangle(SystemBrushes.Window, 0, 0, _pageWidth_pm, _totalPageHeight_pm);

            float y = 0;
            // Page numbers are one-based and inclusive; the loop index is zero-based, so pages
            // 2..4 print indexes 1, 2 and 3.
            for (int pgNo = fromPageNo_pm - 1; pgNo < toPageNo_pm; pgNo++)
            {
                _document_pm.PrintPage(g, pgNo, y);
                y += _pageHeight_pm;
            }
        }

        private static Metafile CreateMetafile_pm(Stream stream_pm, EmfType type_pm)
        {
            Metafile image;
            using (Graphics g = Helper.CreateGraphics())
            {
                IntPtr dc = g.GetHdc();
                image = new Metafile(stream_pm, dc, type_pm);
                g.ReleaseHdc(dc);
            }
            return image;
        }

        private static Graphics CreateGraphics_pm(Image image_pm)
        {
            Graphics g = Graphics.FromImage(image_pm);
            // Display units make drawing coordinates match the 96-per-inch sizes computed in
            // Export.
            g.PageUnit = GraphicsUnit.Display;
            return g;
        }

        /// <summary>
        /// Gets a valid image format base on given format. If given format is invalid, PNG format is returned .
        /// </summary>
        /// <param name="format">The image format.</param>
        /// <returns>The valid image format base on given format.</returns>
        public static ImageFormat GetValidFormat(ImageFormat format)
        {
            // These formats are not used for saving output, so PNG is used in their place.
            if (format == ImageFormat.Exif ||
                format == ImageFormat.MemoryBmp ||
                format == ImageFormat.Icon
                )
                return ImageFormat.Png;
            else
                return format;
        }
    }
}
