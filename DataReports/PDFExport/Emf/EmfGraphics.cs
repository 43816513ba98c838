using System;
using System.Drawing;
using System.Drawing.Imaging;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport.Emf
{
	/// <summary>
	/// A form XObject made from a metafile (rich text). The metafile is drawn into a 300 dpi
	/// bitmap placed over the whole form, so its text is not selectable.
	/// </summary>
	internal class EmfGraphics : PdfFormXObject
	{
		internal EmfGraphics(float width, float height, DocumentBase document, bool embedFont)
			: base(width, height, document, embedFont)
		{
		}

		internal void ReadMetafile_gm(Metafile metafile)
		{
			DocInfo_gm di = doc_gm.docInfo_gm;
			PageInfo_gm = new PageInfo_gm(this, null, ref di);
			cs_gm = new ContentStream_gm();
			int w = Math.Max(1, (int)(width_gm * 300 / 72)), h = Math.Max(1, (int)(height_gm * 300 / 72));
			using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
			{
				bmp.SetResolution(300, 300);
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
					g.DrawImage(metafile, 0, 0, w, h);
				PDFImage img = PageInfo_gm.AddPDFImage_gm(bmp, bmp.GetHashCode(), ColorSpace.RGB, false, null, -1);
				if (img != null)
					cs_gm.Write10_gm(string.Format("q {0} 0 0 {1} 0 0 cm /{2} Do Q", Converter_gm.ToString_gm(width_gm), Converter_gm.ToString_gm(height_gm), img.NameRef_gm));
			}
		}
	}
}
