using System.Drawing;
using System.Drawing.Text;
using DataReports;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
    class PdfWatermark : PdfObject, IPageTemplate
    {
        #region variables

        private RectangleF _printBound_pm;
        private float _pageHeight_pm;

        private int _stateId_pm;
        private ContentStream_gm _wmCStream_pm;

        private PageInfo_gm _wmInfo_pm;

        internal WaterMark wMark;

        private string _pdfName_pm;

        #endregion

        internal PdfWatermark(
            DocumentBase pdfDoc,
            WaterMark wMark_pm,
            RectangleF printBound_pm,
            float pageHeight_pm)
            : base()
        {
            doc_gm = pdfDoc;

            wMark = wMark_pm;
            _printBound_pm = printBound_pm;
            // Page height is stored in points so that InvertY can flip report y values into PDF's
            // bottom-up space.
            _pageHeight_pm = pageHeight_pm * 72f;
            // -1 marks that no watermark state has been taken yet, so the first Draw always
            // rebuilds.
            _stateId_pm = -1;

        }

        #region IPageTemplate Members

        public override string NameRef_gm
        {
            get
            {
                return _pdfName_pm;
            }
            set
            {
                _pdfName_pm = value;
            }
        }

        public float X
        {
            get { return _printBound_pm.X; }
        }

        public float Y
        {
            get { return _printBound_pm.Y; }
        }

        public float Height
        {
            get { return _printBound_pm.Height; }
        }

        public float Width
        {
            get { return _printBound_pm.Width; }
        }

        public DocumentBase Document
        {
            get { return doc_gm; }
        }

        public bool Closed
        {
            get { return false; }
        }

        public bool UseColors
        {
            get { return true; }
        }

        public float InvertY(float y)
        {
            return this._pageHeight_pm - y;
        }

        #endregion


        internal void Draw(ref PageInfo_gm info_pm,
            ref ContentStream_gm cs_pm)
        {
           // The watermark content stream is rebuilt only when the watermark's state id differs
           // from the one last seen. Otherwise the existing stream is kept.
           if (_stateId_pm == -1 ||
               _stateId_pm != wMark.StateId_zm)
           {

               _wmCStream_pm = new ContentStream_gm();


               _stateId_pm = wMark.StateId_zm;
           }
        }

    }
}
