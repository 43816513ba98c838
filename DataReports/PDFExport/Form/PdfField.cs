/*
 * Provides the shared base for interactive PDF form fields: it keeps a field's flags, colors,
 * border, padding, font and alignment, and turns them into PDF output. A field is new when it is
 * built without a template and loaded when it is built with one. Many setters only take effect on
 * new fields, and only new fields are written when Close_gm runs. Close_gm first raises the
 * padding with CheckPad_gm and then writes the field. GetTextAppreanceStream_gm builds a text
 * appearance in order: rotation transform, background and border from DrawBorder_gm, clip, font
 * and color, then the text lines. WriteAppStream_gm wraps a finished content stream as a form
 * XObject object, and IsModified pushes changes up through Parent_gm and template_gm.
 */
using System;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport.Form
{
    /// <summary>
    /// PdfField base class.
    /// </summary>
    public abstract class PdfField : PdfAnnotBase
    {
        #region Constants
        /// <summary>
        /// Bit masks for the field flags. The flag setters below clear a bit by casting the bitwise
        /// complement of one of these Int32 values to FieldFlags_gm, so each value must equal the
        /// matching enum bit.
        /// </summary>
        internal static Int32 Comb_FF_gm = 0x1000000;
        internal static Int32 Combo_FF_gm = 0x20000;
        internal static Int32 CommitOnSelChange_FF_gm = 0x4000000;
        internal static Int32 Default_FF_gm = 0;
        internal static Int32 DoNotScroll_FF_gm = 0x800000;
        internal static Int32 DoNotSpellCheck_FF_gm = 0x400000;
        internal static Int32 Edit_FF_gm = 0x40000;
        internal static Int32 FileSelect_FF_gm = 0x100000;
        internal static Int32 Multiline_FF_gm = 0x1000;
        internal static Int32 MultiSelect_FF_gm = 0x200000;
        internal static Int32 NoExport_FF_gm = 4;
        internal static Int32 NoToggleToOff_FF_gm = 0x4000;
        internal static Int32 Password_FF_gm = 0x2000;
        internal static Int32 PushButton_FF_gm = 0x10000;
        internal static Int32 Radio_FF_gm = 0x8000;
        /// <summary>
        /// RadiosInUnion and RichText share one bit value. PDF field flag bits are read according
        /// to the field type, so the same bit serves radio groups and text fields.
        /// </summary>
        internal static Int32 RadiosInUnion_FF_gm = 0x2000000;
        internal static Int32 ReadOnly_FF_gm = 1;
        internal static Int32 Required_FF_gm = 2;
        internal static Int32 RichText_FF_gm = 0x2000000;
        internal static Int32 Sort_FF_gm = 0x80000;
        #endregion

        #region Members
        private String _defaultValue_pm;
        private String _tooltip_pm;
        private String _value_pm;
        private System.Drawing.RectangleF _bounds_pm;
        private PDFColor _forecolor_pm;
        private PDFColor _backcolor_pm;
        private PDFColor _bordercolor_pm;
        private FieldBorderStyle _borderstyle_pm;
        private Int32 _borderwidth_pm;
        /// <summary>
        /// When this is null or empty, WriteNewBS_gm writes no dash entry and DrawBorder_gm falls
        /// back to a dash array of {3} for dashed borders.
        /// </summary>
        private Int32[] _borderDashArray_pm;
        internal PDFPage Page_gm;

        /// <summary>
        /// Created empty by the constructor. GetAddAction_gm and WriteAddAction_gm both walk it and
        /// skip null entries.
        /// </summary>
        private AdditionalActions _addActions_pm;
        /// <summary>
        /// Bit set read and changed by Export, ReadOnly and Required.
        /// </summary>
        internal FieldFlags_gm fieldFlags_gm;
        internal PdfFields Kids_gm;
        internal String DA_gm;
        internal Int32 maxlength_gm = 0;
        internal TextAlignment txtalign_gm = TextAlignment.Left;
        internal Boolean isRightToLeft_gm = false;
        /// <summary>
        /// Used for the Tf operator and the /Font resource. GetDA_gm stores back whatever font
        /// SetFont_gm returns.
        /// </summary>
        internal PDFFont font_gm;
        internal Single fontsize_gm = 0f;
        /// <summary>
        /// IsModified walks this chain upward so that every ancestor is marked changed.
        /// </summary>
        internal PdfField Parent_gm;
        /// <summary>
        /// Also marked modified whenever this field is marked modified.
        /// </summary>
        internal PdfObject template_gm;
        internal Boolean isIntialized_gm = false;

        #endregion

        #region Properties :: Protected
        /// <summary>
        /// Each subclass supplies its own value; PdfFieldGroup returns null.
        /// </summary>
        internal abstract String FieldType_gm { get; }
        #endregion

        #region Properties :: Public
        /// <summary>
        /// Gets or sets the default value for this field.
        /// </summary>
        public String DefaultValue
        {
            // A loaded field always reports an empty string, and its setter ignores the value, so
            // a default set on a loaded field is dropped without notice.
            get
            {
                if (_isNew_gm && _defaultValue_pm != null)
                    return _defaultValue_pm;
                return String.Empty;
            }
            set
            {
                if (_isNew_gm)
                    _defaultValue_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets the tooltip text.
        /// </summary>
        public String ToolTip
        {
            get
            {
                // Works like DefaultValue: stored and returned only for new fields.
                if (_isNew_gm && _tooltip_pm != null)
                    return _tooltip_pm;
                return String.Empty;
            }
            set
            {
                if (_isNew_gm)
                    _tooltip_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the field can be exported
        /// </summary>
        public Boolean Export
        {
            get
            {
                // The flag is inverted: Export is true when the NoExport bit is clear.
                return (fieldFlags_gm & FieldFlags_gm.NoExport) == 0;
            }
            set
            {
                // False sets the bit. True ANDs with the complement of 4, for example flags 7 & ~4
                // = 3, which clears only that bit.
                if (!value)
                    fieldFlags_gm |= FieldFlags_gm.NoExport;
                else
                    fieldFlags_gm &= (FieldFlags_gm)(~NoExport_FF_gm);
                // Only loaded fields are marked changed, because new fields are written in full by
                // Close_gm anyway.
                if (!_isNew_gm)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets whether the field is read-only
        /// </summary>
        public Boolean ReadOnly
        {
            get
            {
                return (fieldFlags_gm & FieldFlags_gm.ReadOnly) != 0;
            }
            set
            {
                // Set or clear the ReadOnly bit, keeping every other bit as it was.
                if (value)
                    fieldFlags_gm |= FieldFlags_gm.ReadOnly;
                else
                    fieldFlags_gm &= (FieldFlags_gm)(~ReadOnly_FF_gm);
                if (!_isNew_gm)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets whether the field is required
        /// </summary>
        public Boolean Required
        {
            get
            {
                return (fieldFlags_gm & FieldFlags_gm.Required) != 0;
            }
            set
            {
                // Same pattern for the Required bit.
                if (value)
                    fieldFlags_gm |= FieldFlags_gm.Required;
                else
                    fieldFlags_gm &= (FieldFlags_gm)(~Required_FF_gm);
                if (!_isNew_gm)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets whether the content of the field is laid out right to left
        /// </summary>
        public Boolean RightToLeft
        {
            get
            {
                return isRightToLeft_gm;
            }
            set
            {
                // GetTextAppreanceStream_gm combines this with detection on the text itself, so
                // text content alone can still switch a field to right-to-left layout.
                isRightToLeft_gm = value;
                if (!_isNew_gm)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets the background color to fill the button face with
        /// </summary>
        public PDFColor Backcolor
        {
            get
            {
                return _backcolor_pm;
            }
            set
            {
                // Unlike the flag setters, the color and border setters do not mark the field
                // modified.
                _backcolor_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets the foreground color used for the text
        /// </summary>
        public PDFColor Forecolor
        {
            get
            {
                return _forecolor_pm;
            }
            set
            {
                _forecolor_pm = value;
            }
        }
        /// <summary>
        /// Gets the additional action collection.
        /// </summary>
        public AdditionalActions AdditionalActions
        {
            get
            {
                // Returns the live collection, so actions added here are the ones GetAddAction_gm
                // references.
                return _addActions_pm;
            }
        }
        /// <summary>
        /// Gets or sets the length of padding.
        /// </summary>
        public Single Pad
        {
            get
            {
                // CheckPad_gm may raise this value so that text starts inside a visible border.
                return _pad_pm;
            }
            set
            {
                _pad_pm = value;
            }
        }

        private Single _pad_pm = 1;
        /// <summary>
        /// Gets or sets the length of line spacing. 
        /// </summary>
        public Single LineSpace
        {
            get
            {
                // Added to the font size when stepping down between lines on the single-line
                // drawing path.
                return _linespace_pm;
            }
            set
            {
                _linespace_pm = value;
            }
        }

        private Single _linespace_pm = 0f;

        /// <summary>
        /// Gets or sets the length of character spacing. 
        /// </summary>
        public Single CharSpace
        {
            get
            {
                // Emitted as a Tc operator only when positive, and also counted in the width used
                // for right and center alignment.
                return _charspace_pm;
            }
            set
            {
                _charspace_pm = value;
            }
        }

        private Single _charspace_pm = 0f;

        /// <summary>
        /// Gets the PdfField array for child fields.
        /// </summary>
        public PdfFields Kids
        {
            get
            {
                return Kids_gm;
            }
        }
        /// <summary>
        /// Gets or sets the view rotation angle of page.
        /// </summary>
        public PageRotate Rotation
        {
            get
            {
                // Read by SetRotateTransform_gm when the appearance stream is built.
                return _pageRotate_pm;
            }
            set
            {
                _pageRotate_pm = value;
            }
        }

        private PageRotate _pageRotate_pm;
        /// <summary>
        /// Gets the PDF page this field belongs to.
        /// </summary>
        public PDFPage Page
        {
            get
            {
                return Page_gm;
            }
        }
        /// <summary>
        /// Gets or sets the font for this field.
        /// </summary>
        public abstract PDFFont Font { get; set; }
        /// <summary>
        /// Gets or sets the font size for this field
        /// </summary>
        public abstract Single FontSize { get; set; }
        /// <summary>
        /// Gets or sets the text value for this field
        /// </summary>
        public virtual String Value
        {
            get
            {
                // A null value is replaced with an empty string here, so the getter never returns
                // null, even after null is assigned.
                if (_value_pm == null) _value_pm = String.Empty;
                return _value_pm;
            }
            set
            {
                _value_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets the bounds of this field
        /// </summary>
        public virtual System.Drawing.RectangleF Bounds
        {
            get
            {
                return _bounds_pm;
            }
            set
            {
                // Only new fields accept bounds here. A loaded field keeps its existing rectangle.
                if (_isNew_gm)
                    _bounds_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        public virtual FieldBorderStyle BorderStyle
        {
            get
            {
                return _borderstyle_pm;
            }
            set
            {
                _borderstyle_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public virtual PDFColor BorderColor
        {
            get
            {
                return _bordercolor_pm;
            }
            set
            {
                _bordercolor_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets the border width.
        /// </summary>
        public virtual Int32 BorderWidth
        {
            get
            {
                return _borderwidth_pm;
            }
            set
            {
                // A width of 0 turns off the border in both WriteNewBS_gm and DrawBorder_gm, and
                // CheckPad_gm then leaves the padding alone.
                _borderwidth_pm = value;
            }
        }
        /// <summary>
        /// Gets and sets the border dash array.
        /// </summary>
        /// <returns>Returns the border dash array.</returns>
        public virtual Int32[] BorderDashArray
        {
            get
            {
                return _borderDashArray_pm;
            }
            set
            {
                _borderDashArray_pm = value;
            }
        }
        /// <summary>
        /// Gets or sets the text alignment.
        /// </summary>
        public virtual TextAlignment TextAlign
        {
            get
            {
                return txtalign_gm;
            }
            set
            {
                txtalign_gm = value;
            }
        }
        #endregion

        #region Methods :: Abstract
        /// <summary>
        /// Subclass hook; PdfFieldGroup implements it as a no-op.
        /// </summary>
        internal abstract void RegisterText_gm();
        /// <summary>
        /// Subclass entry point for writing the appearance. The concrete overload below takes a
        /// ready content stream.
        /// </summary>
        internal abstract void WriteAppStream_gm(Int32 objIdx_pm, Encryptor_gm e, ref BufferStream_gm bs_pm);
        #endregion

        #region Constructors :: Internal
        /// <summary>
        /// The template argument only decides whether the field counts as new or loaded; this
        /// constructor does not store it in template_gm.
        /// </summary>
        internal PdfField(PDFPage page, DocumentBase doc, PdfObject template)
        {
            Page_gm = page;
            doc_gm = doc;
            _forecolor_pm = PDFColor.Black; // default
            _backcolor_pm = PDFColor.Transparent;
            _borderstyle_pm = FieldBorderStyle.Inset;
            _borderwidth_pm = 1;
            _addActions_pm = new AdditionalActions();
            if (template != null)
            {
                _isNew_gm = false;
            }
            else
            {
                _isNew_gm = true;
                // Only new fields get a default light border color. Loaded fields keep a null
                // border color, which suppresses border drawing, the /BC entry and padding growth.
                _bordercolor_pm = new RGBColor(0xF0, 0xF0, 0xF0);
            }
            // Children get this field as their owner.
            Kids_gm = new PdfFields(this);
            // Repeats the field initializers, so these values hold no matter what the initializers
            // say.
            _pad_pm = 1f;
            _linespace_pm = 0f;
            isRightToLeft_gm = false;
        }
        #endregion

        #region Methods :: Internal
        internal virtual void Intialize_gm()
        {
            isIntialized_gm = true;
        }
        /// <summary>
        /// Raises the padding, and never lowers it, so the text clears the border. Inset and
        /// Beveled count the width twice for their 3D band. Example: Inset with width 1 gives 1*2+1
        /// = 3, so a padding of 1 becomes 3; Solid with width 2 gives 3. Nothing changes when the
        /// border is not drawn.
        /// </summary>
        internal void CheckPad_gm()
        {
            if (_bordercolor_pm != null && _bordercolor_pm != PDFColor.Transparent && _borderwidth_pm > 0 && _borderstyle_pm != FieldBorderStyle.Plain)
            {
                Int32 cnt = (_borderstyle_pm == FieldBorderStyle.Inset || _borderstyle_pm == FieldBorderStyle.Beveled) ? 2 : 1;
                Single borderWidth = _borderwidth_pm * cnt + 1;
                if (_pad_pm < borderWidth)
                    _pad_pm = borderWidth;
            }
        }
        #endregion

        /// <summary>
        /// A positive objIndex_gm means the field already has an object number, so repeated calls
        /// register it only once.
        /// </summary>
        internal override void Register_gm(DocumentBase doc)
        {
            CheckDocument_gm(doc);
            if (objIndex_gm > 0) return;
            objIndex_gm = doc_gm.RegisterNewObject_gm();
        }
        /// <summary>
        /// Only true is stored, so the modified flag cannot be cleared through this setter.
        /// </summary>
        public override Boolean IsModified
        {
            get
            {
                return _modified_gm;
            }
            set
            {
                if (value)
                {
                    _modified_gm = value;
                    if (template_gm != null)
                        template_gm.IsModified = value;
                    // Each parent's own setter also walks its parents and its template, so higher
                    // ancestors are visited more than once. The result is the same, since every
                    // write sets true.
                    PdfField p = Parent_gm;
                    while (p != null)
                    {
                        p.IsModified = true;
                        p = p.Parent_gm;
                    }
                }
            }
        }
        /// <summary>
        /// Repeated calls do nothing after the first. The padding is settled before writing, and a
        /// loaded field is only marked closed, without being written.
        /// </summary>
        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            if (IsClosed) return;
            CheckPad_gm();
            if (_isNew_gm)
                Write_gm(ref bs_pm);
            closed_gm = true;
        }

        /// <summary>
        /// Writes the /MK dictionary with background and border colors, omitting each one that is
        /// null or transparent. If both are omitted, the dictionary is empty.
        /// </summary>
        internal void WriteNewMK_gm(ref BufferStream_gm bs_pm, Encryptor_gm e)
        {
            bs_pm.Write_gm(String.Format("/{0} <<", PdfKey.MK));
            if (_backcolor_pm != null && _backcolor_pm != PDFColor.Transparent)
            {
                bs_pm.Write_gm(String.Format("/{0} ", PdfKey.BG));
                GetMKColor_gm(_backcolor_pm).ToPdf_gm(ref bs_pm, ref e);
            }
            if (_bordercolor_pm != null && _bordercolor_pm != PDFColor.Transparent)
            {
                bs_pm.Write_gm(String.Format("/{0} ", PdfKey.BC));
                GetMKColor_gm(_bordercolor_pm).ToPdf_gm(ref bs_pm, ref e);
            }
            bs_pm.Write13_gm(">>");
        }
        /// <summary>
        /// Writes a border width of 0 when the border is off. Otherwise it writes the width, the
        /// style key and, when present, the dash array.
        /// </summary>
        internal void WriteNewBS_gm(ref BufferStream_gm bs_pm, Encryptor_gm e)
        {
            bs_pm.Write_gm(String.Format("/{0} <<", PdfKey.BS));
            if (_bordercolor_pm == null || _borderstyle_pm == FieldBorderStyle.Plain || _borderwidth_pm == 0)
            {
                bs_pm.Write_gm(String.Format("/{0} 0 ", PdfKey.W));
            }
            else
            {
                bs_pm.Write_gm(String.Format("/{0} {1} ", PdfKey.W, _borderwidth_pm));
                bs_pm.Write_gm(String.Format("/{0} /{1} ", PdfKey.S, GetBorderStyleKey_pm(_borderstyle_pm)));
                if (_borderDashArray_pm != null && _borderDashArray_pm.Length != 0)
                {
                    bs_pm.Write_gm(String.Format("/{0} [", PdfKey.D));
                    for (Int32 i = 0; i < _borderDashArray_pm.Length; i++)
                        bs_pm.Write_gm(Converter_gm.ToString_gm(_borderDashArray_pm[i]) + " ");
                    bs_pm.Write_gm("]");
                }
            }
            bs_pm.Write13_gm(">>");
        }

        /// <summary>
        /// Builds the /AA dictionary as indirect references and returns null when there are no
        /// actions, so callers must handle null. Each action is registered before its object number
        /// is read, so the reference uses the assigned number.
        /// </summary>
        internal String GetAddAction_gm()
        {
            if (_addActions_pm.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("/AA << ");
                for (Int32 i = 0; i < _addActions_pm.Count; i++)
                {
                    AdditionalAction addAction = _addActions_pm[i];
                    if (addAction != null)
                    {
                        addAction.Register_gm(doc_gm);
                        // The trigger event becomes the key name and the action's object number
                        // becomes the reference.
                        sb.Append(String.Format("/{0} {1} 0 R ", addAction.triggerEvent_gm, addAction.action_gm.objIndex_gm));
                    }
                }
                sb.Append(">>");
                return sb.ToString();
            }
            return null;
        }

        /// <summary>
        /// Writes the object for each non-null action whose reference GetAddAction_gm produced.
        /// </summary>
        internal void WriteAddAction_gm(ref BufferStream_gm bs_pm)
        {
            for (Int32 i = 0; i < _addActions_pm.Count; i++)
            {
                AdditionalAction addAction = _addActions_pm[i];
                if (addAction != null)
                {
                    addAction.Write_gm(ref bs_pm);
                }
            }
        }

        /// <summary>
        /// Shrinks a rectangle evenly on all sides. For example, (0,0,100,20) with offset 4 becomes
        /// (2,2,96,16).
        /// </summary>
        private static System.Drawing.RectangleF OffsetRect_pm(System.Drawing.RectangleF rect_pm, Single offset_pm)
        {
            rect_pm.X += offset_pm / 2;
            rect_pm.Y += offset_pm / 2;
            rect_pm.Height -= offset_pm;
            rect_pm.Width -= offset_pm;
            return rect_pm;
        }
        /// <summary>
        /// Builds a default appearance string: font selection from SetFont_gm, a line break, then
        /// the operator for Forecolor.
        /// </summary>
        internal String GetDA_gm(ref PageInfo_gm info_pm)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            font_gm = GraphicsElement.SetFont_gm(font_gm, fontsize_gm, ref info_pm, ref sb);
            sb.Append("\r\n");
            sb.Append(Forecolor.GetPdfInfo_gm(false));
            return sb.ToString();
        }
        /// <summary>
        /// Draws in the appearance's own coordinates, so X and Y are reset to 0. Everything sits
        /// inside q and Q, so color, width and dash changes do not leak into the text that follows.
        /// </summary>
        internal static void DrawBorder_gm(ref ContentStream_gm cs_pm, PdfField field, System.Drawing.RectangleF bound_pm)
        {
            PDFColor backcolor = field._backcolor_pm;
            PDFColor bordercolor = field._bordercolor_pm;
            FieldBorderStyle borderstyle = field._borderstyle_pm;
            Int32 borderwidth = field._borderwidth_pm;
            Int32[] borderDashArray = field._borderDashArray_pm;
            cs_pm.Write13_gm("q ");
            bound_pm.X = 0;
            bound_pm.Y = 0;
            System.Drawing.RectangleF backbound = bound_pm;
            if (backcolor != null && backcolor != PDFColor.Transparent)
            {
                backcolor.Render_gm(ref cs_pm, false);
                // Passes the top edge, which is the height because Y is 0, as the y argument. The
                // stroked rectangle below follows the same convention.
                GraphicsElement.RectTo_gm(cs_pm, backbound.X, backbound.Height + bound_pm.Y, backbound.Width, backbound.Height);
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.fill, false);
            }
            // The early return still writes Q, so the graphics state stays balanced even when only
            // the background is drawn.
            if (borderstyle == FieldBorderStyle.Plain || borderwidth == 0 || bordercolor == null || bordercolor == PDFColor.Transparent)
            {
                cs_pm.Write13_gm("Q");
                return;
            }
            // The underline is stroked at half the width above the bottom so the whole stroke
            // stays inside the box. For example, width 2 gives a line at y = 1 from 0 to Width.
            if (borderstyle == FieldBorderStyle.Underline)
            {
                cs_pm.Write10_gm(String.Format("{0} w", Converter_gm.ToString_gm(borderwidth)));
                bordercolor.Render_gm(ref cs_pm, true);
                GraphicsElement.MoveToPoint_gm(cs_pm, bound_pm.X, borderwidth * 0.5f);
                GraphicsElement.LineTo_gm(cs_pm, bound_pm.X + bound_pm.Width, borderwidth * 0.5f);
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke, false);
            }
            else
            {
                if (borderstyle == FieldBorderStyle.Dashed)
                {
                    // A null dash array falls back to a single entry of 3, which gives equal
                    // dashes and gaps.
                    GraphicsElement.SetDashArray_gm(ref cs_pm, borderDashArray == null ? new Int32[] { 3 } : borderDashArray);
                }
                cs_pm.Write10_gm(String.Format("{0} w", Converter_gm.ToString_gm(borderwidth)));
                // Strokes are centered on the path, so the rectangle is inset by half the width.
                // With width 2 and a 100x20 box, the rectangle starts at x = 1 with top 19 and
                // size 98x18, and the stroke fills the box edge exactly.
                var borderHalf = borderwidth * 0.5f;
                bordercolor.Render_gm(ref cs_pm, true);
                GraphicsElement.RectTo_gm(cs_pm, borderHalf, bound_pm.Height - borderHalf, bound_pm.Width - borderwidth, bound_pm.Height - borderwidth);
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke, false);
                if (borderstyle == FieldBorderStyle.Beveled)
                {
                    /* 3D border by light gray. */
                    PDFColor colorTop = new Grayscale(1f);
                    // The bottom and right band uses the background color darkened by 0.7, or
                    // white when there is no background.
                    PDFColor colorBottom = backcolor != null ? backcolor : PDFColor.White;
                    colorBottom = colorBottom.DarkenColor(0.7f);
                    Draw3DBorder_pm(ref cs_pm, bound_pm, borderwidth, colorTop, colorBottom);
                }
                else if (borderstyle == FieldBorderStyle.Inset)
                {
                    /* 3d border by dark gray. */
                    PDFColor colorTop = new Grayscale(0.5f);
                    // Inset uses darker gray on the top and left than on the bottom and right, the
                    // reverse of Beveled's light top.
                    PDFColor colorBottom = new Grayscale(0.7f);
                    Draw3DBorder_pm(ref cs_pm, bound_pm, borderwidth, colorTop, colorBottom);
                }
            }
            cs_pm.Write13_gm("Q");
        }

        /// <summary>
        /// Fills two polygons in the band between an inset of w and 2w. The first covers the left
        /// and top edges, the second covers the bottom and right edges, and they meet at the
        /// corners. Example with w = 1 in a 100x20 box: the first polygon runs (1,1), (1,19),
        /// (99,19), (98,18), (2,18), (2,2).
        /// </summary>
        private static void Draw3DBorder_pm(ref ContentStream_gm cs_pm,
            System.Drawing.RectangleF bound_pm, Single borderWidth_pm,
            PDFColor colorTop_pm, PDFColor colorBottom_pm)
        {
            colorTop_pm.Render_gm(ref cs_pm, false);
            GraphicsElement.MoveToPoint_gm(cs_pm, borderWidth_pm, borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, borderWidth_pm, bound_pm.Height - borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, bound_pm.Width - borderWidth_pm, bound_pm.Height - borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, bound_pm.Width - 2 * borderWidth_pm, bound_pm.Height - 2 * borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, 2 * borderWidth_pm, bound_pm.Height - 2 * borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, 2 * borderWidth_pm, 2 * borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, borderWidth_pm, borderWidth_pm);
            GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.fill, true);
            colorBottom_pm.Render_gm(ref cs_pm, false);
            GraphicsElement.MoveToPoint_gm(cs_pm, borderWidth_pm, borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, bound_pm.Width - borderWidth_pm, borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, bound_pm.Width - borderWidth_pm, bound_pm.Height - borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, bound_pm.Width - 2 * borderWidth_pm, bound_pm.Height - 2 * borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, bound_pm.Width - 2 * borderWidth_pm, 2 * borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, 2 * borderWidth_pm, 2 * borderWidth_pm);
            GraphicsElement.LineTo_gm(cs_pm, borderWidth_pm, borderWidth_pm);
            GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.fill, true);
        }

        /// <summary>
        /// Swaps width and height and keeps the origin, which gives the box size in the rotated
        /// drawing space.
        /// </summary>
        private static System.Drawing.RectangleF Rotate_pm(System.Drawing.RectangleF bound_pm)
        {
            Single height = bound_pm.Height;
            bound_pm.Height = bound_pm.Width;
            bound_pm.Width = height;
            return bound_pm;
        }
        /// <summary>
        /// Writes a cm matrix that maps drawing in the returned rotated box back onto the unrotated
        /// field box. Example for a 100x20 field at 90 degrees: the returned box is 20x100 and the
        /// matrix is 0 1 -1 0 100 0, so x in 0..20 and y in 0..100 land on 0..100 by 0..20. Angles
        /// not listed write nothing.
        /// </summary>
        internal static System.Drawing.RectangleF SetRotateTransform_gm(ref ContentStream_gm cs_pm, PageRotate rotate_pm, System.Drawing.RectangleF bounds_pm)
        {
            switch (rotate_pm)
            {
                case PageRotate.Angle90:
                    bounds_pm = Rotate_pm(bounds_pm);
                    cs_pm.Write10_gm(String.Format("0 1 -1 0 {0} 0 cm", Converter_gm.ToString_gm(bounds_pm.Height, false)));
                    break;
                case PageRotate.Angle180:
                    cs_pm.Write10_gm(String.Format("-1 0 0 -1 {0} {1} cm", Converter_gm.ToString_gm(bounds_pm.Width, false), Converter_gm.ToString_gm(bounds_pm.Height, false)));
                    break;
                case PageRotate.Angle270:
                    bounds_pm = Rotate_pm(bounds_pm);
                    cs_pm.Write10_gm(String.Format("0 -1 1 0 0 {0} cm", Converter_gm.ToString_gm(bounds_pm.Width, false)));
                    break;
            }
            return bounds_pm;
        }

        /// <summary>
        /// Builds the full text appearance. The pad is settled first, every later position uses the
        /// rotated box, and the stream is compressed at the end when the document asks for it. The
        /// result is meant for the WriteAppStream_gm overload that takes a content stream.
        /// </summary>
        internal static ContentStream_gm GetTextAppreanceStream_gm(PdfField field_pm, String val, Boolean password_pm, Boolean multiline_pm, Boolean vAlign_pm)
        {
            field_pm.CheckPad_gm();
            var bounds_pm = field_pm.Bounds;
            System.Drawing.RectangleF bound_pm;
            PDFFont font_pm = field_pm.font_gm;
            Single fontsize_pm = field_pm.fontsize_gm;
            PDFColor forecolor_pm = field_pm.Forecolor;
            val = Helper_gm.IsNullString_gm(val) == false ? val : String.Empty;
            // The text is split into lines even for single-line fields; each piece is drawn one
            // step lower.
            String[] vals = Helper_gm.SplitNewLine_gm(val);
            ContentStream_gm cs_pm = new ContentStream_gm();
            bound_pm = SetRotateTransform_gm(ref cs_pm, field_pm._pageRotate_pm, bounds_pm);
            DrawBorder_gm(ref cs_pm, field_pm, bound_pm);
            cs_pm.Write13_gm("/Tx BMC ");
            cs_pm.Write13_gm("q ");
            // Clips to the box so text cannot paint outside the field. The q opened just before
            // keeps the clip local.
            cs_pm.Write13_gm(String.Format("0 0 {0} {1} re W n ",
                Converter_gm.ToString_gm(bound_pm.Width, false),
                Converter_gm.ToString_gm(bound_pm.Height, false)));
            cs_pm.Write13_gm(String.Format("/{0} {1} Tf ",
                font_pm.NameRef_gm,
                Converter_gm.ToString_gm(fontsize_pm, false)));
            if (field_pm._charspace_pm > 0f)
                cs_pm.Write13_gm(String.Format("{0} Tc", Converter_gm.ToString_gm(field_pm._charspace_pm, false)));
            cs_pm.Write13_gm(forecolor_pm.GetPdfInfo_gm(false));
            var isRightToLeft_pm = field_pm.isRightToLeft_gm || GraphicsElement.IsRightToLeft_gm(val);
            Single line_px = field_pm.Pad;
            // Places the first baseline below the top by the ascent plus the pad. Example: height
            // 20, ascent 8 and pad 3 give 9.
            Single line_py = bound_pm.Height - font_pm.GetAscent(fontsize_pm) - field_pm.Pad;
            // Multiline text is wrapped by TextBuilder_gm to the width minus the pad on both
            // sides. For example, 100 wide with pad 3 gives 94.
            if (multiline_pm)
            {
                var posX = field_pm.Pad;
                InputInfoList_gm inputs = new InputInfoList_gm();
                TextStyle style = new TextStyle(font_pm, fontsize_pm, forecolor_pm);
                inputs.Add_gm(new InputText_gm(val, style, isRightToLeft_pm));
                TextBuilder_gm builder = new TextBuilder_gm(inputs, 0f, 0f, 0f, 0f, field_pm.txtalign_gm, isRightToLeft_pm);
                var width = bound_pm.Width - 2 * posX;
                builder.Measure_gm(width, style, false, true);
                TextLineList_gm lines = builder.LineList_gm;
                TextBuilder_gm.DrawPlainText_gm(ref cs_pm, ref font_pm, bound_pm.Height, lines, 0, lines.Size_gm, posX, posX, isRightToLeft_pm);
            }
            else
            {
                cs_pm.Write13_gm("BT");

                if (vAlign_pm && !multiline_pm && bound_pm.Height > fontsize_pm)
                {
                    // Moves the baseline down by half of the space left above the descent and the
                    // pad. Example: line_py 9, descent -2 and pad 3 give 9 - (9-2-3)/2 = 7. A
                    // result of 0 or less keeps the top position.
                    var posY = line_py - (line_py - System.Math.Abs(font_pm.GetDescent(fontsize_pm)) - field_pm.Pad) / 2f;
                    if (posY > 0)
                        line_py = posY;
                }

                for (Int32 i = 0; i < vals.Length; i++)
                {
                    // Each later line moves down by the font size plus the line spacing. For
                    // example, size 10 with spacing 2 steps by 12.
                    if (i > 0)
                        line_py -= fontsize_pm + field_pm._linespace_pm;
                    String line = vals[i];
                    String linestr = line;
                    if (Helper_gm.IsNullString_gm(linestr))
                    {
                        // An empty line still emits an empty string, so the Tj operator always
                        // gets an operand.
                        linestr = "()";
                    }
                    else
                    {
                        // A password is masked with the same number of asterisks, and masking
                        // takes precedence over right-to-left reordering.
                        if (password_pm)
                            linestr = new String('*', line.Length);
                        else if (isRightToLeft_pm)
                            linestr = GraphicsElement.SetRightToLeft_gm(ref linestr);
                        if (font_pm != null)
                            linestr = font_pm.ConvertToPDFText_gm(linestr);
                        else
                            linestr = "(" + linestr + ")";
                    }
                    // Left and Justify both start at the pad. With a box 100 wide, text 40 wide
                    // and pad 3, Right gives 57 and Center gives 30. A result below the pad or
                    // beyond the width, such as -1 for text 98 wide aligned right, falls back to
                    // the pad.
                    if (font_pm != null && field_pm.txtalign_gm != TextAlignment.Left && field_pm.txtalign_gm != TextAlignment.Justify)
                    {
                        Single h = field_pm.Pad;
                        Single width = font_pm.GetTextWidth(line, fontsize_pm) + field_pm._charspace_pm * (line.Length - 1);
                        var maxWidth = bound_pm.Width;
                        if (field_pm.txtalign_gm == TextAlignment.Right) // align right.
                        {
                            h = maxWidth - width - field_pm.Pad;
                        }
                        else if (field_pm.txtalign_gm == TextAlignment.Center) // align center.
                        {
                            h = (maxWidth - width) / 2f;
                        }
                        if (h < field_pm.Pad || h > maxWidth) h = field_pm.Pad;
                        line_px = h;
                    }
                    else
                    {
                        line_px = field_pm.Pad;
                    }
                    // Each line gets an absolute text matrix, so its position does not depend on
                    // the previous line's end.
                    cs_pm.Write13_gm(String.Format("1 0 0 1 {0} {1} Tm", Converter_gm.ToString_gm(line_px, false), Converter_gm.ToString_gm(line_py, false)));
                    cs_pm.Write13_gm(String.Format("{0} Tj", linestr));
                }
                cs_pm.Write13_gm("ET");
            }
            cs_pm.Write13_gm("Q");
            cs_pm.Write13_gm("EMC");
            if (field_pm.doc_gm.Compress)
                cs_pm.Compress_gm();
            return cs_pm;
        }

        internal void WriteAppStream_gm(Int32 objIdx_pm, Encryptor_gm e, ref ContentStream_gm cs_pm, ref BufferStream_gm bs_pm)
        {
            // Records the byte offset for the cross-reference table before the object header is
            // written, so the offset points at the header.
            doc_gm.SetXRefByteOffset_gm(objIdx_pm, (Int32)bs_pm.Size_gm);
            bs_pm.Write13_gm(String.Format("{0} 0 obj", objIdx_pm));
            bs_pm.Write13_gm("<<");
            bs_pm.Write13_gm("/Type /XObject ");
            bs_pm.Write13_gm("/Subtype /Form ");
            bs_pm.Write13_gm(String.Format("/Name /AS{0} ", objIdx_pm));
            Int32 length_pm = (Int32)cs_pm.Size_gm;
            // With encryption, the stream data grows to the cipher size, so /Length must use that
            // size and not the plain size.
            if (e != null && e.useEncryption_gm)
                length_pm = e.GetCliperDataSize_gm(length_pm);
            if (cs_pm.Compressed == true)
                bs_pm.Write13_gm(String.Format("/Filter /FlateDecode /Length {0} ", length_pm));
            else
                bs_pm.Write13_gm(String.Format("/Length {0} ", length_pm));
            bs_pm.Write13_gm("/Resources << ");
            bs_pm.Write13_gm("/ProcSet [/PDF /Text /ImageC]");
            if (font_gm != null)
                bs_pm.Write13_gm(String.Format("/Font << /{0} {1} 0 R >>", font_gm.NameRef_gm, font_gm.objIndex_gm));
            bs_pm.Write13_gm(">>");
            // The bounding box uses the unrotated Bounds; the rotation matrix in the stream maps
            // the rotated drawing into this box.
            bs_pm.Write13_gm(String.Format("/BBox [0 0 {0} {1}]",
                Converter_gm.ToString_gm(Bounds.Width, false),
                Converter_gm.ToString_gm(Bounds.Height, false)));
            bs_pm.Write13_gm(">>");
            cs_pm.WriteStream_gm(bs_pm, objIdx_pm, e);
            bs_pm.Write13_gm("endobj");
        }

        /// <summary>
        /// Writes the color components with the invariant culture, so decimals always use a dot.
        /// Gray yields one number, RGB three and CMYK four; any other color type yields an empty
        /// array.
        /// </summary>
        internal static PdfArray GetMKColor_gm(PDFColor c)
        {
            PdfArray arr = new PdfArray();
            if (c.ColorType_gm == ColorType_gm.GRAY_gm)
            {
                var c2 = (Grayscale)c;
                arr.Add(new PdfNumber(c2.GrayLevel.ToString(Helper_gm.InvariantCulture)));
            }
            else if (c.ColorType_gm == ColorType_gm.RGB_gm)
            {
                var c2 = (RGBColor)c;
                arr.Add(new PdfNumber(c2.R.ToString(Helper_gm.InvariantCulture)));
                arr.Add(new PdfNumber(c2.G.ToString(Helper_gm.InvariantCulture)));
                arr.Add(new PdfNumber(c2.B.ToString(Helper_gm.InvariantCulture)));
            }
            else if (c.ColorType_gm == ColorType_gm.CMYK_gm)
            {
                var c2 = (CMYKColor)c;
                arr.Add(new PdfNumber(c2.C.ToString(Helper_gm.InvariantCulture)));
                arr.Add(new PdfNumber(c2.M.ToString(Helper_gm.InvariantCulture)));
                arr.Add(new PdfNumber(c2.Y.ToString(Helper_gm.InvariantCulture)));
                arr.Add(new PdfNumber(c2.B.ToString(Helper_gm.InvariantCulture)));
            }
            return arr;
        }

        /// <summary>
        /// Maps alignment to the quadding numbers 0, 1 and 2. Justify and any other value fall back
        /// to 0.
        /// </summary>
        internal static Int32 GetTextAlign_gm(TextAlignment align)
        {
            if (align == TextAlignment.Left)
                return 0;
            else if (align == TextAlignment.Center)
                return 1;
            else if (align == TextAlignment.Right)
                return 2;
            return 0;
        }

        /// <summary>
        /// Plain shares Solid's key, and an unmatched style returns null. WriteNewBS_gm only calls
        /// this when the style is not Plain.
        /// </summary>
        private static String GetBorderStyleKey_pm(FieldBorderStyle borderStyle_pm)
        {
            String key = null;
            if (borderStyle_pm == FieldBorderStyle.Solid || borderStyle_pm == FieldBorderStyle.Plain)
                key = PdfKey.S;
            else if (borderStyle_pm == FieldBorderStyle.Beveled)
                key = PdfKey.B;
            else if (borderStyle_pm == FieldBorderStyle.Inset)
                key = PdfKey.I;
            else if (borderStyle_pm == FieldBorderStyle.Dashed)
                key = PdfKey.D;
            else if (borderStyle_pm == FieldBorderStyle.Underline)
                key = PdfKey.U;
            return key;
        }
    }
}
