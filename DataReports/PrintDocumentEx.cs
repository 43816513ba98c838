using System;
using System.Drawing;
using System.Drawing.Printing;

namespace DataReports
{
    /// <summary>
    /// Prints a generated Document: the report's page settings become the printer's page, and
    /// each printed page is drawn by Document.PrintPage in inches from the paper's corner.
    /// PaperWidth/PaperHeight are in hundredths of an inch as the page is oriented; PrintBound is
    /// the area inside the margins, in inches.
    /// </summary>
    internal class PrintDocumentEx : PrintDocument
    {
        private Document _doc_pm;
        private int _page_pm;
        private int _lastPage_pm;
        private float _paperWidth_pm;
        private float _paperHeight_pm;
        private RectangleF _printBound_pm;

        internal PrintDocumentEx(Document doc_pm)
        {
            _doc_pm = doc_pm;
            SetPageSettings();
        }

        internal float PaperWidth { get { return _paperWidth_pm; } }
        internal float PaperHeight { get { return _paperHeight_pm; } }
        internal RectangleF PrintBound { get { return _printBound_pm; } }

        private PageSettings ReportPage_pm
        {
            get { return _doc_pm.Report == null ? new PageSettings() : _doc_pm.Report.PageSetting; }
        }

        internal bool Installed
        {
            get { return PrinterSettings.InstalledPrinters.Count > 0 && PrinterSettings.IsValid; }
        }

        internal void SetPageSettings()
        {
            PageSettings ps_pm = ReportPage_pm;
            bool landscape_pm = ps_pm.Orientation == PageOrientation.Landscape;
            _paperWidth_pm = landscape_pm ? ps_pm.PaperHeight : ps_pm.PaperWidth;
            _paperHeight_pm = landscape_pm ? ps_pm.PaperWidth : ps_pm.PaperHeight;
            Margins m_pm = ps_pm.Margins;
            _printBound_pm = RectangleF.FromLTRB(m_pm.Left, m_pm.Top,
                _paperWidth_pm / 100f - m_pm.Right, _paperHeight_pm / 100f - m_pm.Bottom);
        }

        /// <summary>
        /// Puts the report's paper on the chosen printer: the printer's own size of that kind, or a
        /// custom size (always for roll paper, whose height is the generated content).
        /// </summary>
        internal void SetPrinter(bool rollPaper_pm)
        {
            if (!Installed)
                return;
            PageSettings ps_pm = ReportPage_pm;
            System.Drawing.Printing.PageSettings dps_pm = DefaultPageSettings;
            dps_pm.Landscape = ps_pm.Orientation == PageOrientation.Landscape;
            Margins m_pm = ps_pm.Margins;
            dps_pm.Margins = new System.Drawing.Printing.Margins((int)(m_pm.Left * 100), (int)(m_pm.Right * 100),
                (int)(m_pm.Top * 100), (int)(m_pm.Bottom * 100));
            PaperSize size_pm = null;
            if (!rollPaper_pm && ps_pm.PaperKind != PaperKind.Custom)
            {
                foreach (PaperSize each_pm in PrinterSettings.PaperSizes)
                {
                    if (each_pm.Kind == ps_pm.PaperKind)
                    {
                        size_pm = each_pm;
                        break;
                    }
                }
            }
            if (size_pm == null)
                size_pm = new PaperSize("Custom", (int)Math.Round(ps_pm.PaperWidth), (int)Math.Round(ps_pm.PaperHeight));
            dps_pm.PaperSize = size_pm;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            bool some_pm = PrinterSettings.PrintRange == PrintRange.SomePages;
            _page_pm = some_pm ? PrinterSettings.FromPage - 1 : 0;
            _lastPage_pm = some_pm ? PrinterSettings.ToPage - 1 : _doc_pm.Pages.Count - 1;
            if (_lastPage_pm > _doc_pm.Pages.Count - 1)
                _lastPage_pm = _doc_pm.Pages.Count - 1;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (_page_pm > _lastPage_pm)
            {
                e.HasMorePages = false;
                return;
            }
            e.Graphics.PageUnit = GraphicsUnit.Inch;
            // Mono's printer graphics lose everything drawn inside a clip, and the rows are drawn
            // clipped: there the page goes to the printer as a 300-dpi image.
            if (Type.GetType("Mono.Runtime") == null)
                _doc_pm.PrintPage(e.Graphics, _page_pm, 0);
            else
            {
                using (Bitmap page_pm = ThumbnailGenerator.DrawPage(_doc_pm, _page_pm, (int)(_paperWidth_pm * 3), (int)(_paperHeight_pm * 3)))
                    e.Graphics.DrawImage(page_pm, 0f, 0f, _paperWidth_pm / 100f, _paperHeight_pm / 100f);
            }
            _page_pm++;
            e.HasMorePages = _page_pm <= _lastPage_pm;
        }
    }
}
