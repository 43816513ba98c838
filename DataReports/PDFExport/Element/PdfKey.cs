/*
 * Holds dictionary keys and name values as string constants so that writers share one spelling.
 * Each constant's value equals its identifier, without the leading slash that PdfName adds.
 */
namespace DataReports.PDFExport.Element
{
	/// <summary>Dictionary keys and names as written in the file.</summary>
	internal static class PdfKey
	{
		internal const string Type = "Type", S = "S", K = "K", B = "B", BC = "BC", BG = "BG", BS = "BS", D = "D", I = "I", U = "U", W = "W", MK = "MK";
		internal const string Info = "Info", Metadata = "Metadata", XML = "XML", OutputIntent = "OutputIntent", GTS_PDFA1 = "GTS_PDFA1";
		internal const string OutputCondition = "OutputCondition", OutputConditionIdentifier = "OutputConditionIdentifier", RegistryName = "RegistryName";
		internal const string DestOutputProfile = "DestOutputProfile", StructTreeRoot = "StructTreeRoot";
	}
}
