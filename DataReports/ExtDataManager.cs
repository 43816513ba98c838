/*
 * Drives a report whose fields are described by an ExternalDataSource schema rather than read from
 * a store. Fields are added with column index -1 and are not marked as database values. Each
 * DataFetch therefore only steps the fields, raises the DataFetch event and script handler, and
 * steps the bound fields. The row index advances on every call, and EOF is never set here.
 */
using System;

namespace DataReports {
	/// <summary>
	/// ExtDataManager 实现了从Ext类型DataSource取数据的DataManager对象。
	/// </summary>
	internal class ExtDataManager  : DataManager{
		private ExternalDataSource _extdatasource_pm;

		/// <summary>
		/// 用于ExternalDataSource类型数据源
		/// </summary>
		/// <param name="report_pm">所要绑定数据的dbATReport对象</param>
		/// <param name="extdatasource_pm">所要绑定数据的ExternalDataSource对象</param>
		/// <param name="scriptengine_pm">脚本处理引擎</param>
		internal ExtDataManager(obtaDexReport report_pm,ScriptEngine scriptengine_pm, ExternalDataSource extdatasource_pm) : base(report_pm, scriptengine_pm) {
			_extdatasource_pm = extdatasource_pm;
		}
		#region internal
		internal override void Initialize() {
			//add field
			DataFieldSchemaList dataFieldList = _extdatasource_pm.DataFieldSchemaList;
			DataFieldSchema fieldSchema = null;
			for (int i = 0; i < dataFieldList.Count; i ++) {
				fieldSchema = dataFieldList[i];
				// A ColIndex of -1 means GetCurrentDBValue by column number never matches these
				// fields.
				this._fields_zm.Add(fieldSchema.DataFieldName,-1,fieldSchema.TypeCode, false);
			}
		}

		internal override void DataFetch() {
			if(!_moveback_zm) {
				foreach (object field_zm in _fields_zm) {
					((obtaDexField) field_zm).MoveNext();
				}
				//调用DataFetch事件
				_report_zm.CallDataFetch();
				if (_sEngine_zm.IsNew) {
					object[] fetch_arg = {_report_zm,new EventArgs()};
					_sEngine_zm.Invoke("Report",Methods.DataFetch,fetch_arg);
				}
				base.DataFetch();
				// The index rises after the event fires, so handlers running during the first
				// fetch still see -1.
				_rowIndex_zm ++;
			} else {
				_moveback_zm = false;
				_rowIndex_zm ++;
			}
		}
		#endregion
	}
}
