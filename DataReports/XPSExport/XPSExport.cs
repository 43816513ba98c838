/*
 * Writes report pages to XPS through WPF. DocPaginator_zm builds each requested page on demand: it
 * asks XamlHelper for the page's XAML, parses it into a Canvas, fills image elements from the
 * static ImageSourceLoader cache and lays the canvas out at the page size. XamlHelper empties that
 * shared cache before producing each page and registers the page's images under hash-code keys.
 * XPSDocument hands the paginator to an XPS writer that targets a file or a stream and records the
 * end of the export in a flag. ExportUsingSTAThread polls that flag while the stream export runs
 * on a separate thread.
 */
using System;
using System.Windows;
using System.IO;
using System.Collections;
using System.IO.Packaging;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;

namespace DataReports.XPSExport
{
    using Border = System.Windows.Controls.Border;

    // This class wraps up all the pages in document, that will be handed off to
    // XPS Document writer. Basically buiild a page and return it.
    public class DocPaginator_zm : System.Windows.Documents.DocumentPaginator
    {
        /// <summary>
        /// A FixedDocument returned only through Source. The pages themselves come from GetPage,
        /// not from its contents.
        /// </summary>
        private IDocumentPaginatorSource _paginator_pm ;
        private Size   _pageSize_pm;
        private Document _document_pm;
        private XamlHelper _xamlHelper_pm;
        private int _fromPageNo_pm;
        private int _toPageNo_pm;

        public DocPaginator_zm(Document doc, int fromPageNo_pm, int toPageNo_pm)
        {
            _document_pm = doc;
            _paginator_pm = new FixedDocument();
            // Width and height are scaled by 96, the number of WPF device-independent units per
            // inch, and the result is used both for layout and as PageSize.
            _pageSize_pm = new Size(doc.PageWidth * 96, doc.PageHeight *96);
            _fromPageNo_pm = fromPageNo_pm;
            _toPageNo_pm = toPageNo_pm;
            _xamlHelper_pm = new XamlHelper();
        }

        override public DocumentPage GetPage(int pageNumber_pm)
        {
            // Use this function for creating an actual page.
            // pageNumber_pm specifies the zero based index of the page to be returned.
            // Here, we've used a ContainerVisual as the page.
            pageNumber_pm += _fromPageNo_pm;

            ContainerVisual page = new ContainerVisual();
            // GetPage clears the image cache and refills it with this page's images, so the images
            // must be attached below before another page is requested.
            string xaml = _xamlHelper_pm.GetPage(_document_pm, pageNumber_pm, false);
            // On an empty result or an error-tagged string the page stays an empty visual, so the
            // page count still holds.
            if (!string.IsNullOrEmpty(xaml) && !xaml.StartsWith(XamlHelperBase_zm.tagError_zm))
            {
                object objTemp = System.Windows.Markup.XamlReader.Parse(xaml);
                if (objTemp != null && objTemp is Canvas)
                {
                    Canvas c = (Canvas)objTemp;

                    if (ImageSourceLoader.images_zm.Count > 0)
                    {
                        LoadImageSource_pm(c);
                    }

                    // An element that is never shown in a window gets no layout on its own.
                    // Without measure and arrange, the canvas and its children would have no size
                    // in the output.
                    c.Measure(_pageSize_pm);
                    c.Arrange(new Rect(_pageSize_pm));
                    c.UpdateLayout();

                    page.Children.Add(c);
                }
            }
            return new DocumentPage(page);
        }

        /// <summary>
        /// Looks for images two levels down: child canvases of c whose Border children wrap an
        /// Image carrying a cache key in Tag. A nested Canvas found at that level is passed back in
        /// as a new top level, so within it only images under its own child canvases are filled.
        /// </summary>
        private void LoadImageSource_pm(Canvas c)
        {
            for (int i = 0; i < c.Children.Count; i++)
            {
                UIElement uiE = c.Children[i];
                if (uiE is Canvas)
                {
                    Canvas c2 = (Canvas)uiE;
                    for (int j = 0; j < c2.Children.Count; j++)
                    {
                        UIElement uiE2 = c2.Children[j];
                        if (uiE2 is Border)
                        {
                            UIElement uiE3 = ((Border)uiE2).Child;
                            if (uiE3 is Image)
                            {
                                Image img_pm = ((Image)uiE3);
                                if (img_pm.Tag != null)
                                {
                                    // Tag is cast to string as the cache key. An unknown key makes
                                    // GetImageCache return null, which leaves the image without a
                                    // source.
                                    img_pm.Source = ImageSourceLoader.GetImageCache((string)img_pm.Tag);
                                }
                            }
                        }
                        else if (uiE2 is Canvas)
                        {
                            // must be waterMark Image 
                            LoadImageSource_pm((Canvas)uiE2);
                        }
                    }
                }
            }
        }

        public override bool IsPageCountValid
        {
            get
            {
                // The count is known from the requested range before any page is built.
                return true;
            }
        }

        public override int PageCount
        {
            get
            {
                // Inclusive range, so pages 2 to 5 give 4.
                return (_toPageNo_pm - _fromPageNo_pm + 1);
            }
        }

        public override Size PageSize
        {
            get
            {
                return _pageSize_pm;
            }

            set
            {
                _pageSize_pm = value;
            }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return _paginator_pm; }
        }

    }
    public class ImageSourceLoader : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Static and shared by every export in the process. It maps string keys to encoded image
        /// bytes.
        /// </summary>
        public static System.Collections.Hashtable images_zm = null;

        static ImageSourceLoader()
        {
            images_zm = new System.Collections.Hashtable();
        }
        public static void ClearCache_zm()
        {
            images_zm.Clear();
        }
        static private System.Drawing.Imaging.ImageCodecInfo GetEncoder_pm(System.Drawing.Imaging.ImageFormat format_pm)
        {
            // Returns the installed GDI+ encoder whose format id matches the given format, or null
            // when none does.
            System.Drawing.Imaging.ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            // Find the correct image codec
            for (int i = 0; i < codecs.Length; i++)
                if (codecs[i].FormatID == format_pm.Guid)
                    return codecs[i];
            return null;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is ignored and the cache key comes from the converter parameter, so
            // a non-string parameter makes the cast throw.
            string key = parameter == null ? null : (string)parameter;
            return ImageSourceLoader.GetImageCache(key);
        }

        internal static System.Windows.Media.Imaging.BitmapImage GetImageCache(string key)
        {
            // A null key, a key rejected by Helper.IsNullString, or a key with no entry yields
            // null rather than an exception.
            if (key == null || Helper.IsNullString(key))
                return null;

            object objTmp = ImageSourceLoader.images_zm[key];
            byte[] pictureData = objTmp != null ? (byte[])objTmp : null;
            if (pictureData == null)
                return null;

            BitmapImage bitmap = new BitmapImage();
            try
            {
                MemoryStream ms = new MemoryStream(pictureData);
                bitmap.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the bitmap no longer depends
                // on the memory stream afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = ms;
                bitmap.EndInit();
            }
            catch (Exception)
            {
            }
            // Decoding errors are swallowed, and the same BitmapImage object is returned even when
            // loading failed.
            return bitmap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("The method or operation is not supported.");
        }
    }

    class XamlHelper : XamlHelperBase_zm
    {
        internal XamlHelper()
        {
        }
        internal string GetImageSource(System.Drawing.Image img)
        {
            if (img == null)
                return "";

            // The key is the image's hash code, and an image already stored under that key is not
            // encoded again.
            string obj = img.GetHashCode().ToString();
            if (ImageSourceLoader.images_zm[obj] == null)
            {
                ImageSourceLoader.images_zm[obj] = Helper.SaveImageToArray_zm(img);
            }

            // The result is the key with a %WPFPRINT% prefix; a null image gives an empty string.
            return "%WPFPRINT%" + obj;
        }
        internal string GetPage(Document doc, int pageNo_pm, bool addPageInfo_pm)
        {
            if (doc == null)
                return XamlHelperBase_zm.tagError_zm + "Report Not Specified.";
            // Clearing here means the cache only ever holds the images of the page currently being
            // produced.
            ImageSourceLoader.ClearCache_zm();
            return GetPage_zm(doc, pageNo_pm, new XamlImageSource_zm(GetImageSource), true, addPageInfo_pm);
        }
    }
    public class XPSDocument
    {
        /// <summary>
        /// Set false when an export starts and true when it ends. ExportUsingSTAThread reads it
        /// from another thread to detect the end.
        /// </summary>
        private bool completed = false;
        public void Export(Document document, string filename)
        {
            // Exports every page, 1 through MaxPages.
            Export(document, filename, 1, (int)document.MaxPages);
        }
        public void Export(Document document, string filename, int fromPageNo, int toPageNo)
        {
            completed = false;
            // An empty document or an invalid range returns without writing anything and leaves
            // completed false.
            if (document.MaxPages < 1 || fromPageNo < 1 || fromPageNo > toPageNo) return;

            XpsDocument doc = null;
            try
            {
                DocPaginator_zm paginator = new DocPaginator_zm(document, fromPageNo, toPageNo);
                // create XPS document, specify the file path and access type
                doc = new XpsDocument(filename, FileAccess.Write);
                // Create an XPS document writer and write the paginator to it
                System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(doc).Write(paginator);
            }
            finally
            {
                // Closing in finally releases the file even when writing throws; completed then
                // stays false.
                if (doc != null)
                    doc.Close();
            }

            completed = true;
        }
        public void Export(Document document, Stream stream)
        {
            Export(document, stream, 1, (int)document.MaxPages);
        }
        public void Export(Document document, Stream stream, int fromPageNo, int toPageNo)
        {
            completed = false;
            // An invalid request marks completed true here, so a polling caller stops waiting at
            // once.
            if (document.MaxPages < 1 || fromPageNo < 1 || fromPageNo > toPageNo)
            {
                completed = true;
                return;
            }

            try
            {
                // The package opens over the caller's stream with maximum compression. The nested
                // usings close the XPS document before its package.
                using (Package package = Package.Open(stream, FileMode.OpenOrCreate))
                {
                    using (XpsDocument doc = new XpsDocument(package, CompressionOption.Maximum))
                    {
                        DocPaginator_zm paginator = new DocPaginator_zm(document, fromPageNo, toPageNo);
                        XpsDocument.CreateXpsDocumentWriter(doc).Write(paginator);
                    }
                }
            }
            catch (Exception)
            {
                // Completed is set regardless, so it only signals that the attempt ended; the
                // error is passed on to the caller.
                completed = true;
                throw;
            }
            completed = true;
        }
        /// <summary>
        /// Runs the stream export on a new thread and waits for it by polling the completed flag. A
        /// request rejected by the range check returns before any thread starts.
        /// </summary>
        public void ExportUsingSTAThread(Document document, Stream stream, int fromPageNo, int toPageNo, int maxRunTime)
        {
            completed = false;
            if (document.MaxPages < 1 || fromPageNo < 1 || fromPageNo > toPageNo) return;

            System.Threading.Thread theThread = null;
            Exception exportError = null;
            try
            {
                theThread = new System.Threading.Thread(new System.Threading.ThreadStart(() => {
                    try
                    {
                        Export(document, stream, fromPageNo, toPageNo);
                    }
                    catch (Exception ex1)
                    {
                        exportError = ex1;
                    }
                }));
                // WPF objects created during the export need a single-threaded apartment. As a
                // foreground thread, the worker keeps the process alive until it ends.
                theThread.SetApartmentState(System.Threading.ApartmentState.STA);
                theThread.Priority = System.Threading.ThreadPriority.AboveNormal;
                theThread.IsBackground = false;
                theThread.Start();
                int count = 0;
                // Each pass sleeps at least 1 ms, so the loop waits roughly max(maxRunTime, 5)
                // seconds or longer; a maxRunTime of 2 gives 5000 passes.
                int totalTime = (maxRunTime < 5 ? 5 : maxRunTime) * 1000;
                while (!completed && count++ < totalTime) // max maxRunTime seconds to wait
                {
                    System.Threading.Thread.Sleep(1);
                }
                // Export sets completed before its exception reaches the worker's catch. Joining
                // waits for the worker to end, so exportError is stored before it is read.
                if (completed)
                    theThread.Join();
                // The worker's exception is rethrown wrapped, keeping its message and passing it
                // as the inner exception. After a timeout the wait ends without a join.
                if (exportError != null)
                    throw new InvalidOperationException(exportError.Message, exportError);
            }
            finally
            {
                // A worker still running after the wait is aborted.
                if (theThread != null && theThread.IsAlive)
                    theThread.Abort();
            }
        }
    }
}
