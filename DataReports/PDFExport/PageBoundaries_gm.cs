using System.Drawing;

namespace DataReports.PDFExport
{
	/// <summary>The optional page boxes, in top-down page coordinates.</summary>
	internal class PageBoundaries_gm
	{
		internal RectangleF BleedBox_gm, TrimBox_gm, ArtBox_gm, CropBox_gm;
	}
}
