/*
 * A thin list of PDF objects, used for resource lists such as a page's. The typed subclasses hide
 * the indexer with one that casts to their element type. Reading through them gives a typed
 * object, while reading through a PdfObjects_gm variable uses the untyped indexer.
 */
using System.Collections.Generic;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>A list of PDF objects; the typed lists below only narrow the indexer.</summary>
	internal class PdfObjects_gm
	{
		protected List<PdfObject> items_gm = new List<PdfObject>();

		internal int Size_gm
		{
			get { return items_gm.Count; }
		}

		internal PdfObject this[int index]
		{
			get { return items_gm[index]; }
		}

		internal void Add_gm(PdfObject obj)
		{
			items_gm.Add(obj);
		}

		internal bool Contains_gm(PdfObject obj)
		{
			// This uses the list's default equality and searches every item in turn.
			return items_gm.Contains(obj);
		}

		internal void Clear_gm()
		{
			items_gm.Clear();
		}
	}

	/// <summary>
	/// The cast throws InvalidCastException if an object of another type was added, since Add_gm
	/// accepts any PdfObject.
	/// </summary>
	internal class PDFFonts_gm : PdfObjects_gm { internal new PDFFont this[int i] => (PDFFont)items_gm[i]; }
	internal class ExtGStates_gm : PdfObjects_gm { internal new ExtGState this[int i] => (ExtGState)items_gm[i]; }
	internal class PDFImages_gm : PdfObjects_gm { internal new PDFImage this[int i] => (PDFImage)items_gm[i]; }
	internal class Annotations_gm : PdfObjects_gm { internal new PdfAnnot this[int i] => (PdfAnnot)items_gm[i]; }
	internal class PdfSpotColors_gm : PdfObjects_gm { internal new PdfSpotColor_gm this[int i] => (PdfSpotColor_gm)items_gm[i]; }
	internal class PdfPatternColors_gm : PdfObjects_gm { internal new PdfPatternColor_gm this[int i] => (PdfPatternColor_gm)items_gm[i]; }
	internal class PdfShadings_gm : PdfObjects_gm { internal new PDFShading this[int i] => (PDFShading)items_gm[i]; }
	internal class PdfShadingPatterns_gm : PdfObjects_gm { internal new PDFShadingPattern this[int i] => (PDFShadingPattern)items_gm[i]; }
	internal class PdfTilingPatterns_gm : PdfObjects_gm { internal new PDFTilingPattern this[int i] => (PDFTilingPattern)items_gm[i]; }
}
