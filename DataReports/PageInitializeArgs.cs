using System;

namespace DataReports
{
    public delegate void PageInitializeHandler(object sender, PageInitializeArgs e);

    /// <summary>
    /// Passed to the report's PageInitialize event; the document reuses one instance for all pages.
    /// </summary>
    public class PageInitializeArgs : EventArgs
    {
        /// <summary>
        /// The page being initialized, 1-based.
        /// </summary>
        public int PageNumber { get; set; }
    }
}
