/*
 * Writes the document catalog, which links the page tree, outline, form, viewer settings and the
 * catalog's own child objects. Those children (XMP metadata, output intents, open action, layers)
 * are registered first, so they have object numbers when the catalog refers to them. They are
 * written right after the catalog, in the same order. Entries for outlines, form, page mode, open
 * action, layers and embedded files appear only when there is something to refer to.
 */
using System.Collections.Generic;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>
	/// The document catalog (/Root). Written near the end; it registers and writes its own children
	/// (metadata, output intents, open action, layers) after itself.
	/// </summary>
	internal class PdfCatalog : PdfObject
	{
		internal PageMode PageMode_gm = PageMode.UseNone;
		internal PageMode NonFullScreenPageMode_gm = PageMode.UseOutlines;
		internal bool HideToolbar_gm, HideMenubar_gm, HideWindowUI_gm, FitWindow_gm, CenterWindow_gm, DisplayDocTitle_gm;
		internal PdfAction OpenAction_gm;
		internal PDFLayers Layers_gm = new PDFLayers();
		internal List<PdfOutputIntent> outputIntents_gm = new List<PdfOutputIntent>();
		internal PdfXMPMetaData xmpMetaData_gm;

		internal PdfCatalog(DocumentBase doc) : base(doc)
		{
		}

		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
			DocumentBase doc = doc_gm;
			// Registration must come before the references written below, which use each child's
			// objIndex_gm.
			if (xmpMetaData_gm != null) xmpMetaData_gm.Register_gm(doc);
			foreach (PdfOutputIntent oi in outputIntents_gm) oi.Register_gm(doc);
			if (OpenAction_gm != null) OpenAction_gm.Register_gm(doc);
			if (Layers_gm.Size > 0) Layers_gm.Register_gm(doc);

			doc.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs_pm.Write13_gm("<<");
			bs_pm.Write13_gm("/Type /Catalog");
			bs_pm.Write13_gm(string.Format("/Pages {0} 0 R", doc.Pages.objIndex_gm));
			if (doc.outlines_gm != null && doc.outlines_gm.Bookmarks_gm.Count > 0)
				bs_pm.Write13_gm(string.Format("/Outlines {0} 0 R", doc.outlines_gm.objIndex_gm));
			if (doc.form_gm != null && doc.form_gm.Fields.Size > 0)
				bs_pm.Write13_gm(string.Format("/AcroForm {0} 0 R", doc.form_gm.objIndex_gm));
			if (PageMode_gm != PageMode.UseNone)
				bs_pm.Write13_gm("/PageMode /" + PageMode_gm);
			// The preferences dictionary is always written, even when every flag is false and it
			// ends up empty.
			bs_pm.Write13_gm("/ViewerPreferences <<");
			WriteBool_pm(bs_pm, "HideToolbar", HideToolbar_gm);
			WriteBool_pm(bs_pm, "HideMenubar", HideMenubar_gm);
			WriteBool_pm(bs_pm, "HideWindowUI", HideWindowUI_gm);
			WriteBool_pm(bs_pm, "FitWindow", FitWindow_gm);
			WriteBool_pm(bs_pm, "CenterWindow", CenterWindow_gm);
			WriteBool_pm(bs_pm, "DisplayDocTitle", DisplayDocTitle_gm);
			if (PageMode_gm == PageMode.FullScreen)
				bs_pm.Write13_gm("/NonFullScreenPageMode /" + NonFullScreenPageMode_gm);
			bs_pm.Write13_gm(">>");
			if (OpenAction_gm != null)
				bs_pm.Write13_gm(string.Format("/OpenAction {0} 0 R", OpenAction_gm.objIndex_gm));
			if (Layers_gm.Size > 0)
				Layers_gm.WriteProperties_gm(bs_pm, doc.OCGListMode);
			if (xmpMetaData_gm != null)
				bs_pm.Write13_gm(string.Format("/Metadata {0} 0 R", xmpMetaData_gm.objIndex_gm));
			if (outputIntents_gm.Count > 0)
			{
				bs_pm.Write_gm("/OutputIntents [");
				foreach (PdfOutputIntent oi in outputIntents_gm)
					bs_pm.Write_gm(string.Format("{0} 0 R ", oi.objIndex_gm));
				bs_pm.Write13_gm("]");
			}
			if (doc.embeddedFiles_gm.Count > 0)
			{
				bs_pm.Write_gm("/Names << /EmbeddedFiles << /Names [");
				Encryptor_gm enc = doc.Encryptor_gm;
				// The catalog's own key is made before the file names are written, because they
				// are strings of this object.
				if (enc != null)
					enc.GenerateObjKey_gm(objIndex_gm, 0);
				// A name tree's keys go in sorted order, whatever order the files were added in.
				List<PdfEmbeddedFile> byName = new List<PdfEmbeddedFile>(doc.embeddedFiles_gm);
				// Ordinal order compares character codes, so "B.xml" sorts before "a.xml".
				byName.Sort((a, b) => string.CompareOrdinal(a.FileName, b.FileName));
				foreach (PdfEmbeddedFile f in byName)
				{
					PdfString.WriteString_gm(bs_pm, f.FileName, enc);
					bs_pm.Write_gm(string.Format(" {0} 0 R ", f.objIndex_gm));
				}
				bs_pm.Write13_gm("] >> >>");
				// PDF/A-3 names the files that belong to the document in /AF.
				if (doc.ComformanceLevel >= ComformanceLevel.PDF3B)
				{
					bs_pm.Write_gm("/AF [");
					foreach (PdfEmbeddedFile f in doc.embeddedFiles_gm)
						bs_pm.Write_gm(string.Format("{0} 0 R ", f.objIndex_gm));
					bs_pm.Write13_gm("]");
				}
			}
			bs_pm.Write13_gm(">>");
			bs_pm.Write13_gm("endobj");

			if (xmpMetaData_gm != null) xmpMetaData_gm.Write_gm(ref bs_pm);
			foreach (PdfOutputIntent oi in outputIntents_gm) oi.Write_gm(ref bs_pm);
			if (OpenAction_gm != null) OpenAction_gm.Write_gm(ref bs_pm);
			if (Layers_gm.Size > 0) Layers_gm.Write_gm(ref bs_pm);
		}

		static void WriteBool_pm(BufferStream_gm bs, string key, bool value)
		{
			if (value)
				bs.Write13_gm("/" + key + " true");
		}
	}
}
