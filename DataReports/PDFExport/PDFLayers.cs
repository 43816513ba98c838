/*
 * Builds a tree of optional content groups (layers) and writes it into the PDF. PDFLayerBase.Add
 * links a child to its parent, and PDFLayers keeps the root layers in the order they were added.
 * Registration and writing both walk every tree depth-first, parents before children.
 * WriteProperties_gm uses the object numbers given at registration to build the catalog entry, so
 * registration must come first.
 */
using System.Collections.Generic;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>An optional content group (layer), possibly with child layers.</summary>
	public class PDFLayerBase : PdfObject
	{
		public string Name;
		public bool Visible = true;
		internal PDFLayerBase parent_gm;
		internal List<PDFLayerBase> children_gm = new List<PDFLayerBase>();

		public PDFLayerBase(string name)
		{
			Name = name;
		}

		public void Add(PDFLayerBase child)
		{
			// The parent link set here lets GetRoot_gm walk up to the top layer.
			child.parent_gm = this;
			children_gm.Add(child);
		}

		internal PDFLayerBase GetRoot_gm()
		{
			PDFLayerBase l = this;
			while (l.parent_gm != null) l = l.parent_gm;
			return l;
		}

		internal void RegisterLayer_gm(DocumentBase doc)
		{
			Register_gm(doc);
			foreach (PDFLayerBase c in children_gm) c.RegisterLayer_gm(doc);
		}

		internal void Collect_gm(List<PDFLayerBase> all)
		{
			all.Add(this);
			foreach (PDFLayerBase c in children_gm) c.Collect_gm(all);
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			// The object key is generated before the name is written, so the name string can be
			// encrypted with it.
			if (enc != null) enc.GenerateObjKey_gm(objIndex_gm, 0);
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs.Write_gm("<</Type /OCG /Name ");
			PdfString.WriteString_gm(bs, Name, enc);
			bs.Write13_gm(">>");
			bs.Write13_gm("endobj");
			// Children are written right after their parent, so one call on a root writes the
			// whole subtree.
			foreach (PDFLayerBase c in children_gm) c.Write_gm(ref bs);
		}
	}

	/// <summary>The document's (or a page's) layers: root layers in order.</summary>
	public class PDFLayers
	{
		List<PDFLayerBase> _items_pm = new List<PDFLayerBase>();

		public int Size
		{
			get { return _items_pm.Count; }
		}

		public PDFLayerBase this[int index]
		{
			get { return _items_pm[index]; }
		}

		public void Add(PDFLayerBase layer)
		{
			// Null and a layer already in the list are ignored, so a root is not written twice.
			if (layer != null && !_items_pm.Contains(layer))
				_items_pm.Add(layer);
		}

		internal void Register_gm(DocumentBase doc)
		{
			foreach (PDFLayerBase l in _items_pm) l.RegisterLayer_gm(doc);
		}

		internal void Write_gm(ref BufferStream_gm bs)
		{
			foreach (PDFLayerBase l in _items_pm) l.Write_gm(ref bs);
		}

		/// <summary>The catalog's /OCProperties: every group, the hidden ones, and the panel order.</summary>
		internal void WriteProperties_gm(BufferStream_gm bs, OCGListMode mode)
		{
			List<PDFLayerBase> all = new List<PDFLayerBase>();
			// Collects the whole forest depth-first, giving the flat list for /OCGs and /OFF.
			foreach (PDFLayerBase l in _items_pm) l.Collect_gm(all);
			bs.Write_gm("/OCProperties <</OCGs [");
			foreach (PDFLayerBase l in all) bs.Write_gm(l.objIndex_gm + " 0 R ");
			bs.Write_gm("] /D <</Order [");
			foreach (PDFLayerBase l in _items_pm) Order_pm(bs, l);
			bs.Write_gm("] /OFF [");
			// Only layers with Visible cleared are listed as off at open.
			foreach (PDFLayerBase l in all) if (!l.Visible) bs.Write_gm(l.objIndex_gm + " 0 R ");
			// The mode's enum name is written as the PDF name for /ListMode.
			bs.Write13_gm(string.Format("] /ListMode /{0}>>>>", mode));
		}

		static void Order_pm(BufferStream_gm bs, PDFLayerBase l)
		{
			bs.Write_gm(l.objIndex_gm + " 0 R ");
			if (l.children_gm.Count == 0) return;
			// Children follow their parent in a nested array; for example A with children B and C
			// is written as "A [B C]".
			bs.Write_gm("[");
			foreach (PDFLayerBase c in l.children_gm) Order_pm(bs, c);
			bs.Write_gm("] ");
		}
	}
}
