/*
 * Collects, for one page or form XObject being drawn, the resources its content stream refers to,
 * sorted by kind into lists that become that page's resource dictionary. Each Add method first
 * asks the document-wide DocInfo_gm for the object, which may hand back an object the document
 * already holds. It then records that returned object on this page once. Size and y inversion are
 * passed straight to the page template.
 */
using System;
using System.Drawing;
using System.IO;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>
	/// What one page (or form XObject) being drawn needs: its height for y inversion and the
	/// resources its content stream names, registered through the document's DocInfo_gm.
	/// </summary>
	internal class PageInfo_gm
	{
		IPageTemplate _page_pm;
		PDFGraphics _g_pm;
		DocInfo_gm _docInfo_pm;

		/// <summary>
		/// Objects added through the Add methods appear here at most once, so a resource used many
		/// times on a page is still listed once.
		/// </summary>
		internal PdfObjects_gm Fonts_gm = new PdfObjects_gm();
		internal PdfObjects_gm ExtGStates_gm = new PdfObjects_gm();
		internal PdfObjects_gm PDFImages_gm = new PdfObjects_gm();
		internal PdfObjects_gm XObjects_gm = new PdfObjects_gm();
		internal PdfObjects_gm SpotColors_gm = new PdfObjects_gm();
		internal PdfObjects_gm PatternColors_gm = new PdfObjects_gm();
		internal PdfObjects_gm Shadings_gm = new PdfObjects_gm();
		internal PdfObjects_gm ShadingPatterns_gm = new PdfObjects_gm();
		internal PdfObjects_gm TilingPatterns_gm = new PdfObjects_gm();
		internal PdfObjects_gm Annots_gm = new PdfObjects_gm();
		internal PDFLayers Layers_gm = new PDFLayers();

		internal PageInfo_gm(IPageTemplate page, PDFGraphics g, ref DocInfo_gm docInfo)
		{
			_page_pm = page;
			_g_pm = g;
			_docInfo_pm = docInfo;
		}

		internal DocumentBase Document_gm
		{
			get { return _page_pm.Document; }
		}

		internal float Width_gm
		{
			get { return _page_pm.Width; }
		}

		internal float Height_gm
		{
			get { return _page_pm.Height; }
		}

		internal float InvertY_gm(float y)
		{
			return _page_pm.InvertY(y);
		}

		static void AddTo_pm(PdfObjects_gm list, PdfObject obj)
		{
			// A null is skipped, which keeps a refused opacity state out of the page. The
			// duplicate check is a linear search.
			if (obj != null && !list.Contains_gm(obj))
				list.Add_gm(obj);
		}

		internal PDFFont AddFont_gm(Font font)
		{
			// The page records the object the document returns, not the argument, so the page's
			// resources name the document's object.
			PDFFont f = _docInfo_pm.AddFonts_gm(font);
			AddTo_pm(Fonts_gm, f);
			return f;
		}

		internal PDFFont AddFont_gm(PDFFont font)
		{
			PDFFont f = _docInfo_pm.AddFonts_gm(font);
			AddTo_pm(Fonts_gm, f);
			return f;
		}

		internal PDFImage AddPDFImage_gm(Image image, int hash, ColorSpace cs, bool mask, PDFImage maskImg, int frame)
		{
			PDFImage img = _docInfo_pm.AddPDFImage_gm(image, hash, cs, mask, maskImg, frame, false);
			AddTo_pm(PDFImages_gm, img);
			return img;
		}

		internal PDFImage AddPDFImage_gm(Uri url, string path, Stream stream, ColorSpace cs, bool mask, PDFImage maskImg, int frame)
		{
			PDFImage img = _docInfo_pm.AddPDFImage_gm(url, path, stream, cs, mask, maskImg, frame, false);
			AddTo_pm(PDFImages_gm, img);
			return img;
		}

		internal PdfObject AddXObject_gm(PdfObject xobj)
		{
			PdfObject x = _docInfo_pm.AddXObject_gm(xobj);
			AddTo_pm(XObjects_gm, x);
			return x;
		}

		/// <summary>An opacity state; null when PDF/A rejects it.</summary>
		internal ExtGState AddExtGState_gm(float strokeAlpha, float fillAlpha)
		{
			// This may be null under PDF/A. The caller gets the null back, and AddTo_pm leaves the
			// page's list unchanged.
			ExtGState gs = _docInfo_pm.AddExtGState_gm(strokeAlpha, fillAlpha);
			AddTo_pm(ExtGStates_gm, gs);
			return gs;
		}
	}
}
