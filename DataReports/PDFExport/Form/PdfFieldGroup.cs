using System;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport.Form
{
    /// <summary>
    /// FieldGroup base class.
    /// </summary>
    public class PdfFieldGroup : PdfField
    {
        #region Constructors :: Internal
        internal PdfFieldGroup(PDFPage page, DocumentBase doc, PdfObject template)
            : base(page, doc, template)
        {
        }
        #endregion

        #region Properties :: Protected
        internal override String FieldType_gm
        {
            get
            {
                // A group has no field type of its own; it only holds child fields in Kids.
                return null;
            }
        }
        #endregion

        #region Properties :: Public
        /// <summary>
        /// Gets or sets the font for this field.
        /// </summary>
        public override PDFFont Font
        {
            get
            {
                // A group draws no text, so it has no font, and setting one has no effect.
                return null;
            }
            set
            {
            }
        }
        /// <summary>
        /// Gets or sets the font size for this field
        /// </summary>
        public override Single FontSize
        {
            get
            {
                return 0f;
            }
            set
            {
            }
        }
        #endregion

        internal override void RegisterText_gm()
        {
        }

        /// <summary>
        /// Nothing is written here, because a group has no appearance stream of its own.
        /// </summary>
        internal override void WriteAppStream_gm(Int32 objIdx_pm, Encryptor_gm e, ref BufferStream_gm bs_pm)
        {
        }
    }
}
