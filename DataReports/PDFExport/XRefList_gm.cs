using System.Collections.Generic;

namespace DataReports.PDFExport
{
	/// <summary>The document's cross-reference entries, indexed by object number.</summary>
	internal class XRefList_gm : List<XRef_gm>
	{
	}
}
