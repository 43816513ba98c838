/*
 * Draws a report watermark onto PDF pages: each Draw call builds a WMContext from the watermark
 * and print bound, then paints the image and then the text into the page's content stream. Each
 * part is wrapped in its own saved graphics state, so any transparency it sets stays inside that
 * part. The IPageTemplate members expose the print bound and the document, and InvertY flips y
 * values using the page height.
 */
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

        /// <summary>
        /// Print area whose X, Y, Width and Height are exposed through IPageTemplate and passed to
        /// every WMContext.
        /// </summary>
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

        /// <summary>
        /// Worked example: a page height of 11 is stored as 792 points, so y = 72 becomes 720.
        /// </summary>
        public float InvertY(float y)
        {
            return this._pageHeight_pm - y;
        }

        #endregion


        internal void Draw(ref PageInfo_gm info_pm,
            ref ContentStream_gm cs_pm)
        {
           // The watermark is drawn into each page's own stream, so the page lists the fonts and
           // images it uses; the state id only tells when the watermark changed.
           if (_stateId_pm == -1 ||
               _stateId_pm != wMark.StateId_zm)
           {

               _wmCStream_pm = new ContentStream_gm();


               _stateId_pm = wMark.StateId_zm;
           }
           // A new context is built on every call, so changes to wMark or the bound show up on the
           // next page without a rebuild.
           WMContext context = new WMContext(wMark, _printBound_pm);
           // The image is drawn first and the text second, so the text lands on top of the image.
           if (context.Image != null)
               DrawPart_pm(context.ImageTransparency, false, context, ref info_pm, ref cs_pm);
           if (!Helper.IsNullString(context.Text))
               DrawPart_pm(context.TextTransparency, true, context, ref info_pm, ref cs_pm);
        }

        /// <summary>Transparency is a percentage: 0 opaque, 100 invisible.</summary>
        private static void DrawPart_pm(int transparency, bool text, WMContext context, ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
        {
            // The save/restore pair keeps this part's opacity setting from leaking into the page
            // content drawn after it.
            GraphicsElement.SaveState_gm(ref info_pm, ref cs_pm);
            // Transparency 30 gives 0.7 for both arguments, and 150 is capped at 100, giving 0. A
            // value of 0 or less adds no ExtGState, so the part stays opaque.
            ExtGState gs = transparency > 0 ? info_pm.AddExtGState_gm(1f - System.Math.Min(100, transparency) / 100f, 1f - System.Math.Min(100, transparency) / 100f) : null;
            if (gs != null)
                cs_pm.Write10_gm("/" + gs.NameRef_gm + " gs");
            // Both boxes draw at offset 0,0, so their placement comes from the context.
            if (text)
                TextBox.Draw(0, 0, context, ref info_pm, ref cs_pm);
            else
                ImageBox.Draw(0, 0, context, ref info_pm, ref cs_pm);
            GraphicsElement.RestoreState_gm(ref info_pm, ref cs_pm);
        }

    }
}
