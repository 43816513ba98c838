namespace DataReports.PDFExport
{
	/// <summary>Whether WriteXRefTable_gm writes a full trailer dictionary.</summary>
	internal class PdfTrailer
	{
		DocumentBase _doc_pm;
		bool _isNew_pm;

		internal PdfTrailer(DocumentBase doc, bool isNew)
		{
			_doc_pm = doc;
			_isNew_pm = isNew;
		}

		internal bool IsNew
		{
			get { return _isNew_pm; }
		}
	}
}
