using System;

namespace DataReports.PDFExport.Element
{
	/// <summary>
	/// An indirect PDF object: registered in a document's xref table (objIndex_gm) and written as
	/// "n 0 obj ... endobj".
	/// </summary>
	public abstract class PdfObject : IDisposable
	{
		internal DocumentBase doc_gm;
		internal int objIndex_gm;
		internal int genNum_gm;
		internal bool _isNew_gm = true;
		internal bool _modified_gm;
		internal bool closed_gm;
		internal PdfDictionary dictionary_gm;
		internal long endOfDicMarker_gm;
		internal string _name_gm;

		protected PdfObject()
		{
		}

		protected PdfObject(DocumentBase doc)
		{
			doc_gm = doc;
		}

		internal virtual void Register_gm(DocumentBase doc)
		{
			CheckDocument_gm(doc);
			if (objIndex_gm > 0)
				return;
			objIndex_gm = doc_gm.RegisterNewObject_gm();
		}

		/// <summary>Writes the object; the base writes nothing (objects drawn inline, like the watermark).</summary>
		public virtual void Write_gm(ref BufferStream_gm bs_pm)
		{
		}

		public virtual void Close_gm(ref BufferStream_gm bs_pm)
		{
			closed_gm = true;
		}

		public virtual bool IsModified
		{
			get { return _modified_gm; }
			set { _modified_gm = value; }
		}

		public bool IsNew
		{
			get { return _isNew_gm; }
		}

		public bool IsClosed
		{
			get { return closed_gm; }
		}

		public virtual string NameRef_gm
		{
			get { return _name_gm; }
			set { _name_gm = value; }
		}

		internal void SetNameRef_gm(string name)
		{
			NameRef_gm = name;
		}

		/// <summary>Fonts are named F{n}, images I{n}, other resources by their kind's letter.</summary>
		internal virtual void SetNameRef_gm(int index)
		{
			NameRef_gm = "R" + index.ToString(Helper_gm.InvariantCulture);
		}

		/// <summary>An object belongs to one document; registering it in another throws.</summary>
		internal void CheckDocument_gm(DocumentBase doc)
		{
			if (doc_gm != null && doc != null && (object)doc_gm != (object)doc && objIndex_gm > 0)
				throw new InvalidOperationException("The object belongs to another document.");
			if (doc != null)
			{
				if ((object)doc_gm != (object)doc)
					objIndex_gm = 0;
				doc_gm = doc;
			}
		}

		internal void SetObjectRef_gm(int index, int gen)
		{
			objIndex_gm = index;
			genNum_gm = gen;
		}

		internal string GetDictItemAsString_gm(string key, bool asName)
		{
			PdfData d = dictionary_gm != null ? dictionary_gm[key] : null;
			if (d is PdfString)
				return ((PdfString)d).Value_gm;
			if (d is PdfName)
				return ((PdfName)d).Value_gm;
			return d != null ? d.ToString() : null;
		}

		public DocumentBase GetDocument()
		{
			return doc_gm;
		}

		/// <summary>Lets one object be written again into the next export of the same document.</summary>
		public virtual void Dispose()
		{
			objIndex_gm = 0;
			closed_gm = false;
		}
	}
}
