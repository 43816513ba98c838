namespace DataReports.PDFExport.Graphics
{
	/// <summary>The 2-D symbologies the PDF barcode elements draw.</summary>
	public enum BarCodeType
	{
		QRCode, DataMatrix, PDF417, Aztec
	}
}
