/*
 * Hosts a configurable one-dimensional barcode as a report control and paints it as a bitmap.
 * Property setters store each setting in a private field, record the change, raise a notification
 * and set a dirty flag. Painting or validation calls Update_pm, which calls SetBarcodeGraphics
 * only while the flag is set. SetBarcodeGraphics keeps or replaces the symbology-specific renderer
 * and copies the settings into it. OnPaint_zm then has the renderer produce a bitmap for the
 * current code text at DpiX/DpiY and converts its pixel size to 96-dpi units. It either resizes
 * the control to fit (AutoSize) or squeezes the image into the control along the bar axis.
 */
using DataReports.Barcodes;


using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Orientation = DataReports.Barcodes.Orientation;

namespace DataReports {
    /// <summary>
    /// Report control for barcodes; it marks itself as ControlType.Barcode in the constructor and
    /// draws through the OnPaint_zm override.
    /// </summary>
    public class obtaDexBarcode : obtaDexControl {
        #region Private Fields
        /// <summary>
        /// Renderer in use, one instance per symbology class; SetBarcodeGraphics reads its
        /// BarcodeType to decide between reusing and replacing it, so it must not be null when that
        /// method runs.
        /// </summary>
        BarcodeGraphics _barcodeGraphics_pm;

        /// <summary>
        /// When true, each paint resizes the control to the rendered bitmap; when false, the bitmap
        /// is fitted into the current Width and Height.
        /// </summary>
        bool _autosize_pm;
        /// <summary>
        /// Symbology the user asked for; the renderer in _barcodeGraphics_pm can still be of the
        /// old type until the next Update_pm reconciles the two.
        /// </summary>
        BarCodeType _barcodeType_pm;
        /// <summary>
        /// Text encoded when no field is bound; once _Field_pm is set, CodeText ignores this value
        /// entirely.
        /// </summary>
        string _codeText_pm;
        bool _codeTextVisible_pm;
        float _codeTextSpace_pm;
        bool _codeTextAsSymbol_pm;
        Font _codeTextFont_pm;
        TextAlignment _codeTextAlignment_pm;
        string _captionText_pm;
        float _captionSpace_pm;
        TextAlignment _captionAlignment_pm;
        CaptionType _captionType_pm;
        Font _captionFont_pm;
        float _topMargin_pm;
        float _bottomMargin_pm;
        float _rightMargin_pm;
        float _leftMargin_pm;
        Color _backcolor_pm;
        Color _forecolor_pm;
        Orientation _orientation_pm;
        bool _enableCheckSum_pm;
        float _barHeight_pm;
        /// <summary>
        /// Module width handed to the renderer unchanged; its meaning and unit are the renderer's.
        /// </summary>
        float _module_pm;
        /// <summary>
        /// Unit handed to the renderer together with the size settings; this class does no unit
        /// conversion of its own.
        /// </summary>
        GraphicsUnit _unit_pm;
        // CodaBar
        float _wideNarrowRatio_pm;
        /// <summary>
        /// Read only when the type is CodaBar, and then copied onto a CodaBarGraphics renderer.
        /// </summary>
        CodaBarStartStopPair _startStopPair_pm;
        // Code11
        Code11CheckSum _code11CheckSum_pm;
        // EAN128
        string _FNC1Sub_pm;
        // MSI
        MSICheckSum _msiCheckSum_pm;
        // UPC
        UPCSupplement _upcSupp_pm;
        /// <summary>
        /// Supplement text for the EAN13, EAN8, UPCA and UPCE renderers; ignored by every other
        /// type.
        /// </summary>
        string _upcSuppText_pm;
        /// <summary>
        /// Gap before the supplement, copied to the same four renderer types as the other
        /// supplement settings.
        /// </summary>
        float _suppLeftPad_pm;
        /// <summary>
        /// Vertical resolution passed to SaveAsBitmap and used to turn bitmap pixel heights back
        /// into 96-dpi units when painting.
        /// </summary>
        float _dpiY_pm;
        /// <summary>
        /// Horizontal counterpart of _dpiY_pm, used for bitmap widths.
        /// </summary>
        float _dpiX_pm;

        /// <summary>
        /// Dirty flag: true means the renderer may not match the fields and must be rebuilt by
        /// SetBarcodeGraphics before the next render or validation.
        /// </summary>
        bool _update_pm;
        #endregion

        /// <summary>
        /// Copies the shared settings from a freshly created renderer, so the fields start out
        /// equal to that renderer's own defaults. Because _update_pm starts true, the first paint
        /// or IsValidCode runs SetBarcodeGraphics before anything is drawn.
        /// </summary>
        public obtaDexBarcode()
        {
            _autosize_pm = true;
            _update_pm = true;
            _Type_zm = ControlType.Barcode;

            _barcodeGraphics_pm = new Code39Graphics();
            _barcodeType_pm = BarCodeType.Code39Extended;
            _codeText_pm = "Code 39";
            _codeTextVisible_pm = _barcodeGraphics_pm.CodeTextVisible;
            _codeTextSpace_pm = _barcodeGraphics_pm.CodeTextSpace;
            _codeTextAsSymbol_pm = _barcodeGraphics_pm.CodeTextAsSymbol;
            _codeTextFont_pm = _barcodeGraphics_pm.CodeTextFont;
            _codeTextAlignment_pm = _barcodeGraphics_pm.CodeTextAlignment;
            _captionText_pm = string.Empty;
            _captionSpace_pm = _barcodeGraphics_pm.CaptionSpace;
            _captionAlignment_pm = _barcodeGraphics_pm.CaptionAlignment;
            _captionType_pm = _barcodeGraphics_pm.CaptionType;
            _captionFont_pm = _barcodeGraphics_pm.CaptionFont;
            _topMargin_pm = _barcodeGraphics_pm.TopMargin;
            _bottomMargin_pm = _barcodeGraphics_pm.BottomMargin;
            _rightMargin_pm = _barcodeGraphics_pm.RightMargin;
            _leftMargin_pm = _barcodeGraphics_pm.LeftMargin;
            _backcolor_pm = _barcodeGraphics_pm.BackColor;
            _forecolor_pm = _barcodeGraphics_pm.ForeColor;
            _orientation_pm = _barcodeGraphics_pm.Orientation;
            _enableCheckSum_pm = _barcodeGraphics_pm.EnableCheckSum;
            _barHeight_pm = _barcodeGraphics_pm.BarHeight;
            _module_pm = _barcodeGraphics_pm.Module;
            _unit_pm = _barcodeGraphics_pm.Unit;
            // CodaBar
            _wideNarrowRatio_pm = 3;
            // Type-specific defaults are literals because the initial renderer is not asked for
            // them; they reach a renderer only through SetBarcodeGraphics.
            _startStopPair_pm = CodaBarStartStopPair.AA;
            // Code11
            _code11CheckSum_pm = Code11CheckSum.UseBoth_CandK;
            // EAN128
            _FNC1Sub_pm = "#";
            // MSI
            _msiCheckSum_pm = MSICheckSum.Modulo10;
            // UPC
            _upcSupp_pm = UPCSupplement.None;
            _upcSuppText_pm = string.Empty;
            _suppLeftPad_pm = 5;
            // At 96 dpi the pixel-to-unit conversion in OnPaint_zm is an identity: a 300 px wide
            // bitmap gives 300 / 96 * 96 = 300.
            _dpiX_pm = 96;
            _dpiY_pm = 96;
        }

        /// <summary>
        /// Runs the default constructor first, so every default is set before the name is stored.
        /// </summary>
        public obtaDexBarcode(string name)
            : this() {
            _Name_zm = name;
        }

#region Public Properties
        #region General
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("General")]
        [_Description_zm("AutoSize")]
        [DefaultValue(true)]
        public bool AutoSize {
            get {
                return _autosize_pm;
            }
            set {
                // The equality check turns a repeated assignment of the same value into a no-op,
                // so no change record, notification or rebuild happens.
                if (_autosize_pm != value) {
                    // The old value is passed before the field is overwritten; swapping these two
                    // lines would record the new value as both old and new.
                    PropertyChangedEvent.SetValue(Properties_zm.AutoSize_zm, PropertyChangeType.BarBase, _autosize_pm, value);
                    _autosize_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    // Marks the control dirty rather than rebuilding at once; several edits in a
                    // row therefore cost a single SetBarcodeGraphics call at the next paint or
                    // IsValidCode.
                    PropertyChanged_pm();
                }
            }
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("General")]
        [_Description_zm("BarCodeType")]
        [DefaultValue(typeof(BarCodeType), "Code39Extended")]
        public BarCodeType BarcodeType {
            get {
                return _barcodeType_pm;
            }
            set {
                if (_barcodeType_pm != value) {
                    // Changing the type does not swap the renderer here; SetBarcodeGraphics picks
                    // or builds the matching renderer class later, when Update_pm sees the dirty
                    // flag.
                    PropertyChangedEvent.SetValue(Properties_zm.BarcodeType_zm, PropertyChangeType.BarBase, _barcodeType_pm, value);
                    _barcodeType_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Write-only binding point that is hidden from the designer and from designer
        /// serialization; assigning a non-null field makes CodeText read and write that field's
        /// Value instead of _codeText_pm.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public obtaDexField Field {
            set { _Field_pm = value; }
        }
        /// <summary>
        /// Bound field, or null when the control uses its own _codeText_pm.
        /// </summary>
        obtaDexField _Field_pm;
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Bar")]
        [_Description_zm("CodeText")]
        public string CodeText {
            get {
                // A bound field wins over the local text, even if the local text was set later.
                if (_Field_pm != null) {
                    // Only string values pass through; a bound Value of 123, or of null, yields an
                    // empty string rather than a converted number.
                    if (_Field_pm.Value is string) return (string)_Field_pm.Value;
                    return string.Empty;
                }
                return _codeText_pm;
            }
            set {
                // Writes go to the bound field and skip the dirty flag: the text is not part of
                // the renderer's settings, and OnPaint_zm reads CodeText afresh on every paint.
                if (_Field_pm != null) {
                    _Field_pm.Value = value;
                    return;
                }
                // Unlike most setters, this path neither records the change nor raises
                // RaiseOnPropertyChanged_zm; it only marks the control dirty.
                if (_codeText_pm != value) {
                    _codeText_pm = value;
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Designer hook following the ShouldSerializeX naming convention. It returns true for any
        /// non-null text, including an empty string. While a field is bound, CodeText never returns
        /// null, so this is then always true.
        /// </summary>
        public bool ShouldSerializeCodeText() {
            return (CodeText != null);
        }
        #endregion
        #region Bar
        /// <summary>
        /// Bar height handed to the renderer; with AutoSize it feeds into the bitmap size and
        /// therefore the control size.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Bar")]
        [_Description_zm("BarHeight")]
        [DefaultValue(typeof(float), "12")]
        public float BarHeight {
            get {
                return _barHeight_pm;
            }
            set {
                if (_barHeight_pm != value) {
                    // The second argument groups the change; the setters here use BarBase, Bar,
                    // BarText, BarCap, Margin, BarUPC and Color, and Bar is the group for the
                    // symbol geometry.
                    PropertyChangedEvent.SetValue(Properties_zm.BarHeight_zm, PropertyChangeType.Bar, _barHeight_pm, value);
                    _barHeight_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Bar")]
        [_Description_zm("Module")]
        [DefaultValue(typeof(float), "0.3")]
        public float Module {
            get {
                return _module_pm;
            }
            set {
                if (_module_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Module_zm, PropertyChangeType.Bar, _module_pm, value);
                    _module_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Declared virtual so a derived control can override it; the stored value is copied onto
        /// whichever renderer is current during SetBarcodeGraphics.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Bar")]
        [_Description_zm("EnableCheckSum")]
        [DefaultValue(true)]
        public virtual bool EnableCheckSum {
            get {
                return _enableCheckSum_pm;
            }
            set {
                if (_enableCheckSum_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.EnableCheckSum_zm, PropertyChangeType.Bar, _enableCheckSum_pm, value);
                    _enableCheckSum_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region CodeText
        /// <summary>
        /// Controls whether the renderer prints the human-readable text; the initial value comes
        /// from the first renderer, not from the DefaultValue attribute.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("CodeText")]
        [_Description_zm("CodeTextVisible")]
        [DefaultValue(false)]
        public bool CodeTextVisible {
            get {
                return _codeTextVisible_pm;
            }
            set {
                if (_codeTextVisible_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CodeTextVisible_zm, PropertyChangeType.BarText, _codeTextVisible_pm, value);
                    _codeTextVisible_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("CodeText")]
        [_Description_zm("CodeTextSpace")]
        [DefaultValue(typeof(float), "0.3")]
        public float CodeTextSpace {
            get {
                return _codeTextSpace_pm;
            }
            set {
                if (_codeTextSpace_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CodeTextSpace_zm, PropertyChangeType.BarText, _codeTextSpace_pm, value);
                    _codeTextSpace_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("CodeText")]
        [_Description_zm("CodeTextFont")]
        [DefaultValue(typeof(Font), "Courier New, 3mm")]
        public Font CodeTextFont {
            get {
                return _codeTextFont_pm;
            }
            set {
                if (_codeTextFont_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CodeTextFont_zm, PropertyChangeType.BarText, _codeTextFont_pm, value);
                    _codeTextFont_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("CodeText")]
        [_Description_zm("CodeTextAsSymbol")]
        [DefaultValue(false)]
        public bool CodeTextAsSymbol {
            get {
                return _codeTextAsSymbol_pm;
            }
            set {
                if (_codeTextAsSymbol_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CodeTextAsSymbol_zm, PropertyChangeType.BarText, _codeTextAsSymbol_pm, value);
                    _codeTextAsSymbol_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("CodeText")]
        [_Description_zm("CodeTextAlignment")]
        [DefaultValue(typeof(TextAlignment), "Center")]
        public TextAlignment CodeTextAlignment {
            get {
                return _codeTextAlignment_pm;
            }
            set {
                if (_codeTextAlignment_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CodeTextAlignment_zm, PropertyChangeType.BarText, _codeTextAlignment_pm, value);
                    _codeTextAlignment_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region Caption
        /// <summary>
        /// Like CodeText, this setter records no change and raises no notification; it only sets
        /// the dirty flag, so the new caption reaches the renderer on the next rebuild.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Caption")]
        [_Description_zm("CaptionText")]
        public string CaptionText {
            get {
                return _captionText_pm;
            }
            set {
                if (_captionText_pm != value) {
                    _captionText_pm = value;
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Starts as an empty string in the constructor, so this returns true unless CaptionText
        /// has been set to null.
        /// </summary>
        public bool ShouldSerializeCaptionText() {
            return (CaptionText != null);
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Caption")]
        [_Description_zm("CaptionSpace")]
        [DefaultValue(typeof(float), "0.3")]
        public float CaptionSpace {
            get {
                return _captionSpace_pm;
            }
            set {
                if (_captionSpace_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CaptionSpace_zm, PropertyChangeType.BarCap, _captionSpace_pm, value);
                    _captionSpace_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Caption")]
        [_Description_zm("CaptionAlignment")]
        [DefaultValue(typeof(TextAlignment), "Center")]
        public TextAlignment CaptionAlignment {
            get {
                return _captionAlignment_pm;
            }
            set {
                if (_captionAlignment_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CaptionAlignment_zm, PropertyChangeType.BarCap, _captionAlignment_pm, value);
                    _captionAlignment_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [Category("Caption")]
        [_Description_zm("CaptionFont")]
        [DefaultValue(typeof(Font), "Courier New, 3mm")]
        public Font CaptionFont {
            get {
                return _captionFont_pm;
            }
            set {
                if (_captionFont_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CaptionFont_zm, PropertyChangeType.BarCap, _captionFont_pm, value);
                    _captionFont_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [Category("Caption")]
        [_Description_zm("CaptionType")]
        [DefaultValue(typeof(CaptionType), "None")]
        public CaptionType CaptionType {
            get {
                return _captionType_pm;
            }
            set {
                if (_captionType_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.CaptionType_zm, PropertyChangeType.BarCap, _captionType_pm, value);
                    _captionType_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region Margin
        /// <summary>
        /// Margins are copied verbatim into the renderer; they change the bitmap size, which under
        /// AutoSize also changes the control size.
        /// </summary>
        [Category("Margin")]
        [_Description_zm("TopMargin")]
        [DefaultValue(typeof(float), "4")]
        public float TopMargin {
            get {
                return _topMargin_pm;
            }
            set {
                if (_topMargin_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Top_zm, PropertyChangeType.Margin, _topMargin_pm, value);
                    _topMargin_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [Category("Margin")]
        [_Description_zm("LeftMargin")]
        [DefaultValue(typeof(float), "4")]
        public float LeftMargin {
            get {
                return _leftMargin_pm;
            }
            set {
                if (_leftMargin_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Left_zm, PropertyChangeType.Margin, _leftMargin_pm, value);
                    _leftMargin_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [Category("Margin")]
        [_Description_zm("BottomMargin")]
        [DefaultValue(typeof(float), "4")]
        public float BottomMargin {
            get {
                return _bottomMargin_pm;
            }
            set {
                if (_bottomMargin_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Bottom_zm, PropertyChangeType.Margin, _bottomMargin_pm, value);
                    _bottomMargin_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        [Category("Margin")]
        [_Description_zm("RightMargin")]
        [DefaultValue(typeof(float), "4")]
        public float RightMargin {
            get {
                return _rightMargin_pm;
            }
            set {
                if (_rightMargin_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Right_zm, PropertyChangeType.Margin, _rightMargin_pm, value);
                    _rightMargin_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region General
        /// <summary>
        /// Besides rotating the symbol, this decides which side the non-AutoSize paint path clamps:
        /// width for Angle0 and Angle180, height for any other value.
        /// </summary>
        [Category("General")]
        [_Description_zm("Orientation")]
        [DefaultValue(typeof(Orientation), "Angle0")]
        public Orientation Orientation {
            get {
                return _orientation_pm;
            }
            set {
                if (_orientation_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Orientation_zm, PropertyChangeType.BarBase, _orientation_pm, value);
                    _orientation_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Passed to the renderer with the sizes; DpiX and DpiY, not this unit, drive the
        /// pixel-to-size conversion in OnPaint_zm.
        /// </summary>
        [Category("General")]
        [_Description_zm("Unit")]
        [DefaultValue(typeof(GraphicsUnit), "Millimeter")]
        public GraphicsUnit Unit {
            get {
                return _unit_pm;
            }
            set {
                if (_unit_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Unit_zm, PropertyChangeType.BarBase, _unit_pm, value);
                    _unit_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Changing it alters both the bitmap SaveAsBitmap produces and the divisor used to size
        /// it; for example, a 600 px bitmap at 300 dpi maps to 600 / 300 * 96 = 192 units.
        /// </summary>
        [Category("General")]
        [_Description_zm("Horizontal Resolution")]
        [DefaultValue(typeof(float), "96")]
        public float DpiX {
            get {
                return _dpiX_pm;
            }
            set {
                if (_dpiX_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.DpiX_zm, PropertyChangeType.BarBase, _dpiX_pm, value);
                    _dpiX_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Vertical counterpart of DpiX, used the same way for heights.
        /// </summary>
        [Category("General")]
        [_Description_zm("Vertical Resolution")]
        [DefaultValue(typeof(float), "96")]
        public float DpiY {
            get {
                return _dpiY_pm;
            }
            set {
                if (_dpiY_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.DpiY_zm, PropertyChangeType.BarBase, _dpiY_pm, value);
                    _dpiY_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region CodaBar
        /// <summary>
        /// Only the CodaBar branch of SetBarcodeGraphics reads this value; under other types it is
        /// kept but has no effect.
        /// </summary>
        [Category("Bar")]
        [_Description_zm("CodaBarStartStopPair")]
        [DefaultValue(typeof(CodaBarStartStopPair), "AA")]
        [NotifyParentProperty(true)]
        public CodaBarStartStopPair StartStopPair {
            get {
                return _startStopPair_pm;
            }
            set {
                if (_startStopPair_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.StartStopPair_zm, PropertyChangeType.Bar, _startStopPair_pm, value);
                    _startStopPair_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region Code39
        /// <summary>
        /// Shared by five types: CodaBar, Code39, Code39Extended, Industrial2of5 and
        /// Interleaved2of5 all receive this same value.
        /// </summary>
        [Category("Bar")]
        [_Description_zm("WideNarrowRatio")]
        [DefaultValue(typeof(float), "3")]
        public float WideNarrowRatio {
            get {
                return _wideNarrowRatio_pm;
            }
            set {
                if (_wideNarrowRatio_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.WideNarrowRatio_zm, PropertyChangeType.Bar, _wideNarrowRatio_pm, value);
                    _wideNarrowRatio_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region EAN128
        /// <summary>
        /// Copied only onto an EAN128Graphics renderer.
        /// </summary>
        [Category("Bar")]
        [DefaultValue(typeof(string), "#")]
        [_Description_zm("FNC1Substitute")]
        public string FNC1Substitute {
            get {
                return _FNC1Sub_pm;
            }
            set {
                if (_FNC1Sub_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.FNC1Substitute_zm, PropertyChangeType.Bar, _FNC1Sub_pm, value);
                    _FNC1Sub_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region MSI
        /// <summary>
        /// Copied only onto an MSIGraphics renderer; the separate EnableCheckSum flag is still
        /// copied to every renderer.
        /// </summary>
        [Category("Bar")]
        [DefaultValue(typeof(MSICheckSum), "Modulo10")]
        [_Description_zm("MSICheckSum")]
        public MSICheckSum MSICheckSumType {
            get {
                return _msiCheckSum_pm;
            }
            set {
                if (_msiCheckSum_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.MSICheckSumType_zm, PropertyChangeType.Bar, _msiCheckSum_pm, value);
                    _msiCheckSum_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region Code11
        /// <summary>
        /// Copied only onto a Code11Graphics renderer.
        /// </summary>
        [Category("Bar")]
        [_Description_zm("Code11CheckSum")]
        [DefaultValue(typeof(Code11CheckSum), "UseBoth_CandK")]
        public Code11CheckSum Code11CheckSumType {
            get {
                return _code11CheckSum_pm;
            }
            set {
                if (_code11CheckSum_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.Code11CheckSumType_zm, PropertyChangeType.Bar, _code11CheckSum_pm, value);
                    _code11CheckSum_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        #region UPC
        /// <summary>
        /// Used by the EAN13, EAN8, UPCA and UPCE renderers, and also by IsValidSupplement whatever
        /// the selected type.
        /// </summary>
        [Category("UPCSupplement")]
        [DefaultValue(typeof(UPCSupplement), "None")]
        [_Description_zm("UPCSupplement")]
        public UPCSupplement UPCSupplement {
            get {
                return _upcSupp_pm;
            }
            set {
                if (_upcSupp_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.UPC_zm, PropertyChangeType.BarUPC, _upcSupp_pm, value);
                    _upcSupp_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Holds the supplement text separately from CodeText; it is copied to the renderer, not
        /// concatenated with the main code here.
        /// </summary>
        [Category("UPCSupplement")]
        [_Description_zm("UPCSupplementText")]
        public string UPCSupplementText {
            get {
                return _upcSuppText_pm;
            }
            set {
                if (_upcSuppText_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.UPCText_zm, PropertyChangeType.BarUPC, _upcSuppText_pm, value);
                    _upcSuppText_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        /// <summary>
        /// Copied to the same four supplement-capable renderers as UPCSupplement.
        /// </summary>
        [Category("UPCSupplement")]
        [DefaultValue(typeof(float), "5")]
        [_Description_zm("SupplementLeftPad")]
        public float SupplementLeftPad {
            get {
                return _suppLeftPad_pm;
            }
            set {
                if (_suppLeftPad_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.UPCLeftPad_zm, PropertyChangeType.BarUPC, _suppLeftPad_pm, value);
                    _suppLeftPad_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }
        #endregion
        /// <summary>
        /// Kept in this class's own field and pushed to the renderer, which paints it into the
        /// bitmap background.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        public Color BackColor {
            get {
                return _backcolor_pm;
            }
            set {
                if (_backcolor_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.BackColor_zm, PropertyChangeType.Color, _backcolor_pm, value);
                    _backcolor_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        public Color ForeColor {
            get {
                return _forecolor_pm;
            }
            set {
                if (_forecolor_pm != value) {
                    PropertyChangedEvent.SetValue(Properties_zm.ForeColor_zm, PropertyChangeType.Color, _forecolor_pm, value);
                    _forecolor_pm = value;
                    RaiseOnPropertyChanged_zm(this);
                    PropertyChanged_pm();
                }
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Paints the barcode, then the base content, then the border. The clip region is narrowed
        /// to the control's rectangle only while the bitmap is drawn.
        /// </summary>
        public override void OnPaint_zm(object sender, PaintEventArgs e) {
            Graphics g = e.Graphics;
            // The incoming clip is saved so the finally block can restore it even if rendering
            // throws.
            Region OriginalRegion = g.Clip;
            try {
                if (_barcodeGraphics_pm != null) {
                    // Must run before SaveAsBitmap; otherwise a bitmap would be rendered with the
                    // previous type or settings.
                    Update_pm();
                    // 設定を反映させます
                    Bitmap bitmap = _barcodeGraphics_pm.SaveAsBitmap(CodeText, _dpiX_pm, _dpiY_pm);

                    // When no bitmap comes back, nothing is drawn and the control keeps its size,
                    // but the border is still rendered.
                    if (bitmap != null) {
                        // Pixel sizes are divided by the render DPI and multiplied by 96 before
                        // ScaleToDpi_zm. For example, 384 px at 192 dpi gives 384 / 192 * 96 =
                        // 192.
                        if (_autosize_pm) {
                            // autosize
                            float width = bitmap.Width / _dpiX_pm * 96; // ※Displayの解像度が96もしくは96でない場合があるはずで影響されます。
                            float height = bitmap.Height / _dpiY_pm * 96;// ※Displayの解像度が96もしくは96でない場合があるはずで影響されます。
                            // A zero-sized result leaves Width and Height as they were instead of
                            // collapsing the control to nothing.
                            if (width != 0 && height != 0) {
                                Width = obtaDexGraphics_zm.ScaleToDpi_zm(width);
                                Height = obtaDexGraphics_zm.ScaleToDpi_zm(height);
                            }

                            // Clipping to the control's rectangle keeps the drawing from spilling
                            // over neighbouring report items.
                            g.Clip = new Region(new Rectangle((int)Left, (int)Top, (int)Width, (int)Height));
                            // No target size is given here, so the image is drawn at the size GDI+
                            // derives from the bitmap itself.
                            g.DrawImage(bitmap, (int)Left, (int)Top);
                        }
                        else {
                            // フォーマットされたサイズで描画する.
                            float height = obtaDexGraphics_zm.ScaleToDpi_zm(bitmap.Height / _dpiY_pm * 96);
                            // Both dimensions are converted exactly as in the AutoSize branch;
                            // only the clamping that follows differs.
                            float width = obtaDexGraphics_zm.ScaleToDpi_zm(bitmap.Width / _dpiX_pm * 96);
                            // Only the length along the bars is clamped. For example, a computed
                            // width of 192 in a control 150 wide is drawn 150 wide, squeezing the
                            // symbol instead of cutting off bars. The other dimension is not
                            // scaled and is simply cut by the clip.
                            if (_barcodeGraphics_pm.Orientation == Orientation.Angle0 || _barcodeGraphics_pm.Orientation == Orientation.Angle180) {
                                if (width > Width) width = Width;
                            }
                            else {
                                if (height > Height) height = Height;
                            }
                            g.Clip = new Region(new Rectangle((int)Left, (int)Top, (int)Width, (int)Height));
                            // This overload stretches or shrinks the bitmap to the clamped size.
                            g.DrawImage(bitmap, (int)Left, (int)Top, width, height);
                        }
                        // A new bitmap is produced on every paint, so it is released right after
                        // drawing.
                        bitmap.Dispose();
                    }
                }
            }
            finally
            {
                // Runs whether or not rendering failed, so base painting and the border below use
                // the original clip.
                g.Clip = OriginalRegion;
            }
            // Called after the clip is restored, so base painting is not confined to the barcode
            // rectangle.
            base.OnPaint_zm(sender, e);
            // Drawn last so the border sits on top of the barcode image.
            _Border_zm.Render(g, Bounds);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only sets the flag; the actual rebuild happens in Update_pm.
        /// </summary>
        void PropertyChanged_pm() {
            _update_pm = true;
        }

        /// <summary>
        /// Called from OnPaint_zm and IsValidCode before they use the renderer.
        /// </summary>
        void Update_pm() {
            if (_update_pm) {
                SetBarcodeGraphics(this);
            }
            // Cleared only after SetBarcodeGraphics returns; if it throws, the flag stays true and
            // the next call retries the rebuild.
            _update_pm = false;
        }

        /// <summary>
        /// Makes the renderer match the control. For the selected type it keeps the current
        /// renderer when its BarcodeType already matches, otherwise it creates a new one of the
        /// right class. It then copies the type-specific settings and finally the shared settings
        /// onto that renderer. If the type matches no branch, the current renderer is kept and only
        /// the shared settings are copied.
        /// </summary>
        static void SetBarcodeGraphics(obtaDexBarcode bc)
        {
            if (bc._barcodeType_pm == BarCodeType.CodaBar) {
                CodaBarGraphics cbg;
                // The cast relies on a renderer reporting CodaBar being a CodaBarGraphics; the
                // same check-then-cast pattern repeats for each type below.
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.CodaBar) {
                    cbg = (CodaBarGraphics)bc._barcodeGraphics_pm;
                }
                else {
                    cbg = new CodaBarGraphics();
                }
                cbg.StartStopPair = bc._startStopPair_pm;
                cbg.WideNarrowRatio = bc._wideNarrowRatio_pm;
                bc._barcodeGraphics_pm = cbg;
            }
            else if (bc._barcodeType_pm == BarCodeType.Code11) {
                Code11Graphics c11g;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.Code11) {
                    c11g = (Code11Graphics)bc._barcodeGraphics_pm;
                }
                else {
                    c11g = new Code11Graphics();
                }
                c11g.CheckSum = bc._code11CheckSum_pm;
                bc._barcodeGraphics_pm = c11g;
            }
            else if (bc._barcodeType_pm == BarCodeType.Code128) {
                // Code128, Code93, Code93Extended, Matrix2of5 and PostNet have no type-specific
                // settings here, so their branches only replace the renderer when the type
                // changes.
                if (bc._barcodeGraphics_pm.BarcodeType != BarCodeType.Code128) {
                    bc._barcodeGraphics_pm = new Code128Graphics();
                }
            }
            else if (bc._barcodeType_pm == BarCodeType.Code39) {
                Code39Graphics c39g;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.Code39) {
                    c39g = (Code39Graphics)bc._barcodeGraphics_pm;
                }
                else {
                    c39g = new Code39Graphics();
                }
                c39g.WideNarrowRatio = bc._wideNarrowRatio_pm;
                bc._barcodeGraphics_pm = c39g;
            }
            else if (bc._barcodeType_pm == BarCodeType.Code39Extended) {
                Code39ExtendedGraphics c39eg;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.Code39Extended) {
                    c39eg = (Code39ExtendedGraphics)bc._barcodeGraphics_pm;
                }
                else {
                    c39eg = new Code39ExtendedGraphics();
                }
                c39eg.WideNarrowRatio = bc._wideNarrowRatio_pm;
                bc._barcodeGraphics_pm = c39eg;
            }
            else if (bc._barcodeType_pm == BarCodeType.Code93) {
                if (bc._barcodeGraphics_pm.BarcodeType != BarCodeType.Code93) {
                    bc._barcodeGraphics_pm = new Code93Graphics();
                }
            }
            else if (bc._barcodeType_pm == BarCodeType.Code93Extended) {
                if (bc._barcodeGraphics_pm.BarcodeType != BarCodeType.Code93Extended) {
                    bc._barcodeGraphics_pm = new Code93ExtendedGraphics();
                }
            }
            else if (bc._barcodeType_pm == BarCodeType.EAN128) {
                EAN128Graphics ean128g;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.EAN128) {
                    ean128g = (EAN128Graphics)bc._barcodeGraphics_pm;
                }
                else {
                    ean128g = new EAN128Graphics();
                }
                ean128g.FNC1Substitute = bc._FNC1Sub_pm;
                bc._barcodeGraphics_pm = ean128g;
            }
            else if (bc._barcodeType_pm == BarCodeType.EAN13) {
                EAN13Graphics ean13g;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.EAN13) {
                    ean13g = (EAN13Graphics)bc._barcodeGraphics_pm;
                }
                else {
                    ean13g = new EAN13Graphics();
                }
                ean13g.SupplementLeftPad = bc._suppLeftPad_pm;
                ean13g.UPCSupplement = bc._upcSupp_pm;
                ean13g.UPCSupplementText = bc._upcSuppText_pm;
                bc._barcodeGraphics_pm = ean13g;
            }
            else if (bc._barcodeType_pm == BarCodeType.EAN8) {
                EAN8Graphics ean8g;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.EAN8) {
                    ean8g = (EAN8Graphics)bc._barcodeGraphics_pm;
                }
                else {
                    ean8g = new EAN8Graphics();
                }
                ean8g.SupplementLeftPad = bc._suppLeftPad_pm;
                ean8g.UPCSupplement = bc._upcSupp_pm;
                ean8g.UPCSupplementText = bc._upcSuppText_pm;
                bc._barcodeGraphics_pm = ean8g;
            }
            else if (bc._barcodeType_pm == BarCodeType.Industrial2of5) {
                Industrial2of5Graphics i2o5g;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.Industrial2of5) {
                    i2o5g = (Industrial2of5Graphics)bc._barcodeGraphics_pm;
                }
                else {
                    i2o5g = new Industrial2of5Graphics();
                }
                i2o5g.WideNarrowRatio = bc._wideNarrowRatio_pm;
                bc._barcodeGraphics_pm = i2o5g;
            }
            else if (bc._barcodeType_pm == BarCodeType.Interleaved2of5) {
                Interleaved2of5Graphics i2o5g;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.Interleaved2of5) {
                    i2o5g = (Interleaved2of5Graphics)bc._barcodeGraphics_pm;
                }
                else {
                    i2o5g = new Interleaved2of5Graphics();
                }
                i2o5g.WideNarrowRatio = bc._wideNarrowRatio_pm;
                bc._barcodeGraphics_pm = i2o5g;
            }
            else if (bc._barcodeType_pm == BarCodeType.Matrix2of5) {
                if (bc._barcodeGraphics_pm.BarcodeType != BarCodeType.Matrix2of5) {
                    bc._barcodeGraphics_pm = new Matrix2of5Graphics();
                }
            }
            else if (bc._barcodeType_pm == BarCodeType.MSI) {
                MSIGraphics msig;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.MSI) {
                    msig = (MSIGraphics)bc._barcodeGraphics_pm;
                }
                else {
                    msig = new MSIGraphics();
                }
                msig.CheckSumType = bc._msiCheckSum_pm;
                bc._barcodeGraphics_pm = msig;
            }
            else if (bc._barcodeType_pm == BarCodeType.PostNet) {
                if (bc._barcodeGraphics_pm.BarcodeType != BarCodeType.PostNet) {
                    bc._barcodeGraphics_pm = new PostNetGraphics();
                }
            }
            else if (bc._barcodeType_pm == BarCodeType.UPCA) {
                UPCAGraphics upcg;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.UPCA) {
                    upcg = (UPCAGraphics)bc._barcodeGraphics_pm;
                }
                else {
                    upcg = new UPCAGraphics();
                }
                upcg.SupplementLeftPad = bc._suppLeftPad_pm;
                upcg.UPCSupplement = bc._upcSupp_pm;
                upcg.UPCSupplementText = bc._upcSuppText_pm;
                bc._barcodeGraphics_pm = upcg;
            }
            else if (bc._barcodeType_pm == BarCodeType.UPCE) {
                UPCEGraphics upceg;
                if (bc._barcodeGraphics_pm.BarcodeType == BarCodeType.UPCE) {
                    upceg = (UPCEGraphics)bc._barcodeGraphics_pm;
                }
                else {
                    upceg = new UPCEGraphics();
                }
                upceg.SupplementLeftPad = bc._suppLeftPad_pm;
                upceg.UPCSupplement = bc._upcSupp_pm;
                upceg.UPCSupplementText = bc._upcSuppText_pm;
                bc._barcodeGraphics_pm = upceg;
            }
            // props
            bc._barcodeGraphics_pm.CodeTextVisible = bc._codeTextVisible_pm;
            // Every shared setting is copied on every rebuild, so a renderer created in the
            // branches above takes over all of the control's values rather than its own defaults.
            bc._barcodeGraphics_pm.CodeTextSpace = bc._codeTextSpace_pm;
            bc._barcodeGraphics_pm.CodeTextAsSymbol = bc._codeTextAsSymbol_pm;
            bc._barcodeGraphics_pm.CodeTextFont = bc._codeTextFont_pm;
            bc._barcodeGraphics_pm.CodeTextAlignment = bc._codeTextAlignment_pm;
            bc._barcodeGraphics_pm.CaptionText = bc._captionText_pm;
            bc._barcodeGraphics_pm.CaptionSpace = bc._captionSpace_pm;
            bc._barcodeGraphics_pm.CaptionAlignment = bc._captionAlignment_pm;
            bc._barcodeGraphics_pm.CaptionType = bc._captionType_pm;
            bc._barcodeGraphics_pm.CaptionFont = bc._captionFont_pm;
            bc._barcodeGraphics_pm.TopMargin = bc._topMargin_pm;
            bc._barcodeGraphics_pm.BottomMargin = bc._bottomMargin_pm;
            bc._barcodeGraphics_pm.RightMargin = bc._rightMargin_pm;
            bc._barcodeGraphics_pm.LeftMargin = bc._leftMargin_pm;
            bc._barcodeGraphics_pm.BackColor = bc._backcolor_pm;
            bc._barcodeGraphics_pm.ForeColor = bc._forecolor_pm;
            bc._barcodeGraphics_pm.Orientation = bc._orientation_pm;
            bc._barcodeGraphics_pm.EnableCheckSum = bc._enableCheckSum_pm;
            bc._barcodeGraphics_pm.BarHeight = bc._barHeight_pm;
            bc._barcodeGraphics_pm.Module = bc._module_pm;
            bc._barcodeGraphics_pm.Unit = bc._unit_pm;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Checks the data against the currently selected symbology. It rebuilds the renderer first
        /// when settings are dirty, so a just-changed BarcodeType is honoured. It returns false
        /// only when no renderer exists.
        /// </summary>
        public bool IsValidCode(string data) {
            if (_barcodeGraphics_pm != null) {
                // Without this call, validation after a type change would still use the previous
                // type's rules.
                Update_pm();
                return _barcodeGraphics_pm.IsValidData(data);
            }
            // Reached only when _barcodeGraphics_pm is null, which the constructors shown here
            // never leave it.
            return false;
        }
        /// <summary>
        /// Validates supplement text with the EAN13Graphics static helper and the current
        /// UPCSupplement setting, whatever BarcodeType is selected. No renderer is involved, so
        /// Update_pm is not called.
        /// </summary>
        public bool IsValidSupplement(string data) {
            return EAN13Graphics.IsValidSupplement(_upcSupp_pm, data);
        }
        #endregion
    }
}
