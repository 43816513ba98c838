/*
 * PropertyChangedArgs carries one property change: the property, its group, and its old and new
 * values. SetValue sets all four together. Properties_zm names the property and PropertyChangeType
 * its group. Each group also has a [Flags] enum, so several changed properties of one group can be
 * gathered into a single value by OR-ing their bits.
 */
using System;

namespace DataReports
{
    /// <summary>
    /// Raised by a control after one of its properties changed; the engine's page-field templates
    /// use it to flag the property group (PropertiesChanged) whose per-row copies must be rebuilt.
    /// </summary>
    public delegate void PropertyChanged(object sender, PropertyChangedArgs e);

    /// <summary>
    /// A control keeps one instance, fills it with SetValue and raises it. Values are the boxed
    /// originals, so handlers can compare NewValue with their snapshot.
    /// </summary>
    public class PropertyChangedArgs : EventArgs
    {
        /// <summary>
        /// The setters are private, so SetValue is the only way to change these four, and they
        /// always describe the same change.
        /// </summary>
        public PropertyChangeType Type { get; private set; }
        public Properties_zm Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }

        /// <summary>
        /// Overwrites every field, including with null, so a reused instance keeps nothing from the
        /// previous change. A handler must read or copy the values before the next SetValue call
        /// replaces them.
        /// </summary>
        public void SetValue(Properties_zm property, PropertyChangeType type, object oldValue, object newValue)
        {
            this.Property = property;
            this.Type = type;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }

    /// <summary>
    /// The property carried in PropertyChangedArgs. Barcode margins reuse Top_zm, Left_zm,
    /// Bottom_zm and Right_zm under PropertyChangeType.Margin.
    /// </summary>
    public enum Properties_zm
    {
        /// <summary>
        /// The values are implicit: Top_zm is 0 and each later member adds one. Inserting a member
        /// renumbers everything after it; for example, Bottom_zm is 6 and Right_zm is 7.
        /// </summary>
        Top_zm,
        Left_zm,
        Width_zm,
        Height_zm,
        Location_zm,
        Size_zm,
        Bottom_zm,
        Right_zm,
        TextFont_zm,
        OutputFormat_zm,
        TextAlign_zm,
        WordWrap_zm,
        RightToLeft_zm,
        BackColor_zm,
        ForeColor_zm,
        LineStyle_zm,
        LineColor_zm,
        LineWeight_zm,
        X1_zm,
        Y1_zm,
        X2_zm,
        Y2_zm,
        PictureAlignment_zm,
        SizeMode_zm,
        ShapeStyle_zm,
        Text_zm,
        AutoSize_zm,
        BarcodeType_zm,
        Orientation_zm,
        Unit_zm,
        DpiX_zm,
        DpiY_zm,
        CaptionAlignment_zm,
        CaptionFont_zm,
        CaptionSpace_zm,
        CaptionType_zm,
        Code11CheckSumType_zm,
        EnableCheckSum_zm,
        FNC1Substitute_zm,
        Module_zm,
        MSICheckSumType_zm,
        StartStopPair_zm,
        WideNarrowRatio_zm,
        BarHeight_zm,
        CodeTextAlignment_zm,
        CodeTextAsSymbol_zm,
        CodeTextFont_zm,
        CodeTextSpace_zm,
        CodeTextVisible_zm,
        UPC_zm,
        UPCText_zm,
        UPCLeftPad_zm
    }

    /// <summary>
    /// The PropertiesChanged group a property belongs to.
    /// </summary>
    public enum PropertyChangeType
    {
        /// <summary>
        /// Bound is 0, the default, so a new PropertyChangedArgs reports Bound until SetValue runs.
        /// </summary>
        Bound,
        TextFormat,
        Color,
        Line,
        LineBase,
        Image,
        Shape,
        Check,
        CrossSection,
        Bar,
        BarBase,
        BarCap,
        BarText,
        BarUPC,
        Margin
    }

    /// <summary>
    /// Each flag is a distinct power of two, so changes combine with |. For example, Top | Width is
    /// 1 + 4 = 5. Test a flag with &amp; or HasFlag; None (0) means nothing in the group changed.
    /// </summary>
    [Flags] public enum BoundChanged { None = 0, Top = 1, Left = 2, Width = 4, Height = 8 }
    [Flags] public enum TextChanged { None = 0, Font = 1, OutputFormat = 2, TextAlign = 4, WordWrap = 8, RightToLeft = 16 }
    [Flags] public enum ColorChanged { None = 0, BackColor = 1, ForeColor = 2 }
    [Flags] public enum LineChanged { None = 0, LineStyle = 1, LineColor = 2, LineWeight = 4 }
    /// <summary>
    /// Uses the same bit values as LineChanged, and ShapeChanged adds ShapeStyle as 8 on top of
    /// them.
    /// </summary>
    [Flags] public enum CrossSectionChanged { None = 0, LineStyle = 1, LineColor = 2, LineWeight = 4 }
    [Flags] public enum ShapeChanged { None = 0, LineStyle = 1, LineColor = 2, LineWeight = 4, ShapeStyle = 8 }
    [Flags] public enum LineBaseChanged { None = 0, X1 = 1, Y1 = 2, X2 = 4, Y2 = 8 }
    [Flags] public enum ImageChanged { None = 0, BackColor = 1, PictureAlignment = 2, SizeMode = 4 }
    [Flags] public enum CheckChanged { None = 0, CheckBound = 1, StringBound = 2, Text = 4 }
    /// <summary>
    /// Has only None, so it cannot record any changed property.
    /// </summary>
    [Flags] public enum RTFChanged { None = 0 }
    /// <summary>
    /// The bit order is Top, Bottom, Right, Left, unlike Properties_zm's order of Top_zm, Left_zm,
    /// Bottom_zm, Right_zm. Map between the two by name, not by numeric value.
    /// </summary>
    [Flags] public enum MarginChanged { None = 0, Top = 1, Bottom = 2, Right = 4, Left = 8 }
    /// <summary>
    /// The largest bit is 128, so all eight flags together total 255.
    /// </summary>
    [Flags] public enum BarChanged { None = 0, BarHeight = 1, Code11CheckSumType = 2, EnableCheckSum = 4, FNC1Substitute = 8, Module = 16, MSICheckSumType = 32, StartStopPair = 64, WideNarrowRatio = 128 }
    [Flags] public enum BarBaseChanged { None = 0, AutoSize = 1, BarcodeType = 2, Orientation = 4, Unit = 8, DpiX = 16, DpiY = 32 }
    [Flags] public enum BarCapChanged { None = 0, CaptionAlignment = 1, CaptionFont = 2, CaptionSpace = 4, CaptionType = 8 }
    [Flags] public enum BarTextChanged { None = 0, CodeTextAlignment = 1, CodeTextAsSymbol = 2, CodeTextFont = 4, CodeTextSpace = 8, CodeTextVisible = 16 }
    [Flags] public enum BarUPCChanged { None = 0, UPC = 1, UPCText = 2, UPCLeftPad = 4 }
}
