namespace DataReports.PDFExport.Emf
{
	/// <summary>What EMF+ objects read from and draw into: the record being read and the PDF page or form.</summary>
	internal class EmfPlusGraphics_gm
	{
		internal MetaInputBuffer_gm metaInput_gm;
		internal PageInfo_gm PageInfo_gm;
		internal ContentStream_gm cs_gm;
		/// <summary>Whether brush alpha becomes an opacity graphics state.</summary>
		internal bool useAlphaBrush_gm = true;
		byte[] _record_pm;

		internal EmfPlusGraphics_gm(PageInfo_gm info, ContentStream_gm cs)
		{
			PageInfo_gm = info;
			cs_gm = cs;
		}

		/// <summary>Starts reading the data of a record.</summary>
		internal void SetRecord_gm(byte[] data)
		{
			_record_pm = data ?? new byte[0];
			metaInput_gm = new MetaInputBuffer_gm(_record_pm);
		}

		/// <summary>The current record's data, whole.</summary>
		internal byte[] GetEmfPlusRawData_gm()
		{
			return _record_pm;
		}
	}
}
