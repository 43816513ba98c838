namespace DataReports.PDFExport.Element
{
	/// <summary>Dash pattern of a PDF stroke.</summary>
	public enum LineStyle { Solid, Dot, Dash }
	public enum PdfDataType_gm { Null, Bool, Number, String, Name, Array, Dictionary, Ref }
}
