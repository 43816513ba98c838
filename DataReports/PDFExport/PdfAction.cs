/*
 * Writes action dictionaries as indirect objects. The base class writes the header, /Type /Action
 * and the closing, and a subclass supplies the entries in between, as JScriptAction does with a
 * JavaScript string. AdditionalAction pairs a trigger event name with an action and passes
 * register and write calls through to it. AdditionalActions holds a list of these.
 */
using System.Collections.Generic;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>An action dictionary object (open action, field trigger).</summary>
	public abstract class PdfAction : PdfObject
	{
		protected PdfAction(DocumentBase doc) : base(doc)
		{
		}

		/// <summary>The entries after /Type /Action.</summary>
		internal abstract void WriteEntries_gm(BufferStream_gm bs, Encryptor_gm enc);

		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			// The object key is made before the subclass writes any string, so its strings are
			// encrypted with this object's number.
			if (enc != null)
				enc.GenerateObjKey_gm(objIndex_gm, 0);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs_pm.Write_gm("<</Type /Action ");
			WriteEntries_gm(bs_pm, enc);
			bs_pm.Write13_gm(">>");
			bs_pm.Write13_gm("endobj");
		}
	}

	/// <summary>Runs a JavaScript.</summary>
	public class JScriptAction : PdfAction
	{
		internal string script_gm;

		public JScriptAction(DocumentBase doc, string script) : base(doc)
		{
			// A null script becomes an empty /JS string rather than failing when written.
			script_gm = script ?? string.Empty;
		}

		internal override void WriteEntries_gm(BufferStream_gm bs, Encryptor_gm enc)
		{
			bs.Write_gm("/S /JavaScript /JS ");
			PdfString.WriteString_gm(bs, script_gm, enc);
		}
	}

	/// <summary>An action run on a trigger event (K, F, V, C, E, X ...).</summary>
	public class AdditionalAction
	{
		internal string triggerEvent_gm;
		internal PdfAction action_gm;

		public AdditionalAction(string triggerEvent, PdfAction action)
		{
			triggerEvent_gm = triggerEvent;
			action_gm = action;
		}

		internal void Register_gm(DocumentBase doc)
		{
			action_gm.Register_gm(doc);
		}

		internal void Write_gm(ref BufferStream_gm bs)
		{
			action_gm.Write_gm(ref bs);
		}
	}

	public class AdditionalActions
	{
		List<AdditionalAction> _items_pm = new List<AdditionalAction>();

		public int Count
		{
			get { return _items_pm.Count; }
		}

		public AdditionalAction this[int index]
		{
			get { return _items_pm[index]; }
		}

		public void Add(AdditionalAction action)
		{
			// A null is ignored, so the indexer never returns null.
			if (action != null)
				_items_pm.Add(action);
		}
	}
}
