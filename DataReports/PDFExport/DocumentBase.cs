using System;
using System.Collections.Generic;
using System.IO;

using DataReports.PDFExport.Element;
using DataReports.PDFExport.Form;
using DataReports.PDFExport.Xmp;

namespace DataReports.PDFExport
{
    /// <summary>
    ///  Summary description for DocumentBase.
    /// </summary>
    public abstract class DocumentBase
    {
        /// <summary>
        /// Shared by every document in the process; -1 leaves the deflate level to the compressor's
        /// default, 0 to 9 pick an explicit level.
        /// </summary>
        private static int _compressLevel_pm = -1;

        // properties, default Compress is true 

        PDFVersion _version_pm;
        bool _compress_pm;
        SecurityManager _securityManager_pm;
        bool _cacheImages_pm;
        bool _useNativeImageProcessor_pm;
        OCGListMode _ocgListMode_pm;



        public static bool ReOrderAllBidiMirrors = false;
        public static bool SkipArabicShapping = false;

        //  important fields
        internal PDFDigitalSignature signature_gm;
        internal PdfForm form_gm;
        internal byte[] ID_gm;
        internal DocInfo_gm docInfo_gm;
        internal Encryptor_gm Encryptor_gm;
        internal PdfTrailer trailer_gm;
        internal PdfInfo info_gm;
        internal PdfCatalog catalog_gm;
        internal PDFPages pages_gm;
        internal Outlines_gm outlines_gm;
        internal string timeStamp_gm;
        internal XRefType xrefType_gm;
        internal XRefList_gm xrefTable_gm;
        internal int rootStartXref_gm;
        internal bool isSinglePassMode_gm;
        internal BufferStream_gm spOutStream_gm;
        PdfAValidator _pdfaValidator;
        ComformanceLevel _comformanceLevel_pm;
        internal TextShapping_gm txtShapping_gm; // Text Shapping for Arabic,Farsi,Urdu etc.
        internal ReadErrors readErrors_gm;
        internal PdfDocMode_gm docMode_gm;
        bool _reusePdfObjects_pm;

        //embedded files for embedding files with in PDF document
        internal List<PdfEmbeddedFile> embeddedFiles_gm = null;

        internal bool isDigitalSigned = false;

        /// <summary>
        ///  Contructor
        /// </summary>
		internal DocumentBase(PdfDocMode_gm docMode_pm)
        {
            _embedfont_pm = true;
            _uselocalfont_pm = false;
            // This identifier is fixed for the object's lifetime, while ID_gm, which the trailer
            // writes, is regenerated on every Reset_gm.
            _id_pm = Guid.NewGuid().ToByteArray();
            this.IsPartialTrust = PDFExport.Helper.IsPartialTrust();
            this.docMode_gm = docMode_pm;
            // Reset_gm runs last because it reads docMode_gm, which must already be assigned when
            // the timestamp is chosen.
            this.Reset_gm();
        }

        /// <summary>
        /// Restores per-document defaults so one instance can write another file: compression on,
        /// version 1.3, no security, a fresh trailer ID and a classic xref table.
        /// </summary>
        internal void Reset_gm()
        {
            this._reusePdfObjects_pm = false;
            this._compress_pm = true;
            this._version_pm = PDFVersion.PDF13;
            this.Encryptor_gm = null;
            this._securityManager_pm = null;
            this.ID_gm = Guid.NewGuid().ToByteArray();
            this._cacheImages_pm = false;
            // The form is rebuilt rather than cleared, so a PdfForm reference taken before the
            // reset no longer belongs to this document.
            this.form_gm = new PdfForm(this);
            this.isSinglePassMode_gm = false;
            this._ocgListMode_pm = OCGListMode.VisiblePages;
            this._useNativeImageProcessor_pm = false;
            // Only a non-default mode gets a timestamp; the default mode leaves it empty.
            this.timeStamp_gm = this.docMode_gm != default(PdfDocMode_gm) ? Helper_gm.GetTimeStamp_gm() : string.Empty;
            // The existing xref list is cleared in place so any holder of the reference sees the
            // reset, and object numbering starts again from zero.
            if (this.xrefTable_gm != null)
            {
                this.xrefTable_gm.Clear();
            }
            else
            {
                this.xrefTable_gm = new XRefList_gm();
            }
            this.xrefType_gm = XRefType.Table;
            if (this.readErrors_gm == null)
            {
                this.readErrors_gm = new ReadErrors();
            }
            else
            {
                this.readErrors_gm.Reset();
            }
            // Cleared rather than replaced, so a list obtained through EmbeddedFiles before the
            // reset stays the live list.
            if (this.embeddedFiles_gm == null)
            {
                this.embeddedFiles_gm = new List<PdfEmbeddedFile>();
            }
            else
            {
                this.embeddedFiles_gm.Clear();
            }
            this.isDigitalSigned = false;
        }


        /// <summary>
        /// It is used to set whether to embed the installed local fonts or not to embed the standard fonts. By Default it uses the standard fonts.
        /// </summary>
        public bool UseLocalFont
        {
            get { return _uselocalfont_pm; }
            set { _uselocalfont_pm = value; }
        }

        bool _embedfont_pm;
        bool _uselocalfont_pm;

        /// <summary>
        /// It is used to set whether to embed subset of the selected font or not to embed the font. By default it embeds the font.
        /// </summary>
		public bool EmbedFont
        {
            get { return _embedfont_pm; }
            set { _embedfont_pm = value; }
        }

        byte[] _id_pm;
        /// <summary>
        /// Separate from ID_gm; the trailer /ID below is written from ID_gm, not from this value.
        /// </summary>
        internal byte[] ID
        {
            get
            {
                return this._id_pm;
            }
        }

        public bool UseNativeImageProcessor
        {
            get { return _useNativeImageProcessor_pm; }
            set { _useNativeImageProcessor_pm = value; }
        }

		//for Partial trust embedded fonts
		// Used To check whether partial fonts or not
		internal bool IsPartialTrust = false;

        #region Font File infos

        public FontFileInfos FontFileInfoList = null;

        public string ResourcePath;
        
        #endregion Font File Infos

        /// <summary>
        /// Gets or sets the SecurityHandler that protects the PDF document 
        /// by a password and/or encryption certificate.
        /// </summary>
        public SecurityManager SecurityManager
        {
            get
            {
                return this._securityManager_pm;
            }
            set
            {
                this._securityManager_pm = value;
            }
        }
        /// <summary>
        ///  Gets or sets compress property, Default is true.
        /// </summary>
        public bool Compress
        {
            get
            {
                return this._compress_pm;
            }
            set
            {
                this._compress_pm = value;
            }
        }
        /// <summary>
        ///  Gets or sets version of the document, Default is PDFVersion.PDFVersion13.
        /// </summary>

        public PDFVersion Version
        {
            get
            {
                return this._version_pm;
            }
            set
            {
                this._version_pm = value;
            }
        }
        /// <summary>
        /// gets or sets whether to include all the OCG layers or Visible pages layers
        /// </summary>
        public OCGListMode OCGListMode
        {
            get
            {
                return this._ocgListMode_pm;
            }
            set
            {
                this._ocgListMode_pm = value;
            }
        }
		/// <summary>
        ///  Gets or cache the emf and metafile when drawing image, Default is false.
        /// </summary>

        public bool CacheImages
        {
            get
            {
                return this._cacheImages_pm;
            }
            set
            {
                this._cacheImages_pm = value;
            }
        }

        public bool IsSinglePassMode
        {
            get
            {
				return this.isSinglePassMode_gm;
            }
        }

        public bool ReusePdfObjects
        {
            get
            {
                return this._reusePdfObjects_pm;
            }
            set
            {
               
                this._reusePdfObjects_pm = value;
            }
        }

        /// <summary>
        /// Access Digital Signature Object.
        /// </summary>
        public PDFDigitalSignature DigitalSignature
        {
            get
            {
                return signature_gm;
            }
            set
            {
                signature_gm = value;
            }
        }
        /// <summary>
        ///  Gets or sets form object.
        /// </summary>
        public PdfForm Form
        {
            get
            {
                return form_gm;
            }
            set
            {
                form_gm = value;
            }
        }
        /// <summary>
        /// Gets pages container object.
        /// </summary>
        public PDFPages Pages
        {
            get
            {
                return pages_gm;
            }
        }

        /// <summary>
        ///  Gets or sets compression level of the file stream(-1 to 9), Default is -1.
        /// </summary>
        public static int CompressionLevel
        {
            // Out-of-range values are clamped instead of rejected: 15 becomes 9 and -5 becomes -1.
            get
            {
                return _compressLevel_pm;
            }
            set
            {
                if (value > 9)
                { _compressLevel_pm = 9; }
                else if (value < -1)
                { _compressLevel_pm = -1; }
                else
                { _compressLevel_pm = value; }
            }
        }

      
        /// <summary>
        ///  Gets or sets page mode property of the document.
        /// </summary>
        public abstract PageMode PageMode { get; set; }
        /// <summary>
        ///  Gets or sets hideToolbar property of the document.
        /// </summary>
        public abstract bool HideToolbar { get; set; }
        /// <summary>
        ///  Gets or sets HideMenubar property of the document.
        /// </summary>
        public abstract bool HideMenubar { get; set; }
        /// <summary>
        ///   Gets or sets HideWindowUI property of the document.
        /// </summary>
        public abstract bool HideWindowUI { get; set; }
        /// <summary>
        ///   Gets or sets FitWindow property of the document.
        /// </summary>
        public abstract bool FitWindow { get; set; }
        /// <summary>
        ///  Gets or sets CenterWindow property of the document.
        /// </summary>
        public abstract bool CenterWindow { get; set; }
        /// <summary>
        ///  Gets or sets DisplayDocTitle property of the document.
        /// </summary>
        public abstract bool DisplayDocTitle { get; set; }
        /// <summary>
        ///  Gets or sets NonFullScreenPageMode property of the document.
        /// </summary>
        public abstract PageMode NonFullScreenPageMode { get; set; }

        /// <summary>
        /// Gets or sets Title property of the document.
        /// </summary>
        public abstract string Title { get; set; }
        /// <summary>
        /// Gets or sets Author property of the document.
        /// </summary>
        public abstract string Author { get; set; }
        /// <summary>
        /// Gets or sets Subject property of the document.
        /// </summary>
        public abstract string Subject { get; set; }
        /// <summary>
        /// Gets or sets Keywords property of the document.
        /// </summary>
        public abstract string Keywords { get; set; }
        /// <summary>
        /// Gets or sets Creator property of the document.
        /// </summary>
        public abstract string Creator { get; set; }
        /// <summary>
        ///    Gets or sets Producer property of the document.
        /// </summary>
        public abstract string Producer { get; set; }
        /// <summary>
        ///  Gets or sets CreationDate property of the document.
        /// </summary>
        public abstract DateTime CreationDate { get; set; }
        /// <summary>
        ///  Gets or sets ModDate property of the document.
        /// </summary>
        public abstract DateTime ModDate { get; set; }

        /// <summary>
        /// Gets Bookmarks of the document.
        /// </summary>
        public abstract Bookmarks Bookmarks { get; }

        /// <summary>
        /// Gets PDF layers of the document.
        /// </summary>
        public abstract PDFLayers Layers { get; }

        /// <summary>
        /// Gets or sets OpenActionJavaScript  of the document.
        /// </summary>
        public abstract string OpenActionJavaScript { get; set; }
        /// <summary>
        /// Gets or sets OpenAction of the document.
        /// </summary>
        public abstract PdfAction OpenAction { get; set; }

        public PDFFont GetDefaultFont_gm()
        {
            return DefaultFont;
        }

        /// <summary>
        /// The setter ignores its value and there is no getter.
        /// </summary>
        public string LicenseKey
        {
            set
            {
            }
        }

        public string LicenseHash
        {
            set
            {
            }
        }

        public abstract void AddCustomProperty(string key, string value);

        internal abstract void IntializeSinglePass_gm();

        /// <summary>
        /// Gets an embedded files
        /// </summary>
        public List<PdfEmbeddedFile> EmbeddedFiles
        {
            get
            {
                return this.embeddedFiles_gm;
            }
        }        
        /// <summary>
        /// For  PDF/A Document
        /// Gets PdfAValidator when comformance level is set PDF1B or PDF2B.
        /// </summary>
        public PdfAValidator PdfAValidator
        {
            get
            {
                return _pdfaValidator;
            }
        }

        /// <summary>
        /// For  PDF/A Document
        /// Gets or sets comformance level.
        /// </summary>
        public ComformanceLevel ComformanceLevel
        {
            get
            {
                return this._comformanceLevel_pm;
            }
            set
            {
                // The validator is rebuilt only when the level changes, so setting the same level
                // again keeps the current validator and its state.
                if (this._comformanceLevel_pm != value)
                {
                    this._comformanceLevel_pm = value;
                    // NONE drops the validator; every level other than PDF1B, including the ZUGFeRD
                    // levels, gets the PDF/A-2 validator.
                    switch (_comformanceLevel_pm)
                    {
                        case ComformanceLevel.NONE:
                            _pdfaValidator = null;
                            break;
                        case ComformanceLevel.PDF1B:
                            _pdfaValidator = new Pdf1AValidator();
                            break;
                        default:
                            _pdfaValidator = new Pdf2AValidator();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// For  PDF/A Document
        /// Gets the output intents.
        /// </summary>
        public List<PdfOutputIntent> OutputIntents
        {
            get
            {
                // Throws while catalog_gm is still null, because the list lives on the catalog.
                return this.catalog_gm.outputIntents_gm;
            }
        }

        static PDFFont defFont_pm;
        static PDFFont defBarFont_pm;
        static PDFFont defCheckFont_pm;
        /// <summary>
        /// Lazily created and recreated once disposed; the instance is static, so it is shared by
        /// every document.
        /// </summary>
        public static PDFFont DefaultFont
        {
            get
            {
                if (defFont_pm == null || defFont_pm.IsDisposed_gm)
                {
                    defFont_pm = new PDFFont(StandardFonts.Helvetica, System.Drawing.FontStyle.Regular);
                    // DefaultFontType_gm 1, 2 and 3 mark the built-in standard-font defaults; a
                    // value of 0 is what the conformance overloads below treat as already
                    // suitable.
                    defFont_pm.DefaultFontType_gm = 1;
                }
                return defFont_pm;
            }
            set
            {
                defFont_pm = value;
            }
        }
        public static PDFFont DefaultBarcodeFont
        {
            get
            {
                if (defBarFont_pm == null || defBarFont_pm.IsDisposed_gm)
                {
                    defBarFont_pm = new PDFFont(StandardFonts.Courier, System.Drawing.FontStyle.Regular);
                    defBarFont_pm.DefaultFontType_gm = 2;
                }
                return defBarFont_pm;
            }
            set
            {
                defBarFont_pm = value;
            }
        }
        public static PDFFont DefaultCheckFont
        {
            get
            {

                if (defCheckFont_pm == null || defCheckFont_pm.IsDisposed_gm)
                {
                    defCheckFont_pm = new PDFFont(StandardFonts.ZapfDingbats, System.Drawing.FontStyle.Regular);
                    defCheckFont_pm.DefaultFontType_gm = 3;
                }
                return defCheckFont_pm;
            }
            set
            {
                defCheckFont_pm = value;
            }
        }

        /// <summary>
        /// Under any archival level the standard-font default is swapped for an embedded Arial
        /// font, because a font typed 1 to 3 fails the check and is replaced.
        /// </summary>
        internal static PDFFont defaultFont_gm(ComformanceLevel level)
        {
            if (level != ComformanceLevel.NONE)
            {
                // The replacement goes into the shared static field, so after a conformance
                // document runs, non-conformance documents also get the embedded font.
                if (defFont_pm == null || defFont_pm.DefaultFontType_gm != 0 || defFont_pm.IsDisposed_gm)
                {
                    defFont_pm = new PDFFont(new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular), true);
                }
            }
            // Goes through the property, which returns the field set above unless it was disposed
            // meanwhile.
            return DefaultFont;
        }
        internal static PDFFont defaultBarFont_gm(ComformanceLevel level)
        {
            if (level != ComformanceLevel.NONE)
            {
                if (defBarFont_pm == null || defBarFont_pm.DefaultFontType_gm != 0 || defBarFont_pm.IsDisposed_gm)
                {
                    defBarFont_pm = new PDFFont(new System.Drawing.Font("Arial", 7F, System.Drawing.FontStyle.Regular), true);
                }
            }
            return DefaultBarcodeFont;
        }
        internal static PDFFont defaultCheckFont_gm(ComformanceLevel level)
        {
            if (level != ComformanceLevel.NONE)
            {
                if (defCheckFont_pm == null || defCheckFont_pm.DefaultFontType_gm != 0 || defCheckFont_pm.IsDisposed_gm)
                {
                    // The check-box default becomes an embedded Wingdings font when a conformance
                    // level is set.
                    defCheckFont_pm = new PDFFont(new System.Drawing.Font("Wingdings", 8F, System.Drawing.FontStyle.Regular), true);
                }
            }
            return DefaultCheckFont;
        }



        ///////// PDF/A-1b /////////
        internal void SetXmpMetaData_gm()
        {
            if (_comformanceLevel_pm == ComformanceLevel.NONE)
                return;

            // Creates the XMP object only once, so repeated calls update the same metadata instead
            // of making a new one.
            if (this.catalog_gm.xmpMetaData_gm == null)
                this.catalog_gm.xmpMetaData_gm = new PdfXMPMetaData();

            PdfXMPMetaData xmpMetaData = this.catalog_gm.xmpMetaData_gm;

            switch (_comformanceLevel_pm)
            {
                case ComformanceLevel.PDF1B:
                    xmpMetaData.SetPdfASchema("1", "B");
                    // This overrides any Version the caller chose; PDF/A-1 is written as 1.4, all
                    // later levels as 1.7.
                    this.Version = PDFVersion.PDF14;
                    break;
                case ComformanceLevel.PDF2B:
                    xmpMetaData.SetPdfASchema("2", "B");
                    this.Version = PDFVersion.PDF17;
                    break;
                case ComformanceLevel.PDF3B:
                    xmpMetaData.SetPdfASchema("3", "B");
                    this.Version = PDFVersion.PDF17;
                    break;
                // All three ZUGFeRD profiles are PDF/A-3B plus their own schema, differing only in
                // the profile name.
                case ComformanceLevel.ZUGFeRDBasic:
                    xmpMetaData.SetPdfASchema("3", "B");
                    xmpMetaData.SetZUGFeRDSchema("BASIC");
                    this.Version = PDFVersion.PDF17;
                    break;
                case ComformanceLevel.ZUGFeRDComfort:
                    xmpMetaData.SetPdfASchema("3", "B");
                    xmpMetaData.SetZUGFeRDSchema("COMFORT");
                    this.Version = PDFVersion.PDF17;
                    break;
                case ComformanceLevel.ZUGFeRDExtended:
                    xmpMetaData.SetPdfASchema("3", "B");
                    xmpMetaData.SetZUGFeRDSchema("EXTENDED");
                    this.Version = PDFVersion.PDF17;
                    break;
            }

            // The document info is copied into the XMP so both carry the same title, author, tool
            // and dates; the Author becomes the Dublin Core creator.
            xmpMetaData.DublinCoreSchema.Title = this.Title;
            xmpMetaData.DublinCoreSchema.Creator = this.Author;
            xmpMetaData.XMPBasicSchema.CreatorTool = this.Creator;
            xmpMetaData.XMPBasicSchema.CreateDate = this.CreationDate;
            xmpMetaData.XMPBasicSchema.ModifyDate = this.ModDate;

            xmpMetaData.DublinCoreSchema.Date = this.CreationDate;
        }

        internal string GetPDFVersion_gm()
        {
            string pdfVersion;
            // Any version not listed, including PDF13, is written as "1.3".
            if (Version == PDFVersion.PDF17)
                pdfVersion = "1.7";
            else if (Version == PDFVersion.PDF16)
                pdfVersion = "1.6";
            else if (Version == PDFVersion.PDF15)
                pdfVersion = "1.5";
            else if (Version == PDFVersion.PDF14)
                pdfVersion = "1.4";
            else
                pdfVersion = "1.3";
            return pdfVersion;
        }

        /// <summary>
        /// Register a new empty object, 
        /// and returns its object ID to client.
        /// </summary>
        /// <returns></returns>
        internal int RegisterNewObject_gm()
        {
            int objID = this.xrefTable_gm.Count;
            this.xrefTable_gm.Add(new XRef_gm(-1, 0));
            return objID;
        }
        /// <summary>
        /// Registers an object whose offset is already known; the original offset stays -1, so
        /// IsNew becomes true once the offset is positive.
        /// </summary>
        internal int RegisterNewObject_gm(int byteOffset_pm)
        {
            int objId_l_lm = this.xrefTable_gm.Count;
            XRef_gm xRef_l_lm = new XRef_gm(-1, 0);
            xRef_l_lm.newByteOffset_gm = byteOffset_pm;
            this.xrefTable_gm.Add(xRef_l_lm);
            return objId_l_lm;
        }
        internal void RegisterNewObjects_gm(int len)
        {
            for (int i = 0; i < len; i++)
                this.xrefTable_gm.Add(new XRef_gm(-1, 0));
        }

        /// <summary>
        /// Sets the byte offset of a registered object.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void SetXRefByteOffset_gm(int objId_pm, int byteOffset_pm)
        {
            // objId_pm must come from an earlier registration; an unknown number throws from the
            // list indexer.
            this.xrefTable_gm[objId_pm].newByteOffset_gm = byteOffset_pm;
        }
        /// <summary>
        /// Writes the xref section, trailer and startxref; the startxref value is the stream size
        /// captured before "xref" is written.
        /// </summary>
        internal void WriteXRefTable_gm(BufferStream_gm bs_pm, int xRefStmID_pm, int xRefStmOffset_pm, List<int> appendXrefList, bool incrementalUpdate_pm)
        {
            XRef_gm xRef_l_lm;
            long rootstartXref_l_lm = bs_pm.Size_gm;
            bs_pm.Write13_gm("xref");
            if (incrementalUpdate_pm)
            {
                // Incremental mode writes one subsection per run of consecutive object numbers
                // taken from appendXrefList, which must be in ascending order.
                int start = 0, prevobjId = 0, entriesSize = 0, count = 1;
                List<string> sbItems = new List<string>();
                // The first run always starts with the free head entry for object 0, so the first
                // written header counts it as well.
                sbItems.Add("0000000000 65535 f ");
                for (int i = 0; i < appendXrefList.Count; i++)
                {
                    entriesSize = appendXrefList[i];
                    xRef_l_lm = this.xrefTable_gm[entriesSize];
                    // Numbers 1, 2, 3, 7 produce "0 4" for object 0 plus 1 to 3, and then "7 1".
                    if ((entriesSize - prevobjId) == 1)
                    {
                        count++;
                    }
                    else
                    {
                        bs_pm.Write13_gm(string.Format("{0} {1}", start, count));
                        foreach (string str in sbItems)
                        {
                            bs_pm.Write13_gm(str);
                        }
                        start = entriesSize;
                        sbItems.Clear();
                        count = 1;
                    }
                    prevobjId = entriesSize;
                    sbItems.Add(string.Format("{0} {1} n ", xRef_l_lm.newByteOffset_gm.ToString("0000000000",
                                                Helper_gm.InvariantCulture), xRef_l_lm.GenNumber_gm.ToString("00000", Helper_gm.InvariantCulture)));
                }
                // Flushes the last run; the earlier loop only writes a run when a gap ends it.
                if (sbItems.Count > 0)
                {
                    bs_pm.Write13_gm(string.Format("{0} {1}", start, count));
                    foreach (string str in sbItems)
                    {
                        bs_pm.Write13_gm(str);
                    }
                }
            }
            else
            {

                // A full table covers every registered number from 0, so /Size below equals this
                // count.
                bs_pm.Write13_gm(string.Format("0 {0}", this.xrefTable_gm.Count));
                bs_pm.Write13_gm("0000000000 65535 f ");
                for (int objId_l_lm = 1; objId_l_lm < this.xrefTable_gm.Count; objId_l_lm++)
                {
                    xRef_l_lm = this.xrefTable_gm[objId_l_lm];
                    // Free entries, the xref stream object itself and compressed objects not meant
                    // for the table are written as free "f" entries.
                    if (xRef_l_lm == null ||
                        xRef_l_lm.IsFree_gm ||
                        xRefStmID_pm == objId_l_lm ||
                        (xRef_l_lm.IsXRefStream_gm && !xRef_l_lm.IsWriteToXRefTable)
                       )
                    {
                        // A free entry with a positive offset keeps that offset in its first field
                        // instead of zero.
                        if (xRef_l_lm != null && xRef_l_lm.newByteOffset_gm > 0)
                            bs_pm.Write13_gm(string.Format("{0} 65535 f ", xRef_l_lm.newByteOffset_gm.ToString("0000000000",
                                                           Helper_gm.InvariantCulture)));
                        else
                            bs_pm.Write13_gm("0000000000 65535 f ");
                    }
                    else
                    {
                        bs_pm.Write13_gm(string.Format("{0} {1} n ", xRef_l_lm.newByteOffset_gm.ToString("0000000000",
                                                        Helper_gm.InvariantCulture), xRef_l_lm.GenNumber_gm.ToString("00000", Helper_gm.InvariantCulture)));
                    }
                }
            }
            bs_pm.Write13_gm("trailer");
            // The trailer dictionary is written only when the trailer is new; otherwise only
            // startxref and %%EOF follow.
            if (trailer_gm.IsNew)
            {
                bs_pm.Write13_gm("<<");
                bs_pm.Write13_gm(string.Format("/Size {0} ", this.xrefTable_gm.Count));
                bs_pm.Write13_gm(string.Format("/Root {0} 0 R ", this.catalog_gm.objIndex_gm));
                bs_pm.Write13_gm(string.Format("/Info {0} 0 R ", this.info_gm.objIndex_gm));
                if (this.Encryptor_gm != null)
                {
                    bs_pm.Write13_gm(string.Format("/Encrypt {0} 0 R ", this.Encryptor_gm.objIndex_gm));
                }
                // Both halves of /ID use the same bytes.
                bs_pm.Write_gm("/ID[<");
                bs_pm.WriteHex_gm(ID_gm);
                bs_pm.Write_gm("><");
                bs_pm.WriteHex_gm(ID_gm);
                bs_pm.Write13_gm(">]");
                if (incrementalUpdate_pm)
                {
                    // /Prev points back to the earlier xref section so readers can chain the
                    // incremental update.
                    bs_pm.Write13_gm(string.Format("/Prev {0} ", Converter_gm.ToString_gm(rootStartXref_gm)));
                }
                bs_pm.Write13_gm(">>");
            }
            bs_pm.Write13_gm("startxref");
            bs_pm.Write13_gm(rootstartXref_l_lm.ToString(Helper_gm.InvariantCulture));
            bs_pm.Write13_gm("%%EOF");
        }
    }
    /// <summary>
    /// One cross-reference entry: the offset read from an existing file and a new offset assigned
    /// while writing, each -1 when unset.
    /// </summary>
    internal class XRef_gm
    {

        int _byteOffset_pm;
        int _genNumber_pm;
        internal PdfObject pdfObject_gm;
        internal bool delete_gm;
        internal int newByteOffset_gm;
        protected int parentIdx_gm;
        protected bool isXRefStream_gm;

        internal XRef_gm()
        {

            this._byteOffset_pm = (-1);
            this.newByteOffset_gm = (-1);
            this._genNumber_pm = 0;
            this.parentIdx_gm = -1;
            this.isXRefStream_gm = false;
        }
        internal XRef_gm(int offset_pm, int genNum_pm)
        {
            this._byteOffset_pm = offset_pm;
            this.newByteOffset_gm = (-1);
            this._genNumber_pm = genNum_pm;
            this.parentIdx_gm = -1;
            this.isXRefStream_gm = false;
        }
        internal bool IsFree_gm
        {
            get
            {
                // Free means no offset from either source, so an entry made by
                // RegisterNewObject_gm stays free until its offset is set.
                return (this._byteOffset_pm == (-1) && this.newByteOffset_gm == (-1));
            }
        }
        internal bool IsNew
        {
            get
            {
                // Offset 0 does not count as new; only a positive new offset does.
                return (this._byteOffset_pm == (-1) && this.newByteOffset_gm > 0);
            }
        }
        internal int ByteOffSet_gm
        {
            get
            {
                return this._byteOffset_pm;
            }
        }
        internal int GenNumber_gm
        {
            get
            {
                return this._genNumber_pm;
            }
        }
        internal int ParentIdx_gm
        {
            get
            {
                return this.parentIdx_gm;
            }
        }
        internal bool IsChild_gm
        {
            get
            {
                return (this.parentIdx_gm >= 0);
            }
        }
        internal bool IsXRefStream_gm
        {
            get
            {
                return this.isXRefStream_gm;
            }
        }

        /// <summary>
        /// The base entry always reports true and drops any assignment.
        /// </summary>
        internal virtual bool IsWriteToXRefTable
        {
            get
            {
                return true;
            }
            set
            { }
        }
    }
}
