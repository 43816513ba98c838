/*
 * Declares the public and internal enumerations shared across the PDF export, from page and
 * document settings to colour, encryption, annotation and unit choices. Several of them are
 * written into PDF by their member names.
 */
namespace DataReports.PDFExport
{
	/// <summary>Written as the catalog's /PageMode value by its name.</summary>
	public enum PageMode { UseNone, UseOutlines, UseThumbs, FullScreen, UseOC, UseAttachments }
	public enum PDFVersion { NULL, PDF13, PDF14, PDF15, PDF16, PDF17 }
	public enum ComformanceLevel { NONE = 0, PDF1B, PDF2B, PDF3B, ZUGFeRDBasic, ZUGFeRDComfort, ZUGFeRDExtended }
	public enum OCGListMode { VisiblePages, AllPages }
	public enum XRefType { Table, Stream }
	internal enum PdfDocMode_gm { Read_gm = 0, Create_gm }
	public enum PageRotate { Angle0, Angle90, Angle180, Angle270 }
	public enum PageSize { A0, A1, A2, A3, A4, A5, B4, B5, Letter, Legal, Tabloid, Ledger, Statement, Executive, Folio, Quarto, Custom }
	public enum TextAlignment { Left, Center, Right, Justify }
	[System.Flags]
	public enum GraphicsMode { stroke = 1, fill = 2 }
	public enum ColorSpace { RGB, Gray, CMYK }
	/// <summary>The standard 14 fonts; the name with the style gives the /BaseFont.</summary>
	public enum StandardFonts { Helvetica, Times, Courier, Symbol, ZapfDingbats }
	/// <summary>
	/// Encryptor_gm maps these in order to security handler revisions 2, 3, 4 and 6.
	/// </summary>
	public enum Encryption { RC4_40Bit, RC4_128Bit, AES_128Bit, AES_256Bit }
	internal enum ColorType_gm { RGB_gm, GRAY_gm, CMYK_gm, Seperation_gm, Pattern_gm }
	public enum BlendModes { Normal, Compatible, Multiply, Screen, Overlay, Darken, Lighten, ColorDodge, ColorBurn, HardLight, SoftLight, Difference, Exclusion }
	public enum RenderingIntents { AbsoluteColorimetric, Perceptual, RelativeColorimetric, Saturation }
	public enum AppearanceType { Normal, Rollover, Down }
	public enum AnnotIcon { Note, Comment, Key, Help, NewParagraph, Paragraph, Insert }
	public enum PdfDestinationType { XYZ, Fit, FitH, FitV, FitR, FitB, FitBH, FitBV }
	internal enum ImageType_gm { UNSUPPORTED_gm, PNG_gm, JPEG_gm }
	internal enum BrushType { SolidColor, HatchFill, TextureFill, PathGradient, LinearGradient }
	internal enum UnitType { World, Display, Pixel, Point, Inch, Document, Millimeter }
	/// <summary>Indexes Converter_gm's scale table, in System.Drawing.GraphicsUnit order from Display.</summary>
	internal enum GraphicsUnits { Display, Document, Pixel, Millimeter, Centimeter, Inch, Point }
}
