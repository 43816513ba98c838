using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>An ICC colour profile stream (RGB, /N 3) for an output intent.</summary>
	public class PdfICCProfile : PdfObject
	{
		byte[] _profile_pm;

		public PdfICCProfile(byte[] profile)
		{
			_profile_pm = profile ?? new byte[0];
		}

		public PdfICCProfile(string path) : this(System.IO.File.ReadAllBytes(path))
		{
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			ContentStream_gm s = new ContentStream_gm(_profile_pm, false);
			if (doc_gm.Compress) s.Compress_gm();
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			s.Write_gm(bs, objIndex_gm, doc_gm.Encryptor_gm);
		}
	}
}
