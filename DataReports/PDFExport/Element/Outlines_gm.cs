/*
 * Writes the bookmark tree. Register_gm numbers the root and then each top-level bookmark.
 * Write_gm then emits the root dictionary and every bookmark object, depth first, each linked to
 * its parent and siblings by object number. Those numbers must therefore be registered before
 * Write_gm runs.
 */
namespace DataReports.PDFExport.Element
{
	/// <summary>The outline (bookmark) tree root; it writes its items too, since Bookmark.Write_gm writes nothing.</summary>
	internal class Outlines_gm : PdfObject
	{
		internal Bookmarks Bookmarks_gm;

		internal Outlines_gm(DocumentBase doc) : base(doc)
		{
			Bookmarks_gm = new Bookmarks(this);
		}

		internal override void Register_gm(DocumentBase doc)
		{
			base.Register_gm(doc);
			for (int i = 0; i < Bookmarks_gm.Count; i++)
				Bookmarks_gm[i].Register_gm(doc);
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			Begin_pm(bs, objIndex_gm);
			// /Count counts only the top-level items, e.g. three bookmarks write /Count 3 however
			// many children they have.
			bs.Write13_gm(string.Format("<</Type /Outlines{0} /Count {1}>>", Ends_pm(Bookmarks_gm), Bookmarks_gm.Count));
			bs.Write13_gm("endobj");
			WriteItems_pm(bs, Bookmarks_gm, objIndex_gm);
		}

		void Begin_pm(BufferStream_gm bs, int n)
		{
			// The xref offset is taken before the header is written, so it points at the "n 0 obj"
			// line.
			doc_gm.SetXRefByteOffset_gm(n, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", n));
		}

		static string Ends_pm(Bookmarks items)
		{
			// Three items numbered 5, 6 and 7 give " /First 5 0 R /Last 7 0 R"; no items give an
			// empty string.
			return items.Count == 0 ? "" : string.Format(" /First {0} 0 R /Last {1} 0 R", items[0].objIndex_gm, items[items.Count - 1].objIndex_gm);
		}

		void WriteItems_pm(BufferStream_gm bs, Bookmarks items, int parent)
		{
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			for (int i = 0; i < items.Count; i++)
			{
				Bookmark b = items[i];
				// The object key is made before the title is written, because WriteString_gm
				// encrypts with the current key.
				if (enc != null)
					enc.GenerateObjKey_gm(b.objIndex_gm, 0);
				Begin_pm(bs, b.objIndex_gm);
				bs.Write_gm("<</Title ");
				PdfString.WriteString_gm(bs, b.Title, enc);
				bs.Write_gm(string.Format(" /Parent {0} 0 R", parent));
				if (i > 0) bs.Write_gm(string.Format(" /Prev {0} 0 R", items[i - 1].objIndex_gm));
				if (i < items.Count - 1) bs.Write_gm(string.Format(" /Next {0} 0 R", items[i + 1].objIndex_gm));
				if (b.Nodes.Count > 0)
					bs.Write_gm(string.Format("{0} /Count {1}", Ends_pm(b.Nodes), b.Opened ? b.Nodes.Count : -b.Nodes.Count));
				if (b.Destination != null)
					bs.Write_gm(" /Dest " + b.Destination.ToPdf_gm());
				bs.Write13_gm(">>");
				bs.Write13_gm("endobj");
				WriteItems_pm(bs, b.Nodes, b.objIndex_gm);
			}
		}
	}
}
