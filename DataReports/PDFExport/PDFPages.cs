using System.Collections.Generic;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>The page tree root (/Pages). Write renders the report's pages, then writes the tree.</summary>
	public class PDFPages : PdfObject
	{
		List<int> _kids_pm = new List<int>();
		PdfWatermark _watermark_pm;
		List<Bookmark> _reportBookmarks_pm = new List<Bookmark>();

		internal PDFPages(DocumentBase doc) : base(doc)
		{
		}

		/// <summary>
		/// Pages from..to (1-based, clamped to the report) become PDF pages of the report's page
		/// size, each followed by its content stream; the tree object comes last. The report's
		/// bookmark tree becomes the document outline.
		/// </summary>
		internal void Write(Document doc, int from, int to, ref BufferStream_gm bs)
		{
			if (!doc_gm.IsSinglePassMode)
				_kids_pm.Clear();
			int count = doc.Pages.Count;
			if (from < 1) from = 1;
			if (to > count) to = count;
			if (doc.Report != null && doc.Report.WaterMark != null)
				_watermark_pm = new PdfWatermark(doc_gm, doc.Report.WaterMark, doc.PrintBound, doc.PageHeight);
			bool noCompress = ContentStream_gm.noCompress_gm;
			ContentStream_gm.noCompress_gm = !doc_gm.Compress;
			List<PDFPage> pages = new List<PDFPage>();
			try
			{
				for (int p = from; p <= to; p++)
				{
					Page page = doc.Pages.GetPage(p - 1);
					PDFPage pp = new PDFPage(doc.PageWidth * 72f, doc.PageHeight * 72f);
					pp.doc_gm = doc_gm;
					pp.Initialize(doc.PageWidth * 72f, doc.PageHeight * 72f, doc.LeftMargin * 72f, doc.RightMargin * 72f, doc.ReportWidth * 72f);
					pp.PdfWMark = _watermark_pm;
					_kids_pm.Add(pp.Write_gm(ref page, ref bs));
					pages.Add(pp);
				}
			}
			finally
			{
				ContentStream_gm.noCompress_gm = noCompress;
			}
			// Single pass: the pages of each report join the tree that Close() writes.
			if (!doc_gm.IsSinglePassMode)
				Write_gm(ref bs);
			// Bookmarks made by an earlier export of this document are replaced (in single pass,
			// the reports' bookmarks add up).
			Bookmarks outline = doc_gm.outlines_gm.Bookmarks_gm;
			if (!doc_gm.IsSinglePassMode)
				foreach (Bookmark b in _reportBookmarks_pm)
					outline.Remove(b);
			_reportBookmarks_pm.Clear();
			doc.SetBookmark();
			if (doc.BookmarkNode != null && pages.Count > 0)
				_reportBookmarks_pm.Add(AddBookmark_pm(outline, doc.BookmarkNode, pages, from));
		}

		/// <summary>A node's page outside the range exported goes to the nearest page written; its top is in 96-dpi pixels.</summary>
		static Bookmark AddBookmark_pm(Bookmarks list, BookmarkNode node, List<PDFPage> pages, int from)
		{
			PDFPage page = pages[System.Math.Max(0, System.Math.Min(pages.Count - 1, node.PageIndex - from))];
			Bookmark b = new Bookmark(node.Title, page, node.Bound.Top * 72f / 96f);
			list.Add(b);
			foreach (BookmarkNode child in node.Nodes)
				AddBookmark_pm(b.Nodes, child, pages, from);
			return b;
		}

		/// <summary>Single pass: a page already written joins the tree.</summary>
		internal void AddKid_gm(int objIndex)
		{
			_kids_pm.Add(objIndex);
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs.Write_gm("<</Type /Pages /Kids [");
			foreach (int k in _kids_pm)
				bs.Write_gm(string.Format("{0} 0 R ", k));
			bs.Write13_gm(string.Format("] /Count {0}>>", _kids_pm.Count));
			bs.Write13_gm("endobj");
		}
	}
}
