namespace DataReports.PDFExport
{
	/// <summary>A surface drawn on: a page, a form XObject or the watermark. y grows downward; InvertY maps it to PDF space.</summary>
	public interface IPageTemplate
	{
		float Width { get; }
		float Height { get; }
		bool Closed { get; }
		bool UseColors { get; }
		DocumentBase Document { get; }
		float InvertY(float y);
	}
}
