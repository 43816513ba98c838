/*
 * Supplies an RGB ICC profile as a stream object for an output intent, taken from given bytes,
 * from a file, or from an sRGB profile built in code. SRGB_pm builds each tag's data on its own
 * and lays out a tag table that points into a 4-byte-aligned data area. It then puts the 128-byte
 * header in front. Every multi-byte number is written big-endian by hand, since BinaryWriter
 * writes little-endian.
 */
using System;
using System.IO;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>An ICC colour profile stream (RGB, /N 3) for an output intent.</summary>
	public class PdfICCProfile : PdfObject
	{
		byte[] _profile_pm;

		/// <summary>The sRGB IEC 61966-2.1 profile (ICC v2, matrix and tone curves), built in code.</summary>
		public PdfICCProfile() : this(SRGB_pm())
		{
		}

		public PdfICCProfile(byte[] profile)
		{
			_profile_pm = profile ?? new byte[0];
		}

		public PdfICCProfile(string path) : this(System.IO.File.ReadAllBytes(path))
		{
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			ContentStream_gm s = new ContentStream_gm(_profile_pm, false);
			if (doc_gm.Compress) s.Compress_gm();
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs.Write13_gm(string.Format("<</N 3 /Length {0}{1}>>", enc != null ? enc.GetCliperDataSize_gm((int)s.Size_gm) : s.Size_gm, s.Compressed ? " /Filter /FlateDecode" : ""));
			s.WriteStream_gm(bs, objIndex_gm, enc);
			bs.Write13_gm("endobj");
		}

		static void U32_pm(BinaryWriter w, long v)
		{
			// The most significant byte goes first, and bits above 32 are dropped.
			w.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		}

		static void Sig_pm(BinaryWriter w, string s)
		{
			w.Write(System.Text.Encoding.ASCII.GetBytes(s));
		}

		static byte[] Xyz_pm(double x, double y, double z)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			Sig_pm(w, "XYZ ");
			U32_pm(w, 0);
			// Values are s15.16 fixed point, so 1.0 becomes 65536; each XYZ tag is 20 bytes.
			foreach (double v in new[] { x, y, z }) U32_pm(w, (long)Math.Round(v * 65536));
			return ms.ToArray();
		}

		static byte[] SRGB_pm()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			string name = "sRGB IEC61966-2.1";
			// textDescriptionType: ASCII, then empty Unicode and ScriptCode parts.
			Sig_pm(w, "desc"); U32_pm(w, 0); U32_pm(w, name.Length + 1); Sig_pm(w, name + "\0");
			// For this 17-character name the tag comes to 4 + 4 + 4 + 18 + 78 = 108 bytes.
			w.Write(new byte[8 + 3 + 67]);
			byte[] desc = ms.ToArray();
			ms = new MemoryStream(); w = new BinaryWriter(ms);
			Sig_pm(w, "text"); U32_pm(w, 0); Sig_pm(w, "No copyright, use freely\0");
			byte[] cprt = ms.ToArray();
			// The sRGB tone curve, sampled at 1024 points; the three channels share it.
			ms = new MemoryStream(); w = new BinaryWriter(ms);
			Sig_pm(w, "curv"); U32_pm(w, 0); U32_pm(w, 1024);
			for (int i = 0; i < 1024; i++)
			{
				// Each sample is the sRGB decoding of i/1023 scaled to 16 bits, so i = 0 gives 0
				// and i = 1023 gives 65535. Inputs up to 0.04045 use the linear segment.
				double c = i / 1023.0, l = c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
				int v = (int)Math.Round(l * 65535);
				w.Write(new byte[] { (byte)(v >> 8), (byte)v });
			}
			byte[] trc = ms.ToArray();
			// Primaries adapted to D50 (Bradford), white point D65 as in v2 display profiles.
			object[][] tags = {
				new object[] { "desc", desc }, new object[] { "cprt", cprt },
				new object[] { "wtpt", Xyz_pm(0.9505, 1.0, 1.0891) },
				new object[] { "rXYZ", Xyz_pm(0.4361, 0.2225, 0.0139) },
				new object[] { "gXYZ", Xyz_pm(0.3851, 0.7169, 0.0971) },
				new object[] { "bXYZ", Xyz_pm(0.1431, 0.0606, 0.7141) },
				new object[] { "rTRC", trc }, new object[] { "gTRC", trc }, new object[] { "bTRC", trc } };
			// Tag data starts after the 128-byte header, the 4-byte count and 12 bytes per tag:
			// 128 + 4 + 12 × 9 = 240.
			int offset = 128 + 4 + 12 * tags.Length;
			MemoryStream table = new MemoryStream(), data = new MemoryStream();
			BinaryWriter tw = new BinaryWriter(table);
			U32_pm(tw, tags.Length);
			byte[] last = null;
			int lastOffset = 0;
			foreach (object[] t in tags)
			{
				byte[] b = (byte[])t[1];
				// This is a reference comparison. The three TRC tags share one array, so it is
				// stored once and all three table entries point at the same offset. Only adjacent
				// repeats are caught.
				if (b != last)
				{
					lastOffset = offset + (int)data.Length;
					data.Write(b, 0, b.Length);
					while (data.Length % 4 != 0) data.WriteByte(0);
					last = b;
				}
				Sig_pm(tw, (string)t[0]); U32_pm(tw, lastOffset); U32_pm(tw, b.Length);
			}
			ms = new MemoryStream(); w = new BinaryWriter(ms);
			// The first header field is the whole profile size: offset already covers the header
			// and the table, so adding the data area gives the total.
			U32_pm(w, offset + data.Length); U32_pm(w, 0); U32_pm(w, 0x02100000);
			Sig_pm(w, "mntrRGB XYZ ");
			foreach (int v in new[] { 2000, 1, 1, 0, 0, 0 }) w.Write(new byte[] { (byte)(v >> 8), (byte)v });
			Sig_pm(w, "acsp"); w.Write(new byte[24]); U32_pm(w, 0);
			foreach (double v in new[] { 0.9642, 1.0, 0.8249 }) U32_pm(w, (long)Math.Round(v * 65536));
			// With this padding the header is exactly 128 bytes, which matches the 128 in offset.
			// Changing any header field's width would shift every tag offset.
			w.Write(new byte[48]);
			table.WriteTo(ms);
			data.WriteTo(ms);
			return ms.ToArray();
		}
	}
}
