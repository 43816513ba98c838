namespace DataReports.Barcodes
{
    /// <summary>The 1-D symbologies a barcode control can draw.</summary>
    public enum BarCodeType
    {
        CodaBar, Code11, Code128, Code39, Code39Extended, Code93, Code93Extended, EAN128, EAN13, EAN8,
        Industrial2of5, Interleaved2of5, Matrix2of5, MSI, PostNet, UPCA, UPCE
    }

    /// <summary>Turn of the drawn barcode, clockwise. The aliases are the names other parts use.</summary>
    public enum Orientation
    {
        Angle0, Angle90, Angle180, Angle270,
        Horizontal = Angle0, Top = Angle0, UpsideDown = Angle180, Bottom = Angle180
    }

    /// <summary>Horizontal alignment of the code text and the caption.</summary>
    public enum TextAlignment { Left, Center, Right }

    /// <summary>Where the caption goes: nowhere, above or below the barcode.</summary>
    public enum CaptionType { None, Above, Below }

    /// <summary>Code 11 check digits.</summary>
    public enum Code11CheckSum { None, UseC, UseBoth_CandK }

    /// <summary>MSI check digits.</summary>
    public enum MSICheckSum { Modulo10, Modulo11, Modulo1010, Modulo1110 }

    /// <summary>Codabar start and stop characters, start letter first.</summary>
    public enum CodaBarStartStopPair { AA, AB, AC, AD, BA, BB, BC, BD, CA, CB, CC, CD, DA, DB, DC, DD }

    /// <summary>UPC/EAN add-on symbol.</summary>
    public enum UPCSupplement { None, Digits2, Digits5 }
}
