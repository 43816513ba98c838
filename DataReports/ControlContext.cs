/*
 * Presents one page field at a time through a single reusable object, so callers can read the
 * field's bounds, text, colors, line, image, barcode and subreport data without knowing its
 * concrete class. Each SetContext overload takes one field type and assigns every cached member.
 * It keeps the data blocks that type carries, nulls the rest, and snapshots colors, text, value
 * and image. Getters either return those snapshots or forward to whichever block is non-null,
 * while setters write through to the block. SectionContext.GetControlContext_pm picks the overload
 * by ControlType, and ChildSectionContext passes subreport rows back to a SectionContext.
 */
using System;
using System.Text;
using System.Drawing;

namespace DataReports
{
    /// <summary>
    /// Holds state only for the most recent SetContext call. Members that read _pagefield_pm or
    /// _bounddata_pm throw NullReferenceException until an overload has run, unless a subclass
    /// overrides them.
    /// </summary>
    public class ControlContext
    {
        /// <summary>
        /// Per-type data blocks: each SetContext overload assigns the ones its field type carries
        /// and sets the others to null. The null checks in the properties below are what select
        /// behavior by control type.
        /// </summary>
        private BoundData _bounddata_pm;
        private TextData _textdata_pm;
        private CheckData _checkdata_pm;
        private LineData _linedata_pm;
        private LineBaseData _linebasedata_pm;
        private ImageData _imagedata_pm;
        private ShapeData _shapedata_pm;
        private ColorData _colordata_pm;
        private CrossSectionData _crossSectionData_pm;
        private CrossSectionVertex_zm _vertex;
        private PageField _pagefield_pm;
        /// <summary>
        /// Snapshots taken in SetContext. The matching property setters write to the data blocks
        /// instead, so these keep the old value until SetContext runs again.
        /// </summary>
        private Color _forecolor_pm;
        private Color _backcolor_pm;
        private object _value_pm;
        private Color _linecolor_pm;
        private LineStyle _linestyle_pm;
        private float _lineweight_pm;
        private Image _image_pm;
        private string _imageFile_pm;
        /// <summary>
        /// Rows of a subreport field; null for every other type, which makes ChildSectionCount
        /// return -1.
        /// </summary>
        private PageRowCollection _srPageRows_pm;
        private string _text_pm;
        /// <summary>
        /// Value reported by LineHeight; only SetContext(TextBoxField) sets it to something other
        /// than -1.
        /// </summary>
        private float _lineSpace_pm;
        private BarBaseData _barBaseData_pm;
        /// <summary>
        /// True only after SetContext(CrossSectionField).
        /// </summary>
        private bool _isCrossSectionControl_pm;

        public ControlContext()
        {
            // Starts at -1 so LineHeight reads -1 before any SetContext; WMContext never calls
            // SetContext and so keeps this value.
            _lineSpace_pm = -1;
        }

        //utility members

        //these members are valid depending on ControlType.
        public virtual float X {get{return _bounddata_pm.X;}}
        public virtual float Y{get{return _bounddata_pm.Y;}}
        public virtual float Width{get{return _bounddata_pm.Width;}}
        public virtual float Height{get{return _bounddata_pm.Height;}}
        /// <summary>
        /// Visible and Border go to the page field itself rather than to a data block, so they work
        /// for every control type once a context is set.
        /// </summary>
        public virtual bool Visible
        {
            get{return _pagefield_pm.visible;}
            set{_pagefield_pm.visible = value;}
        }
        public virtual Border Border
        {
            get{return _pagefield_pm.border;}
            set{_pagefield_pm.border = value;}
        }
        /// <summary>
        /// The getter returns the SetContext snapshot. The setter only reaches colordata, so it
        /// does nothing for line, picture, shape, subreport, chart and cross-section contexts.
        /// </summary>
        public virtual Color ForeColor
        {
            get{return _forecolor_pm;}
            set{if(_colordata_pm != null){_colordata_pm.ForeColor = value;}}
        }
        public virtual Color BackColor
        {
            get{return _backcolor_pm;}
            // Tries colordata, then imagedata, then crossSectionData. Each overload leaves at most
            // one of these non-null, so the order only finds the block that exists. Shape, line,
            // subreport and chart contexts ignore the value.
            set
            {
                if(_colordata_pm != null)
                {_colordata_pm.BackColor = value;}
                else
                {
                    if(_imagedata_pm != null)
                    {_imagedata_pm.BackColor = value;}
                    else
                    {
                        if(_crossSectionData_pm != null)
                            _crossSectionData_pm.BackColor = value;
                    }
                }
            }
        }
        /// <summary>
        /// Text-formatting members forward to textdata, which only CheckBox, Label and TextBox
        /// contexts set; for other types the getters return fixed defaults and the setters do
        /// nothing.
        /// </summary>
        public virtual Font Font
        {
            get{if(_textdata_pm != null){return _textdata_pm.Font;}else{return null;}}
            set{if(_textdata_pm != null){_textdata_pm.Font = value;}}
        }
        /// <summary>
        /// Both are always 0 here; WMContext overrides them with the watermark's values.
        /// </summary>
        public virtual int TextTransparency{get{return 0;}}
        public virtual int ImageTransparency{get{return 0;}}
        public float LineHeight{get{return _lineSpace_pm;}}
        public string OutputFormat
        {
            get{if(_textdata_pm != null){return _textdata_pm.OutputFormat;}else{return null;}}
            set{if(_textdata_pm != null){_textdata_pm.OutputFormat = value;}}
        }
        public virtual ContentAlignment TextAlign
        {
            get{if(_textdata_pm != null){return _textdata_pm.TextAlign;}else{return ContentAlignment.TopLeft;}}
            set{if(_textdata_pm != null){_textdata_pm.TextAlign = value;}}
        }
        public bool WordWrap
        {
            get{if(_textdata_pm != null){return _textdata_pm.WordWrap;}else{return false;}}
            set{if(_textdata_pm != null){_textdata_pm.WordWrap = value;}}
        }
        public virtual bool RightToLeft
        {
            get{if(_textdata_pm != null){return _textdata_pm.RightToLeft;}else{return false;}}
            set{if(_textdata_pm != null){_textdata_pm.RightToLeft = value;}}
        }
        public virtual Angle TextAngle
        {
            get{if(_textdata_pm != null){return _textdata_pm.Angle;}else{return Angle.Angle0;}}
            set{if(_textdata_pm != null){_textdata_pm.Angle = value;}}
        }
        /// <summary>
        /// Only CheckBox contexts carry checkdata; every other type gets RectangleF.Empty from both
        /// bound properties.
        /// </summary>
        public RectangleF CheckBound_zm
        {
            get
            {
                if(_checkdata_pm != null)
                {return _checkdata_pm.CheckBound;}
                else
                {return RectangleF.Empty;}
            }
        }
        public RectangleF StringBound_zm{
            get
            {
                if(_checkdata_pm != null)
                {return _checkdata_pm.StringBound;}
                else
                {return RectangleF.Empty;}
            }
        }
        /// <summary>
        /// Reading returns the text built in SetContext. Writing goes through Value, so it only
        /// takes effect for Label and TextBox contexts.
        /// </summary>
        public virtual string Text
        {
            get{return _text_pm;}
            set{Value = value;}
        }

        /// <summary>
        /// Checks the page field's type, not checkdata, before casting to CheckBoxField, so
        /// non-checkbox contexts read false and ignore writes.
        /// </summary>
        public bool Checked
        {
            get{if(_pagefield_pm.Type == ControlType.CheckBox){return ((CheckBoxField)(_pagefield_pm)).Checked;}else{return false;}}
            set{if(_pagefield_pm.Type == ControlType.CheckBox){((CheckBoxField)(_pagefield_pm)).Checked = value;}}
        }
        public object Value
        {
            get{return _value_pm;}
            set
            {
                // Only Label and TextBox accept a value; other types ignore it.
                switch(ControlType)
                {
                    case ControlType.Label:
                    case ControlType.TextBox:
                        // Clearing TextLines makes the next SetContext for this field find no
                        // lines, skip ProcessLines_pm and rebuild its text from this Value.
                        _pagefield_pm.TextLines = null;
                        _pagefield_pm.Value = value;
                        _value_pm = value;
                        // A non-null value must be a string, because the cast throws
                        // InvalidCastException for other types. Null gives an empty Text.
                        _text_pm = (value != null) ? ((string)(value)) : String.Empty;
                        break;
                }
            }
        }
        public Color LineColor
        {
            get{return _linecolor_pm;}
            // Tries linedata, then shapedata, then crossSectionData. Only Line, Shape and
            // cross-section contexts set one of these, so other types ignore the write, and the
            // getter keeps the SetContext snapshot.
            set
            {
                if(_linedata_pm != null)
                {_linedata_pm.LineColor = value;}
                else
                {
                    if(_shapedata_pm != null)
                    {_shapedata_pm.LineColor = value;}
                    else
                    {
                        if(_crossSectionData_pm != null)
                            _crossSectionData_pm.LineColor = value;
                    }
                }
            }
        }
        public LineStyle LineStyle
        {
            get{return _linestyle_pm;}
            // Same fallback chain and snapshot rule as LineColor.
            set
            {
                if(_linedata_pm != null)
                {_linedata_pm.LineStyle = value;}
                else
                {
                    if(_shapedata_pm != null)
                    {_shapedata_pm.LineStyle = value;}
                    else
                    {
                        if(_crossSectionData_pm != null)
                            _crossSectionData_pm.LineStyle = value;
                    }
                }
            }
        }
        public float LineWeight
        {
            get{return _lineweight_pm;}
            // Same fallback chain and snapshot rule as LineColor.
            set
            {
                if(_linedata_pm != null)
                {_linedata_pm.LineWeight = value;}
                else
                {
                    if(_shapedata_pm != null)
                    {_shapedata_pm.LineWeight = value;}
                    else
                    {
                        if(_crossSectionData_pm != null)
                            _crossSectionData_pm.LineWeight = value;
                    }
                }
            }
        }
        /// <summary>
        /// Endpoints exist only for Line contexts; every other type reads 0 for all four.
        /// </summary>
        public float X1
        {
            get{if(_linebasedata_pm != null){return _linebasedata_pm.X1;}else{return 0f;}}
        }
        public float X2
        {
            get{if(_linebasedata_pm != null){return _linebasedata_pm.X2;}else{return 0f;}}
        }
        public float Y1
        {
            get{if(_linebasedata_pm != null){return _linebasedata_pm.Y1;}else{return 0f;}}
        }
        public float Y2
        {
            get{if(_linebasedata_pm != null){return _linebasedata_pm.Y2;}else{return 0f;}}
        }
        /// <summary>
        /// Placement and sizing forward to imagedata, which only Picture contexts set; other types
        /// read TopLeft and Clip.
        /// </summary>
        public virtual PictureAlignment PictureAlignment
        {
            get{if(_imagedata_pm != null){return _imagedata_pm.PictureAlignment;}else{return PictureAlignment.TopLeft;}}
            set{if(_imagedata_pm != null){_imagedata_pm.PictureAlignment = value;}}
        }
        public virtual SizeMode SizeMode
        {
            get{if(_imagedata_pm != null){return _imagedata_pm.SizeMode;}else{return SizeMode.Clip;}}
            set{if(_imagedata_pm != null){_imagedata_pm.SizeMode = value;}}
        }
        /// <summary>
        /// The getter returns the image captured in SetContext, which for RichText, Barcode and
        /// Chart contexts is a rendered image. The setter only stores into a PictureField and does
        /// not replace that captured image.
        /// </summary>
        public virtual Image Image
        {
            get{return _image_pm;}
            set
            {
                if(ControlType == ControlType.Picture)
                {((PictureField)(_pagefield_pm)).image = value;}
            }
        }
        /// <summary>
        /// Like Image: the getter returns the SetContext snapshot, and the setter only writes to a
        /// PictureField.
        /// </summary>
        public string ImageFilePath
        {
            get{return _imageFile_pm;}
            set
            {
                if(ControlType == ControlType.Picture)
                {((PictureField)(_pagefield_pm)).imageFile = value;}
            }
        }
        public ShapeStyle ShapeStyle
        {
            // Defaults to Rectangle when the context is not a shape.
            get{if(_shapedata_pm != null){return _shapedata_pm.ShapeStyle;}else{return ShapeStyle.Rectangle;}}
            set{if(_shapedata_pm != null){_shapedata_pm.ShapeStyle = value;}}
        }
        /// <summary>
        /// Every overload sets _pagefield_pm, so this throws only before the first SetContext;
        /// WMContext overrides it.
        /// </summary>
        public virtual ControlType ControlType{get{return _pagefield_pm.Type;}}

        /// <summary>
        /// These read barBaseData, which SetContext(BarcodeField) keeps only when barcode graphics
        /// were found. Otherwise, and for all other types, they report 96, 96, true and Angle0.
        /// </summary>
        public float BarcodeDpiX{get{if(_barBaseData_pm != null){return _barBaseData_pm.DpiX;}else{return 96;}}}
        public float BarcodeDpiY{get{if(_barBaseData_pm != null){return _barBaseData_pm.DpiY;}else{return 96;}}}
        public bool BarcodeAutoSize{get{if(_barBaseData_pm != null){return _barBaseData_pm.AutoSize;}else{return true;}}}
        public Barcodes.Orientation BarcodeOrientation
        {
            get{if(_barBaseData_pm != null){return _barBaseData_pm.Orientation;}else{return Barcodes.Orientation.Angle0;}}
        }
        /// <summary>
        /// Remains None unless the context is a cross-section control.
        /// </summary>
        public CrossSectionVertex_zm Vertex_zm{get{return _vertex;}}
        public bool IsCrossSectionControl{get{return _isCrossSectionControl_pm;}}
        public int ChildSectionCount
        {
            get{
                // -1 means "not a subreport, or a subreport without rows", which is distinct from
                // a subreport with 0 rows.
                if(ControlType == ControlType.SubReport && _srPageRows_pm != null)
                    return _srPageRows_pm.Count;
                else
                    return -1;
            }
        }
        /// <summary>
        /// Loads row index of this subreport into the caller's SectionContext and returns true.
        /// Otherwise it returns false and leaves that context untouched. Example: with 3 rows,
        /// indexes 0 to 2 succeed, while 3 and -1 fail.
        /// </summary>
        public bool ChildSectionContext(SectionContext context, int index)
        {
            if(ChildSectionCount != -1 && index > -1 && index < ChildSectionCount)
            {
                context.SetContext(_srPageRows_pm.Item(index));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Clears every member from the previous field so nothing leaks into this one. A checkbox
        /// takes its text from checkdata and leaves Value null; colordata must be non-null because
        /// its colors are read here.
        /// </summary>
        internal void SetContext(CheckBoxField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = field_pm.textdata;
            _checkdata_pm = field_pm.checkdata;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = field_pm.colordata;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = field_pm.colordata.ForeColor;
            _backcolor_pm = field_pm.colordata.BackColor;
            
            _value_pm = null;
            _text_pm = _checkdata_pm.Text;

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            _image_pm = null;
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        /// <summary>
        /// Colors are Transparent; the line's appearance comes from linedata and its endpoints from
        /// linebasedata.
        /// </summary>
        internal void SetContext(LineField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _linedata_pm = field_pm.linedata;
            _linebasedata_pm = field_pm.linebasedata;
            _checkdata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = null;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = Color.Transparent;
            _backcolor_pm = Color.Transparent;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = _linedata_pm.LineColor;
            _linestyle_pm = _linedata_pm.LineStyle;
            _lineweight_pm = _linedata_pm.LineWeight;

            _image_pm = null;
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        /// <summary>
        /// The BackColor snapshot comes from imagedata because colordata stays null, which also
        /// makes ForeColor writes do nothing.
        /// </summary>
        internal void SetContext(PictureField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = field_pm.imagedata;
            _shapedata_pm = null;
            _colordata_pm = null;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = Color.Transparent;
            _backcolor_pm = _imagedata_pm.BackColor;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            _image_pm = field_pm.image;
            _imageFile_pm = field_pm.imageFile;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        /// <summary>
        /// The RTF content is rendered to an image right away, and the text members stay null, so a
        /// RichText field is reachable only through Image.
        /// </summary>
        internal void SetContext(RichTextField field_pm, bool useMetafile)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = field_pm.colordata;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = field_pm.colordata.ForeColor;
            _backcolor_pm = field_pm.colordata.BackColor;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            // useMetafile is passed straight through to RenderRTF; cross-section lookups always
            // pass false.
            _image_pm = obtaDexGraphics_zm.RenderRTF(ref field_pm, useMetafile);
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        /// <summary>
        /// Back and line values all come from shapedata, and colordata stays null, so ForeColor
        /// reads Transparent.
        /// </summary>
        internal void SetContext(ShapeField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = field_pm.shapedata;
            _colordata_pm = null;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = Color.Transparent;
            _backcolor_pm = _shapedata_pm.BackColor;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = _shapedata_pm.LineColor;
            _linestyle_pm = _shapedata_pm.LineStyle;
            _lineweight_pm = _shapedata_pm.LineWeight;

            _image_pm = null;
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        /// <summary>
        /// The only overload that sets IsCrossSectionControl to true and reads a vertex from the
        /// field's Info.
        /// </summary>
        internal void SetContext(CrossSectionField field_pm)
        {
            _isCrossSectionControl_pm = true;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = null;
            _srPageRows_pm = null;
            _crossSectionData_pm = field_pm.crossSectionData;
            _vertex = field_pm.Info.Vertex;

            _forecolor_pm = Color.Transparent;
            _backcolor_pm = _crossSectionData_pm.BackColor;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = _crossSectionData_pm.LineColor;
            _linestyle_pm = _crossSectionData_pm.LineStyle;
            _lineweight_pm = _crossSectionData_pm.LineWeight;

            _image_pm = null;
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        internal void SetContext(LabelField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = field_pm.textdata;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = field_pm.colordata;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = field_pm.colordata.ForeColor;
            _backcolor_pm = field_pm.colordata.BackColor;

            // Text prefers the laid-out TextLines; if there are none, it comes from Value, where
            // both null and DBNull give an empty string.
            TextLineBase[] lines_pm = field_pm.TextLines;
            if(!ProcessLines_pm(ref lines_pm, ref _text_pm, ref _value_pm))
            {
                _value_pm = field_pm.Value;
                if(_value_pm != null && _value_pm != System.DBNull.Value)
                {_text_pm = _value_pm.ToString();}
                else
                {_text_pm = String.Empty;}
            }

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            _image_pm = null;
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        /// <summary>
        /// Returns false only for a null or empty line array, telling the caller to fall back to
        /// the field's Value. Otherwise it sets value and text to empty strings, then takes the
        /// span from the first line's StartIndex to the end of the last line. Example: first
        /// StartIndex 5, last StartIndex 20 and Length 8 give Substring(5, 23), which is characters
        /// 5 through 27.
        /// </summary>
        private bool ProcessLines_pm(ref TextLineBase[] lines_pm, ref string text_pm, ref object value_pm)
        {
            if(lines_pm != null && lines_pm.Length > 0)
            {
                value_pm = "";
                text_pm = "";
                TextLineBase line = lines_pm[lines_pm.Length - 1];
                // If the last line has no Data, the text stays empty but the method still returns
                // true.
                if(line.Data != null)
                {
                    string data = line.Data;
                    int start = lines_pm[0].StartIndex;
                    // Writes the field directly; both callers pass _text_pm as text_pm, so this is
                    // the same storage the ref parameter refers to.
                    _text_pm = data.Substring(start, (line.StartIndex + line.Length) - start);
                }
                return true;
            }
            else
                return false;
        }
        internal void SetContext(TextBoxField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = field_pm.textdata;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = field_pm.colordata;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = field_pm.colordata.ForeColor;
            _backcolor_pm = field_pm.colordata.BackColor;

            // Uses the same line handling as Label. Without lines, the Value is formatted with the
            // field's OutputFormat by TextBoxInfo.GetString.
            TextLineBase[] lines_pm = field_pm.TextLines;
            if(!ProcessLines_pm(ref lines_pm, ref _text_pm, ref _value_pm))
            {
                _value_pm = field_pm.Value;
                _text_pm = TextBoxInfo.GetString(_value_pm, _textdata_pm.OutputFormat);
            }

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            _image_pm = null;
            _imageFile_pm = null;
            // The only overload that sets a line height. Example: Info.LineSpace 0.25 gives
            // LineHeight 18.
            _lineSpace_pm = field_pm.Info.LineSpace * 72;
            _barBaseData_pm = null;
        }
        /// <summary>
        /// Keeps only the subreport rows and leaves everything else empty, so this context mainly
        /// serves ChildSectionCount and ChildSectionContext.
        /// </summary>
        internal void SetContext(PageSRField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = null;
            _srPageRows_pm = field_pm.pageRows;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = Color.Transparent;
            _backcolor_pm = Color.Transparent;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            _image_pm = null;
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
        internal void SetContext(BarcodeField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = field_pm.colorData;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = field_pm.colorData.ForeColor;
            _backcolor_pm = field_pm.colorData.BackColor;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            // Cleared first so the Barcode* properties fall back to their defaults when no barcode
            // graphics are available.
            _barBaseData_pm = null;

            // Renders codeText to a bitmap at the barcode's own DPI; with no graphics object the
            // image stays null.
            Barcodes.BarcodeGraphics bg = BarcodeField.GetBarcodeGraphics(field_pm);
            if(bg != null)
            {
                _barBaseData_pm = field_pm.barBaseData;
                float dpiX = _barBaseData_pm.DpiX;
                float dpiY = _barBaseData_pm.DpiY;
                _image_pm = bg.SaveAsBitmap(field_pm.codeText, dpiX, dpiY);
                // With AutoSize, the bound size is replaced using the bitmap's pixel size divided
                // by its DPI. Example: 192 pixels wide at DpiX 96 passes 2 to ScaleToDpi_zm; the
                // new size is what Width and Height then report.
                if(_image_pm != null && _barBaseData_pm.AutoSize)
                {
                    _bounddata_pm.Width = obtaDexGraphics_zm.ScaleToDpi_zm(_image_pm.Width / dpiX);
                    _bounddata_pm.Height = obtaDexGraphics_zm.ScaleToDpi_zm(_image_pm.Height / dpiY);
                }
            }
            else
            {_image_pm = null;}

            _imageFile_pm = null;
            _lineSpace_pm = -1;
        }
        /// <summary>
        /// Charts expose only bounds and their ChartImage; colors are Transparent and text is null.
        /// </summary>
        internal void SetContext(ChartField field_pm)
        {
            _isCrossSectionControl_pm = false;
            _pagefield_pm = field_pm;
            _bounddata_pm = field_pm.bounddata;
            _textdata_pm = null;
            _checkdata_pm = null;
            _linedata_pm = null;
            _linebasedata_pm = null;
            _imagedata_pm = null;
            _shapedata_pm = null;
            _colordata_pm = null;
            _srPageRows_pm = null;
            _crossSectionData_pm = null;
            _vertex = CrossSectionVertex_zm.None;

            _forecolor_pm = Color.Transparent;
            _backcolor_pm = Color.Transparent;

            _value_pm = null;
            _text_pm = null;

            _linecolor_pm = Color.Transparent;
            _linestyle_pm = LineStyle.Solid;
            _lineweight_pm = 0;

            _image_pm = field_pm.ChartImage;
            _imageFile_pm = null;
            _lineSpace_pm = -1;
            _barBaseData_pm = null;
        }
    }
}
