namespace DataReports.PDFExport.Element
{
	/// <summary>A form XObject; its Width and Height are the template's.</summary>
	public interface IFormXObject : IPageTemplate
	{
	}
}
