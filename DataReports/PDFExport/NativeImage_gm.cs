namespace DataReports.PDFExport
{
	/// <summary>An image from already decoded samples (components × bpc, 8 bits written).</summary>
	internal class NativeImage_gm : PDFImage
	{
		internal NativeImage_gm(int hash, int index, DocumentBase doc, bool mask, int w, int h, int components, int bpc, byte[] data, int[] transparency)
			: base(hash, doc, mask, w, h, components, data, Alpha_pm(w, h, components, data, transparency))
		{
		}

		/// <summary>A colour-key transparency ([min max] per component) becomes a soft mask.</summary>
		static byte[] Alpha_pm(int w, int h, int components, byte[] data, int[] t)
		{
			if (t == null || t.Length < 2 * components)
				return null;
			byte[] a = new byte[w * h];
			for (int p = 0; p < a.Length; p++)
			{
				bool key = true;
				for (int c = 0; c < components; c++)
				{
					int v = data[p * components + c];
					key &= v >= t[2 * c] && v <= t[2 * c + 1];
				}
				a[p] = key ? (byte)0 : (byte)255;
			}
			return a;
		}
	}
}
