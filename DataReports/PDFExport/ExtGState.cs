/*
 * Writes one graphics state parameter dictionary holding the stroke opacity, the fill opacity and
 * the blend mode. IsEqual_gm compares all three of these values, which lets two states be
 * recognised as the same.
 */
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>A graphics state parameter dictionary: opacities and blend mode.</summary>
	public class ExtGState : PdfObject
	{
		/// <summary>
		/// Written as /CA, the opacity of stroking operations.
		/// </summary>
		public float StrokeOpacity;
		/// <summary>
		/// Written as /ca, the opacity of filling and other non-stroking operations.
		/// </summary>
		public float NoneStrokeOpacity;
		public BlendModes BlendMode = BlendModes.Normal;

		public ExtGState(float strokeOpacity, float fillOpacity, DocumentBase doc) : base(doc)
		{
			StrokeOpacity = strokeOpacity;
			NoneStrokeOpacity = fillOpacity;
		}

		internal static bool IsEqual_gm(ExtGState a, ExtGState b)
		{
			return a.StrokeOpacity == b.StrokeOpacity && a.NoneStrokeOpacity == b.NoneStrokeOpacity && a.BlendMode == b.BlendMode;
		}

		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			// The blend mode is written by its enum name, so BlendModes.Multiply becomes /BM
			// /Multiply.
			bs_pm.Write13_gm(string.Format("<</Type /ExtGState /CA {0} /ca {1} /BM /{2}>>",
				Converter_gm.ToString_gm(StrokeOpacity), Converter_gm.ToString_gm(NoneStrokeOpacity), BlendMode));
			bs_pm.Write13_gm("endobj");
		}
	}
}
