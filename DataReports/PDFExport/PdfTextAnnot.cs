using DataReports.PDFExport;
using DataReports.PDFExport.Graphics;
using System.Drawing;

namespace DataReports.PDFExport
{
    /// <remarks>A Text annotation represents a “sticky note” attached to a point in the PDF document.
    /// When closed, the annotation shall appear as an icon; when open, it shall display 
    /// a pop-up window containing the text of the note. </remarks>
    public class PdfTextAnnot : PdfAnnot
    {
        private bool _open ;
        private AnnotIcon _icon ;

        /// <summary>
        /// Leaves _open false and uses Note, the icon WriteProperties_gm omits, so this annotation
        /// writes neither /Open nor /Name.
        /// </summary>
        internal PdfTextAnnot()
        {
            _icon = AnnotIcon.Note ;
        }
        
        /// <summary>
        /// Initializes a new instance of the PdfTextAnnot class.
        /// </summary>
        /// <param name="document"> Document </param>
        /// <param name="title"> title </param>
        /// <param name="content"> content </param>
        /// <param name="bound"> Annotation border </param>
        /// <param name="color"> Color </param>
        /// <param name="open"> Open </param>
        /// <param name="icon"> Icon </param>
        public PdfTextAnnot(DocumentBase document, string title, string content, PdfRectangle bound, RGBColor color, bool open, AnnotIcon icon) : base(document, bound, color)
        {
			// Titles and contents the helper treats as null are stored as empty strings, so later
			// writing never meets a null.
			this.title_gm = Helper_gm.IsNullString_gm(title) ? string.Empty : title;
			this.content_gm = Helper_gm.IsNullString_gm(content) ? string.Empty : content;
            _open = open ;
            _icon = icon ;
        }

        /// <summary>
        /// Initializes a new instance of the PdfTextAnnot class.
        /// </summary>
        /// <param name="document"> Document </param>
        /// <param name="title"> Title </param>
        /// <param name="content"> Content </param>
        /// <param name="bound"> Annotation border </param>
        /// <param name="color"> Color </param>
        /// <param name="open"> Open </param>
        /// <param name="icon"> Icon </param>
        public PdfTextAnnot(DocumentBase document, string title, string content, RectangleF bound, RGBColor color, bool open, AnnotIcon icon) : base(document, new PdfRectangle(bound), color)
        {
			this.title_gm = Helper_gm.IsNullString_gm(title) ? string.Empty : title;
			this.content_gm = Helper_gm.IsNullString_gm(content) ? string.Empty : content;
			this._open = open;
			this._icon = icon;
        }
        
        /// <summary>
        /// Gets or sets whether a pop-up window should be displayed when the annotation is opened.
        /// </summary>
        public bool Open
        {
            get
            {
                return _open ;
            }
            set
            {
				this._open = value;
            }
        }
       
        /// <summary>
        /// Gets or sets the icon used to display the annotation.
        /// </summary>
        public AnnotIcon Icon
        {
            get
            {
                return _icon ;
            }
            set
            {
                _icon = value ;
            }
        }
    
        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // The object key is generated from this object's index before anything is written,
            // because base.Write_gm and WriteProperties_gm receive the same encryptor.
            Encryptor_gm encryptor = doc_gm.Encryptor_gm;
			if (encryptor != null)
			{
				encryptor.GenerateObjKey_gm(objIndex_gm, 0);
			}
            base.Write_gm(ref bs_pm);
            // Goes after the base output and before the closing ">>", so base.Write_gm must leave
            // the annotation dictionary open.
            bs_pm.Write13_gm("/Subtype /Text");
            this.WriteProperties_gm(ref bs_pm, ref encryptor);
            bs_pm.Write13_gm(">>");
            bs_pm.Write13_gm("endobj");
        }

		internal override void WriteProperties_gm(ref BufferStream_gm bs, ref Encryptor_gm e)
		{
			base.WriteProperties_gm(ref bs, ref e);
			// /Open is written only when true; false is the PDF default and is left out.
			if (_open)
			{
				bs.Write13_gm(string.Format("/Open {0}", Converter_gm.Bool_gm(_open)));
			}
			// Note is the PDF default icon and is left out; any other icon is written by its enum
			// name.
			if (_icon != AnnotIcon.Note)
			{
				bs.Write13_gm(string.Format("/Name ({0})", _icon.ToString()));
			}
		}

		/// <summary>
		/// base.CopyTo_gm must hand back a PdfTextAnnot, or the cast throws InvalidCastException.
		/// The copied fields end up on input.
		/// </summary>
		internal override PdfAnnot CopyTo_gm(PdfAnnot input)
		{
			PdfTextAnnot pdfTextAnnot = (PdfTextAnnot)base.CopyTo_gm(input);
			pdfTextAnnot._open = _open;
			pdfTextAnnot._icon = _icon;
			return input;
		}
    }

}
