using System;
using System.Collections;

namespace DataReports
{
	/// <summary>
	/// A list of objects as a data source. Each field names a public property of the items
	/// ("A.B" follows nested properties).
	/// </summary>
	public class IListDataSource
	{
		private IList _list_pm;
		private DataFieldSchemaList _dataSchemaList_pm;

		public IListDataSource(IList list) {
			_list_pm = list;
			_dataSchemaList_pm = new DataFieldSchemaList();
		}

		public IList List {
			get { return _list_pm; }
			set { _list_pm = value; }
		}

		public DataFieldSchemaList DataFieldSchemaList {
			get { return this._dataSchemaList_pm; }
		}

		public void AddDataFieldSchema(string fieldname, TypeCode typecode) {
			this._dataSchemaList_pm.Add(new DataFieldSchema(fieldname, typecode));
		}
	}
}
