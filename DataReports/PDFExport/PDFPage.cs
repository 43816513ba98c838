/*
 * Builds one page of a PDF file: its size in points, its rotation, optional bleed, trim, art and
 * crop boxes, and a PDFGraphics that collects drawing elements. A page is filled in one of two
 * ways. Either its graphics are filled and Write_gm(ref BufferStream_gm) writes them, or
 * Initialize and the Write_gm(ref Page, ...) overload render a report page (watermarks, header,
 * footer, body sections and subreports) into a content stream. Writing reserves two object
 * numbers: the page dictionary at objIndex_gm and its content stream at the next number. It
 * records both byte offsets for the cross-reference table and emits a resources dictionary from
 * the PageInfo_gm that the drawing code filled. Boxes, rotation and modification time can be
 * changed only while the page is new.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	public class PDFPage : PdfObject, IPageTemplate
    {
		internal PDFPage()
		{
        }
        /// <summary>
        /// Page width in points; the PaperKind overload of SetPageSize_pm multiplies inches by 72,
        /// and the PDF MediaBox is written from this value.
        /// </summary>
        private float _width_pm;
        private float _height_pm;
        /// <summary>
        /// Rotation written as /Rotate; the constructors and Initialize reset it to Angle0.
        /// </summary>
        private PageRotate _angle_pm;
        private PDFGraphics g_pm;
        /// <summary>
        /// Created lazily by the first box setter or by SetPageBoundaries, so null means that no
        /// boxes beyond the MediaBox are written.
        /// </summary>
        private PageBoundaries_gm _pageBoundaries_pm;
        private DateTime _lastModified_pm;
        private PdfObject _template_pm;
        /// <summary>
        /// Watermark drawn by Render_pm before the sections when it is not an overlay, or after
        /// them when it is.
        /// </summary>
        internal PdfWatermark PdfWMark;
        /// <summary>
        /// Width available for report content, set by Initialize as page width minus both margins,
        /// capped at the report width.
        /// </summary>
        private float _visiblewidth_pm;
        /// <summary>
        /// Left margin in points, used by Write_gm(ref Page, ...) as the x offset of every rendered
        /// section.
        /// </summary>
        private float _mLeft_pm;
        public PDFPage(PageSize pagesize)
        {
            // The out parameters receive the standard size, for example 595 by 842 for A4.
            SetPageSize_pm(pagesize, out _width_pm, out _height_pm);
            _angle_pm = PageRotate.Angle0;
            _isNew_gm = true;
            this.Initialize_pm(PageOrientation.Portrait);
        }
        public PDFPage(PageSize pagesize, PageOrientation orientation)
        {
            // Landscape swaps the out targets, so an A4 landscape page gets a width of 842 and a
            // height of 595.
            if (orientation == PageOrientation.Portrait)
                SetPageSize_pm(pagesize, out _width_pm, out _height_pm);
            else
                SetPageSize_pm(pagesize, out _height_pm, out _width_pm);

            _angle_pm = PageRotate.Angle0;
            this._isNew_gm = true;
            this.Initialize_pm(orientation);
        }
        public PDFPage(float width, float height)
        {
            // Custom size is taken as given, in points, with no checks on sign or zero.
            _width_pm = width;
            _height_pm = height;
            _angle_pm = PageRotate.Angle0;
            this._isNew_gm = true;
            this.Initialize_pm(PageOrientation.Portrait);
        }
        private void Initialize_pm(PageOrientation orientation_pm)
        {
            // Marks the page open and creates an empty graphics surface bound to this page, which
            // Write_gm later reads its elements from.
            this.closed_gm = false;
            g_pm = new PDFGraphics(this);
        }
        private void SetDefaultPageSize_pm(PageOrientation orientation_pm)
        {
            // Picks A4 and swaps width and height for landscape, in the same way as the
            // orientation constructor.
            if (orientation_pm == PageOrientation.Portrait)
            {
                SetPageSize_pm(PageSize.A4, out _width_pm, out _height_pm);
            }
            else
                SetPageSize_pm(PageSize.A4, out _height_pm, out _width_pm);
        }
        public float Height
        {
            get { return _height_pm; }
        }
        public float Width
        {
            get { return _width_pm; }
        }
        public bool Closed
        {
            get { return closed_gm; }
        }
        public bool UseColors
        {
            get { return true; }
        }
        public DocumentBase Document
        {
            get { return doc_gm; }
        }
        /// <summary>
        /// Converts a top-down y into the bottom-up y of PDF space; on an 842-point page, y = 100
        /// becomes 742.
        /// </summary>
        public float InvertY(float y)
        {
            return _height_pm - y;
        }
        public PDFGraphics Graphics
        {
            get { return g_pm; }
        }
        public PageRotate PageRotate
        {
            get
            {
                return (_angle_pm);
            }
            set
            {
                // Changes after the page stops being new are silently ignored.
                if (this._isNew_gm)
                    _angle_pm = value;
            }
        }
        public DateTime LastModified
        {
            get
            {
                return _lastModified_pm;
            }
            set
            {
                if (this._isNew_gm)
                    this._lastModified_pm = value;
            }
        }
        public RectangleF MediaBox
        {
            get { return new RectangleF(0, 0, _width_pm, _height_pm); }
            // Only Width and Height are kept, so X and Y of the assigned rectangle are dropped;
            // assigning RectangleF.Empty leaves the size unchanged.
            set
            {
                if (value == RectangleF.Empty)
                    return;

                _width_pm = value.Width;
                _height_pm = value.Height;
            }
        }
        public RectangleF BleedBox
        {
            get
            {
                // Reports Empty both when no boxes were ever set and once the page is no longer
                // new, even if boxes were set earlier.
                if (this.IsNew && (this._pageBoundaries_pm != null))
                    return this._pageBoundaries_pm.BleedBox_gm;
                return Rectangle.Empty;
            }
            set
            {
                // Silently ignored when the page is not new; it creates the shared boundaries
                // holder on first use.
                if (this.IsNew)
                {
                    if (this._pageBoundaries_pm == null)
                    {
                        this._pageBoundaries_pm = new PageBoundaries_gm();
                    }
                    this._pageBoundaries_pm.BleedBox_gm = value;
                }
            }
        }

        public RectangleF TrimBox
        {
            get
            {
                // Same rule as BleedBox: Empty unless the page is new and boundaries exist.
                if (this.IsNew && (this._pageBoundaries_pm != null))
                    return this._pageBoundaries_pm.TrimBox_gm;
                return Rectangle.Empty;
            }
            set
            {
                // Ignored unless new; shares the lazily created boundaries holder with the other
                // box setters.
                if (this.IsNew)
                {
                    if (this._pageBoundaries_pm == null)
                    {
                        this._pageBoundaries_pm = new PageBoundaries_gm();
                    }
                    this._pageBoundaries_pm.TrimBox_gm = value;
                }
            }
        }
        public RectangleF ArtBox
        {
            get
            {
                // Same rule as BleedBox: Empty unless the page is new and boundaries exist.
                if (this.IsNew && (this._pageBoundaries_pm != null))
                    return this._pageBoundaries_pm.ArtBox_gm;
                return Rectangle.Empty;
            }
            set
            {
                // Ignored unless new; shares the lazily created boundaries holder with the other
                // box setters.
                if (this.IsNew)
                {
                    if (this._pageBoundaries_pm == null)
                    {
                        this._pageBoundaries_pm = new PageBoundaries_gm();
                    }
                    this._pageBoundaries_pm.ArtBox_gm = value;
                }
            }
        }
        public RectangleF CropBox
        {
            get
            {
                // Same rule as BleedBox: Empty unless the page is new and boundaries exist.
                if (this.IsNew && (this._pageBoundaries_pm != null))
                    return this._pageBoundaries_pm.CropBox_gm;
                return Rectangle.Empty;
            }
            set
            {
                // Ignored unless new; shares the lazily created boundaries holder with the other
                // box setters.
                if (this.IsNew)
                {
                    if (this._pageBoundaries_pm == null)
                    {
                        this._pageBoundaries_pm = new PageBoundaries_gm();
                    }
                    this._pageBoundaries_pm.CropBox_gm = value;
                }
            }
        }
        internal override void Register_gm(DocumentBase doc)
        {
            this.CheckDocument_gm(doc);
            // Already numbered, so a repeat call reserves nothing more and the page keeps its
            // original numbers.
            if (this.objIndex_gm > 0)
                return;
            // Reserves the page's own object number, then a second number for its content stream;
            // Write_pm writes that stream as objIndex_gm + 1.
            this.objIndex_gm = doc_gm.RegisterNewObject_gm();
            doc_gm.RegisterNewObject_gm();
        }
        internal void DoSinglePass_gm(ref DocumentBase doc)
        {
            // Pages are written immediately only in single-pass mode; in other modes this call
            // does nothing.
            if (doc.IsSinglePassMode)
            {
                if (!this.closed_gm)
                {
                    // Set before writing, so a second call for the same page writes nothing.
                    this.closed_gm = true;
                    this.Register_gm(doc);
                    this.Write_gm(ref doc.spOutStream_gm);
                    // Graphics are closed only after the page and its content stream have been
                    // written, because Write_gm still reads their elements.
                    g_pm.Close_gm();
                }
            }
        }
        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // Becomes true only when the graphics hold elements; otherwise Write_pm emits an empty
            // stream instead of compressing one.
            bool hasCont = false;
            DocInfo_gm docInfo_pm = doc_gm.docInfo_gm;
            ContentStream_gm cont = new ContentStream_gm();
            PageInfo_gm info = new PageInfo_gm(this, g_pm, ref docInfo_pm);
            // Non-overlay elements are generated first and overlay elements after, into the same
            // stream, so in PDF painting order the overlay lands on top.
            if (g_pm.GetElements(false).Count > 0)
            {
                hasCont = true;
                g_pm.IsOverlay = false;
                g_pm.Generate_gm(ref info, ref cont);
            }
            if (g_pm.GetElements(true).Count > 0)
            {
                hasCont = true;
                g_pm.IsOverlay = true;
                g_pm.Generate_gm(ref info, ref cont);
                // Reset so that later generation or element additions are not treated as overlay.
                g_pm.IsOverlay = false;
            }
            Write_pm(ref bs_pm, ref cont, ref info, hasCont);
        }
        private void Write_pm(ref BufferStream_gm bs_pm, ref ContentStream_gm cstream, ref PageInfo_gm pageInfo_pm, bool hasCont)
        {
            // The offset must be captured before the object header is written, so that the
            // cross-reference entry points at the "obj" line.
            doc_gm.SetXRefByteOffset_gm(this.objIndex_gm, (int)bs_pm.Size_gm);

            Encryptor_gm enc = doc_gm.Encryptor_gm;
            if (enc != null)
            {
                // Derives the per-object key from the object number and generation 0 before the
                // content stream is written with the same encryptor.
                enc.GenerateObjKey_gm(this.objIndex_gm, 0);
            }
            bs_pm.Write13_gm(String.Format("{0} 0 obj", this.objIndex_gm));
            bs_pm.Write13_gm("<<");
            bs_pm.Write13_gm("/Type /Page ");
            // Links the page to the document's page tree object.
            bs_pm.Write13_gm(String.Format("/Parent {0} 0 R ", doc_gm.Pages.objIndex_gm));

            // The MediaBox always starts at the origin and spans the full page size.
            bs_pm.Write13_gm(String.Format("/MediaBox {0} ", Converter_gm.Rect_gm(0, 0, _width_pm, _height_pm)));
            if (_pageBoundaries_pm != null)
            {
                RectangleF bleedBox = _pageBoundaries_pm.BleedBox_gm;
                if (!bleedBox.IsEmpty)
                {
                    // Boxes are stored with a top-left origin and converted to PDF corners. For
                    // example, on an 842-point page a box with Y = 10 and Height = 20 gives a
                    // lower y of InvertY(30) = 812 and an upper y of InvertY(10) = 832.
                    bs_pm.Write13_gm(String.Format("/BleedBox {0} ",
                        Converter_gm.Rect_gm(bleedBox.X, InvertY(bleedBox.Bottom),
                        bleedBox.Right, InvertY(bleedBox.Top))));
                }
                // The same variable is reused for each box; an empty box is simply left out of the
                // dictionary.
                bleedBox = _pageBoundaries_pm.TrimBox_gm;
                if (!bleedBox.IsEmpty)
                {
                    bs_pm.Write13_gm(String.Format("/TrimBox {0} ",
                        Converter_gm.Rect_gm(bleedBox.X, InvertY(bleedBox.Bottom),
                        bleedBox.Right, InvertY(bleedBox.Top))));
                }
                bleedBox = _pageBoundaries_pm.ArtBox_gm;
                if (!bleedBox.IsEmpty)
                {
                    bs_pm.Write13_gm(String.Format("/ArtBox {0} ",
                        Converter_gm.Rect_gm(bleedBox.X, InvertY(bleedBox.Bottom),
                        bleedBox.Right, InvertY(bleedBox.Top))));
                }
                bleedBox = _pageBoundaries_pm.CropBox_gm;
                if (!bleedBox.IsEmpty)
                {
                    bs_pm.Write13_gm(String.Format("/CropBox {0} ",
                        Converter_gm.Rect_gm(bleedBox.X, InvertY(bleedBox.Bottom),
                        bleedBox.Right, InvertY(bleedBox.Top))));
                }
            }
            // Any enum value other than the four angles is written as 0.
            bs_pm.Write13_gm(String.Format("/Rotate {0}", GetPageRotate_pm(_angle_pm)));

            // The content object number is derived rather than stored, so it depends on both
            // numbers being reserved together.
            int contObjIndex = objIndex_gm + 1;
            bs_pm.Write13_gm(String.Format("/Contents {0} 0 R ", contObjIndex));
            // resources

            WriteResources_gm(ref pageInfo_pm, ref bs_pm);

            // Annotations collected by the drawing code are referenced by object number only;
            // their own objects are written elsewhere.
            PdfObjects_gm annots = pageInfo_pm.Annots_gm;
            if (annots.Size_gm > 0)
            {
                bs_pm.Write_gm("/Annots [ ");
                for (int cnt = 0; cnt < annots.Size_gm; cnt++)
                {
                    bs_pm.Write10_gm(String.Format("{0} 0 R ",
                        annots[cnt].objIndex_gm));
                }
                bs_pm.Write10_gm("] ");
            }

            bs_pm.Write13_gm(">>");
            bs_pm.Write13_gm("endobj");
            // The content stream begins right after "endobj", so its cross-reference offset is
            // taken here, before either branch writes it.
            doc_gm.SetXRefByteOffset_gm(contObjIndex, (int)bs_pm.Size_gm);

            if (hasCont)
            {
                // Compressed before writing; Write_gm receives the encryptor, which may be null
                // when the document is not encrypted.
                cstream.Compress_gm();
                cstream.Write_gm(bs_pm, contObjIndex, enc);
            }
            else
            {
                // A page with no drawing still needs the object that /Contents points to, so a
                // zero-length stream is written.
                bs_pm.Write13_gm(String.Format("{0} 0 obj", contObjIndex));
                bs_pm.Write13_gm("<</Length 0>>");
                bs_pm.Write1310_gm("stream");
                bs_pm.Write13_gm("endstream");
                bs_pm.Write13_gm("endobj");
            }
        }
        /// <summary>
        /// Writes the page's /Resources dictionary from the names and object numbers gathered in
        /// PageInfo_gm while drawing. ProcSet is always present, and every other category is
        /// omitted when its lists are empty. Each entry maps a resource name used in the content
        /// stream to an indirect reference.
        /// </summary>
        internal static void WriteResources_gm(ref PageInfo_gm pageInfo_pm, ref BufferStream_gm bs_pm)
        {
            bs_pm.Write13_gm("/Resources <<");
            bs_pm.Write13_gm("/ProcSet[/PDF/Text/ImageC]");
            PdfObject ext;
            PdfObjects_gm list = pageInfo_pm.ExtGStates_gm;
            if (list.Size_gm > 0)
            {
                bs_pm.Write13_gm("/ExtGState << ");
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }
                bs_pm.Write13_gm(">>");
            }
            list = pageInfo_pm.PDFImages_gm;
            // Images and other XObjects share one /XObject dictionary, which is written when
            // either list is non-empty.
            if ((pageInfo_pm.PDFImages_gm.Size_gm > 0) || (pageInfo_pm.XObjects_gm.Size_gm > 0))
            {
                bs_pm.Write13_gm("/XObject << ");
                list = pageInfo_pm.PDFImages_gm;
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }
                list = pageInfo_pm.XObjects_gm;
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }

                bs_pm.Write13_gm(">>");
            }
            list = pageInfo_pm.Fonts_gm;
            if (list.Size_gm > 0)
            {
                bs_pm.Write13_gm("/Font << ");
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }
                bs_pm.Write13_gm(">>");
            }
            PDFLayers layers = pageInfo_pm.Layers_gm;
            if (layers.Size > 0)
            {
                bs_pm.Write13_gm("/Properties << ");
                for (int cnt = 0; cnt < layers.Size; cnt++)
                {
                    // Layer names are built from their object numbers, so a layer object 12 is
                    // written as "/L12 12 0 R"; the content stream must use the same naming.
                    bs_pm.Write13_gm(String.Format("/L{0} {0} 0 R ",
                        layers[cnt].objIndex_gm));
                }
                bs_pm.Write13_gm(">>");
            }
            // Spot and pattern colour spaces share one /ColorSpace dictionary.
            if ((pageInfo_pm.SpotColors_gm.Size_gm > 0) ||
                (pageInfo_pm.PatternColors_gm.Size_gm > 0))
            {
                bs_pm.Write13_gm("/ColorSpace << ");
                list = pageInfo_pm.SpotColors_gm;
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }
                list = pageInfo_pm.PatternColors_gm;
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }

                bs_pm.Write13_gm(">>");
            }
            list = pageInfo_pm.Shadings_gm;
            if (list.Size_gm > 0)
            {
                bs_pm.Write13_gm("/Shading << ");
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }
                bs_pm.Write13_gm(">>");
            }
            // Shading patterns and tiling patterns share one /Pattern dictionary.
            if ((pageInfo_pm.ShadingPatterns_gm.Size_gm > 0) ||
                (pageInfo_pm.TilingPatterns_gm.Size_gm > 0))
            {
                bs_pm.Write13_gm("/Pattern << ");
                list = pageInfo_pm.ShadingPatterns_gm;
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }
                list = pageInfo_pm.TilingPatterns_gm;
                for (int cnt = 0; cnt < list.Size_gm; cnt++)
                {
                    ext = list[cnt];
                    bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                        ext.NameRef_gm, ext.objIndex_gm));
                }
                bs_pm.Write13_gm(">>");
            }
            // Closes the /Resources dictionary opened at the start.
            bs_pm.Write13_gm(">>");
        }
        /// <summary>
        /// Maps a named paper size to width and height in points. Any value not listed falls
        /// through to 720 by 1008. Ledger is the only entry whose width exceeds its height.
        /// </summary>
        private static void SetPageSize_pm(PageSize pagesize_pm,
            out float width_pm, out float height_pm)
        {
            if (pagesize_pm == PageSize.A0)
            {
                width_pm = ((2380f));
                height_pm = ((3368f));
                return;
            }
            if (pagesize_pm == PageSize.A1)
            {
                width_pm = ((1684f));
                height_pm = ((2380f));
                return;
            }
            if (pagesize_pm == PageSize.A2)
            {
                width_pm = ((1190f));
                height_pm = ((1684f));
                return;
            }
            if (pagesize_pm == PageSize.A3)
            {
                width_pm = ((842f));
                height_pm = ((1190f));
                return;
            }
            if (pagesize_pm == PageSize.A4)
            {
                width_pm = ((595f));
                height_pm = ((842f));
                return;
            }
            if (pagesize_pm == PageSize.A5)
            {
                width_pm = ((420f));
                height_pm = ((595f));
                return;
            }
            if (pagesize_pm == PageSize.B4)
            {
                width_pm = ((729f));
                height_pm = ((1032f));
                return;
            }
            if (pagesize_pm == PageSize.B5)
            {
                width_pm = ((516f));
                height_pm = ((729f));
                return;
            }
            if (pagesize_pm == PageSize.Letter)
            {
                width_pm = ((612f));
                height_pm = ((792f));
                return;
            }
            if (pagesize_pm == PageSize.Legal)
            {
                width_pm = ((612f));
                height_pm = ((1008f));
                return;
            }
            if (pagesize_pm == PageSize.Tabloid)
            {
                width_pm = ((792f));
                height_pm = ((1224f));
                return;
            }
            if (pagesize_pm == PageSize.Ledger)
            {
                width_pm = ((1224f));
                height_pm = ((792f));
                return;
            }
            if (pagesize_pm == PageSize.Statement)
            {
                width_pm = ((396f));
                height_pm = ((612f));
                return;
            }
            if (pagesize_pm == PageSize.Executive)
            {
                width_pm = ((540f));
                height_pm = ((720f));
                return;
            }
            if (pagesize_pm == PageSize.Folio)
            {
                width_pm = ((612f));
                height_pm = ((936f));
                return;
            }
            if (pagesize_pm == PageSize.Quarto)
            {
                width_pm = ((610f));
                height_pm = ((780f));
                return;
            }
            width_pm = ((720f));
            height_pm = ((1008f));
            return;
        }
        /// <summary>
        /// Converts the rotation enum to degrees for /Rotate; unknown values yield 0.
        /// </summary>
        private static int GetPageRotate_pm(PageRotate pageRotate_pm)
        {
            int val = 0;
            if (pageRotate_pm == PageRotate.Angle0)
            {
                val = 0;
            }
            else
            {
                if (pageRotate_pm == PageRotate.Angle90)
                {
                    val = 90;
                }
                else
                {
                    if (pageRotate_pm == PageRotate.Angle180)
                    {
                        val = 180;
                    }
                    else
                    {
                        if (pageRotate_pm == PageRotate.Angle270)
                        {
                            val = 270;
                        }
                    }
                }
            }
            return val;
        }
        /// <summary>
        /// Width and height are replaced even when the page is no longer new, but the four boxes
        /// are stored only while it is new.
        /// </summary>
        public void SetPageBoundaries(float pageWidth, float pageHeight,
            RectangleF bleedBox, RectangleF trimBox, RectangleF artBox, RectangleF cropBox)
        {
            _width_pm = pageWidth;
            _height_pm = pageHeight;
            if (this.IsNew)
            {
                if (this._pageBoundaries_pm == null)
                {
                    this._pageBoundaries_pm = new PageBoundaries_gm();
                }
                this._pageBoundaries_pm.BleedBox_gm = bleedBox;
                this._pageBoundaries_pm.TrimBox_gm = trimBox;
                this._pageBoundaries_pm.ArtBox_gm = artBox;
                this._pageBoundaries_pm.CropBox_gm = cropBox;
            }
        }
        public override bool IsModified
        {
            get
            {
                // Latches to true as soon as the graphics hold any element, so once flagged the
                // page stays modified until the setter clears it.
                if (!this._modified_gm)
                {
                    if (g_pm.GetElements(false).Count > 0
                        || g_pm.GetElements(true).Count > 0)
                    {
                        this._modified_gm = true;
                    }
                }
                return _modified_gm;
            }
            set
            {
                this._modified_gm = value;
                // Propagates the flag to the template object when one is attached.
                if (this._template_pm != null)
                {
                    this._template_pm.IsModified = value;
                }
            }
        }
        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            // A closed page is never written again.
            if (!this.IsClosed)
            {
                // New pages are numbered and written into the given stream here.
                if (this._isNew_gm)
                {
                    this.Register_gm(doc_gm);
                    this.Write_gm(ref bs_pm);
                }
                else
                {
                    if (this.IsModified)
                    {
                    }
                }
                // Marked closed whichever branch ran.
                this.closed_gm = true;
            }
        }
        /// <summary>
        /// Merges another graphics surface into this page. A null or empty surface is ignored. If
        /// the page already has elements, the incoming overlay and non-overlay lists are inserted
        /// at index 0 of the matching existing lists, so they are generated before the page's own
        /// elements. If the page has none, the incoming surface replaces the page's graphics
        /// outright.
        /// </summary>
        internal void SetGraphics_gm(PDFGraphics g)
        {
            if (g == null)
                return;
            GraphicsElements overList = g.GetElements(true);
            GraphicsElements underList = g.GetElements(false);
            if ((overList.Count == 0) && (underList.Count == 0))
            {
                return;
            }
            if (this.g_pm != null)
            {
                GraphicsElements overList2 = g_pm.GetElements(true);
                GraphicsElements underList2 = g_pm.GetElements(false);
                if ((overList2.Count > 0) || (underList2.Count > 0))
                {
                    if (overList.Count > 0)
                    {
                        overList2.Insert(overList, 0);
                    }
                    if (underList.Count > 0)
                    {
                        underList2.Insert(underList, 0);
                    }
                }
                else
                {
                    this.g_pm = g;
                }
            }
            else
            {
                this.g_pm = g;
            }
        }
        /// <summary>
        /// Renders one report page into the content stream in a fixed order: non-overlay watermark,
        /// page header, page footer, body sections, then overlay watermark. Header and footer each
        /// start their row tracking at 0. Body sections share one running lastSectionRow, so each
        /// section sees where the previous one ended.
        /// </summary>
        private static void Render_pm(float left_pm, float top_pm, float width_pm, ref Page page_pm,
                                    ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm, ref PdfWatermark pdfWM_pm)
        {
            // Watermarks are drawn only when the page asks for them and a watermark object exists.
            if (page_pm.ShowWaterMark && pdfWM_pm != null)
            {
                if (pdfWM_pm.wMark.Visible && !pdfWM_pm.wMark.IsOverlay)
                {
                    pdfWM_pm.Draw(ref info_pm, ref cs_pm);
                }
            }

            SectionContext section = new SectionContext();
            page_pm.PageHeaderContext(ref section);
            float lastSectionRow = 0;

            if (page_pm.PageHeaderContext(ref section) && section.Visible)
            {
                lastSectionRow = 0;
                RenderSection_pm(left_pm, top_pm, width_pm,
                    ref lastSectionRow, section, ref info_pm, ref cs_pm);
            }

            if (page_pm.PageFooterContext(ref section) && section.Visible)
            {
                lastSectionRow = 0;
                RenderSection_pm(left_pm, top_pm, width_pm,
                    ref lastSectionRow, section, ref info_pm, ref cs_pm);
            }

            lastSectionRow = 0;
            // Hidden sections, and indexes for which no context is returned, are skipped without
            // updating lastSectionRow.
            for (int cnt = 0; cnt < page_pm.SectionCount; cnt++)
            {

                if (page_pm.SectionContext(ref section, cnt))
                {
                    if (section.Visible)
                    {
                        RenderSection_pm(left_pm, top_pm, width_pm,
                            ref lastSectionRow, section, ref info_pm, ref cs_pm);
                    }
                }
            }
            // Drawn last so an overlay watermark paints over all section content.
            if (page_pm.ShowWaterMark && pdfWM_pm != null)
            {
                if (pdfWM_pm.wMark.Visible && pdfWM_pm.wMark.IsOverlay)
                {
                    pdfWM_pm.Draw(ref info_pm, ref cs_pm);
                }
            }
        }
        /// <summary>
        /// Draws one section. Its Top and Height are in inches and are converted to points, so Top
        /// = 1.5 adds 108 to top_pm. On entry lastRowY holds the previous section's bottom; on exit
        /// it holds this section's bottom. All state changes, including the clip, sit between
        /// SaveState and RestoreState, so they do not leak into the next section.
        /// </summary>
        private static void RenderSection_pm(float left_pm, float top_pm, float width_pm,
                   ref float lastRowY, SectionContext section_pm,
                   ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
        {
            float tmp = lastRowY;
            ControlContext control = new ControlContext();
            top_pm = top_pm + (section_pm.Top * 72f);
            float sheight = section_pm.Height * 72f;

            // Saved before the fill and clip so that RestoreState at the end undoes the section
            // clip.
            GraphicsElement.SaveState_gm(ref info_pm, ref cs_pm);

            lastRowY = top_pm + sheight;
            if (section_pm.BackColor != Color.Transparent)
            {
                GraphicsElement.DrawRectFill_gm(left_pm, top_pm,
                    width_pm, sheight,
                    new RGBColor(section_pm.BackColor),
                    ref info_pm, ref cs_pm);
            }

            // The previous bottom row is kept only for sections printed at the bottom that start
            // below it. For example, a previous row at 300 and a section top of 400 give a
            // positive gap.
            bool isBottom = (section_pm.PrintAtBottom && ((top_pm - tmp) > 0));

            for (int cnt = 0; cnt < section_pm.CrossSectionControlCount; cnt++)
            {

                if (section_pm.GetCrossSectionControlContext(ref control, cnt))
                {
                    if (control.Visible)
                    {
                        // tmp keeps the previous row only for bottom-printed sections when the
                        // control is a segment vertex or a CrossSectionBox; every other control is
                        // drawn with an offset of 0.
                        if (!isBottom || ((control.Vertex_zm != CrossSectionVertex_zm.Segment) &&
                            (control.ControlType != ControlType.CrossSectionBox)))
                        {
                            tmp = 0;
                        }
                        // Cross-section controls are drawn before the clip is set, so they are not
                        // limited to this section's rectangle.
                        CrossSection.Draw(left_pm, top_pm, tmp, control, ref info_pm, ref cs_pm);
                    }
                }
            }
            // The clip rectangle's y is flipped into PDF space with the page-info inversion before
            // the controls are drawn.
            GraphicsElement.ClipRect_gm(cs_pm, left_pm, info_pm.InvertY_gm(top_pm),
                width_pm, sheight);

            for (int cnt = 0; cnt < section_pm.Count; cnt++)
            {
                // The metafile flag is passed through so the context is prepared the way
                // RichTextBox drawing expects.
                if (section_pm.GetControlContext(ref control, cnt, RichTextBox.UseMetafile_gm))
                {
                    if (control.Visible)
                    {
                        // Dispatches on control type; types not listed here are skipped.
                        if ((control.ControlType == ControlType.TextBox) ||
                            (control.ControlType == ControlType.ExpressionBox))
                        {
                            TextBox.Draw(left_pm, top_pm, control, ref info_pm, ref cs_pm);
                        }
                        else if (control.ControlType == ControlType.Line)
                        {
                            Line.Draw(left_pm, top_pm, control, ref info_pm, ref cs_pm);
                        }
                        else if (control.ControlType == ControlType.Shape)
                        {
                            Shape.Draw(left_pm, top_pm, control, ref info_pm, ref cs_pm);
                        }
                        else if (control.ControlType == ControlType.ImageBox ||
                            control.ControlType == ControlType.PictureBox
                            || control.ControlType == ControlType.ChartBox)
                        {
                            ImageBox.Draw(left_pm, top_pm, control, ref info_pm, ref cs_pm);
                        }
                        else if (control.ControlType == ControlType.CheckBox)
                        {
                            CheckBox.Draw(left_pm, top_pm, control, ref info_pm, ref cs_pm);
                        }
                        else if (control.ControlType == ControlType.RichTextBox)
                        {
                            RichTextBox.Draw(left_pm, top_pm, control, ref info_pm, ref cs_pm);
                        }
                        else if (control.ControlType == ControlType.SubReportBox)
                        {
                            // Subreports recurse back into RenderSection_pm through RenderSR_pm.
                            RenderSR_pm(left_pm, top_pm, control, ref info_pm, ref cs_pm);
                        }
                    }
                }
            }

            GraphicsElement.RestoreState_gm(ref info_pm, ref cs_pm);
        }
        /// <summary>
        /// Renders a subreport control's child sections inside the control's rectangle. The
        /// position and size in inches are converted to points and offset from the parent section's
        /// origin. Output is clipped to that area, and the child sections keep their own row
        /// tracking starting at 0.
        /// </summary>
        private static void RenderSR_pm(float left_pm, float top_pm,
            ControlContext control_pm,
            ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
        {
            SectionContext section = new SectionContext();
            left_pm = left_pm + (control_pm.X * 72f);
            top_pm = top_pm + (control_pm.Y * 72f);
            float width = control_pm.Width * 72f;
            float height = control_pm.Height * 72f;

            // Save and restore bracket the clip so it applies only to this subreport's children.
            GraphicsElement.SaveState_gm(ref info_pm, ref cs_pm);
            GraphicsElement.ClipRect_gm(cs_pm, left_pm,
                info_pm.InvertY_gm(top_pm), width, height);

            float lastSectionRow = 0;
            for (int cnt = 0; cnt < control_pm.ChildSectionCount; cnt++)
            {
                if (control_pm.ChildSectionContext(section, cnt))
                {
                    if (section.Visible)
                    {
                        RenderSection_pm(left_pm, top_pm, width,
                            ref lastSectionRow, section,
                            ref info_pm, ref cs_pm);
                    }
                }
            }
            GraphicsElement.RestoreState_gm(ref info_pm, ref cs_pm);
        }
        /// <summary>
        /// Looks up the paper size in inches and converts it to points; 8.5 by 11 inches becomes
        /// 612 by 792.
        /// </summary>
        private static void SetPageSize_pm(System.Drawing.Printing.PaperKind paperkind_pm, out float width_pm, out float height_pm)
        {
            PageSettings.PaperInfo paperinfo_pm = PageSettings.PaperInfos[paperkind_pm];
            SizeF sz = paperinfo_pm.SizeInInch;
            width_pm = sz.Width * 72f;
            height_pm = sz.Height * 72f;
            return;
        }
        /// <summary>
        /// Prepares the page for report rendering with sizes in points. The visible width is the
        /// page width minus both margins, capped at the report width. For example, 612 - 36 - 36 =
        /// 540, and a report width of 500 lowers it to 500. The right margin is not kept after this
        /// call.
        /// </summary>
        internal void Initialize(
            float pagewidth_pm,
            float pageheight_pm,
            float leftmargin_pm,
            float rightmargin_pm,
            float reportwidth_pm)
        {
            _width_pm = pagewidth_pm;
            _height_pm = pageheight_pm;
            _mLeft_pm = leftmargin_pm;
            float mRight = rightmargin_pm;
            _angle_pm = PageRotate.Angle0;
            this._visiblewidth_pm = _width_pm - _mLeft_pm - mRight;
            if (reportwidth_pm < _visiblewidth_pm)
            {
                this._visiblewidth_pm = reportwidth_pm;
            }
        }
        /// <summary>
        /// Renders a report page and writes it, returning the page's object number. Unlike
        /// Register_gm, it reserves two fresh numbers on every call without checking objIndex_gm,
        /// and it always passes hasCont as true, so a compressed content stream is written even
        /// when nothing was drawn.
        /// </summary>
        internal int Write_gm(ref Page page, ref BufferStream_gm bs_pm)
        {
            objIndex_gm = doc_gm.RegisterNewObject_gm();
            doc_gm.RegisterNewObject_gm();

            DocInfo_gm docInfo_pm = doc_gm.docInfo_gm;
            ContentStream_gm cont = new ContentStream_gm();
            PageInfo_gm info = new PageInfo_gm(this, g_pm, ref docInfo_pm);

            // Content starts at the left margin and the top of the page and is limited to the
            // visible width computed by Initialize.
            Render_pm(this._mLeft_pm, 0, this._visiblewidth_pm, ref page, ref info,
               ref cont, ref this.PdfWMark);

            Write_pm(ref bs_pm, ref cont, ref info, true);
            return this.objIndex_gm;
        }
    }
}
