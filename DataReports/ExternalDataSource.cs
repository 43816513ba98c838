/*
 * Wraps a DataFieldSchemaList that callers fill through AddDataFieldSchema; ExtDataManager reads
 * that list to create report fields. A field name that is already present is dropped by the list's
 * Add.
 */
using System;

namespace DataReports
{
	/// <summary>
	/// ExternalDataSource 是一个非数据源的数据源对象。对象内包括一组字段描述对象及数据值。
	/// </summary>
	public class ExternalDataSource
	{

		#region 外部类型属性

		private DataFieldSchemaList _dataSchemaList_pm;
		/// <summary>
		/// 返回字段列表
		/// </summary>
		public DataFieldSchemaList DataFieldSchemaList{
			get {
				return this._dataSchemaList_pm;
			}
		}
		#endregion

		public ExternalDataSource() {
			_dataSchemaList_pm = new DataFieldSchemaList();
		}

		public void AddDataFieldSchema(string fieldname, TypeCode typecode) {
			this._dataSchemaList_pm.Add(new DataFieldSchema(fieldname, typecode));
		}
	}
}
