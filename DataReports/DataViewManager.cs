/*
 * Feeds report fields from a DataView, so rows arrive in the view's order and only the rows it
 * exposes are seen. Fields are created from the underlying table's columns. Each fetch, however,
 * reads values by field name through DataRowView rather than by ordinal, and only for fields
 * marked IsDBValue.
 */
using System;
using System.Data;

namespace DataReports {
	/// <summary>
	/// DataViewManager 从DataView取数据的DataManager对象
	/// </summary>
	internal class DataViewManager : DataManager {
		private DataView _dataview_pm;

		/// <summary>
		/// 用于DataView类型数据源
		/// </summary>
		/// <param name="report_pm">所要绑定数据的dbATReport对象</param>
		/// <param name="dataview_pm"></param>
		/// <param name="scriptengine_pm">脚本处理引擎</param>
		internal DataViewManager(obtaDexReport report_pm,ScriptEngine scriptengine_pm, DataView dataview_pm) : base(report_pm, scriptengine_pm) {
			_dataview_pm = dataview_pm;
		}
		#region internal
		internal override void Initialize() {
			// A view with no table adds no fields.
			if (_dataview_pm.Table != null) {
				DataColumnCollection datacolumn_zm = _dataview_pm.Table.Columns;
				int col_index_zm = 0;
				foreach (DataColumn column_zm in datacolumn_zm) {
					this._fields_zm.Add(column_zm.ColumnName,col_index_zm,Type.GetTypeCode(column_zm.DataType),true);
					col_index_zm++;
				}

			}
		}

		internal override void DataFetch() {
			if(!_moveback_zm) {
				//_rowIndex_zm为当前行索引，从-1开始
				DataRowView view = null;
				// The view's Count is the number of rows it exposes, so rows it filters out are
				// never reached.
				if (this._rowIndex_zm + 1 < _dataview_pm.Count) {
					_rowIndex_zm++;
					view = this._dataview_pm[_rowIndex_zm];
					foreach (obtaDexField field_zm in _fields_zm) {
						field_zm.MoveNext();
						//如果ColName是csFunctionField或csRunningSumField，TextFieldE(text属性为脚本),csGroupField
						if(field_zm.IsDBValue) {
							// The lookup is by column name, unlike DataTableManager, which looks
							// up by ordinal.
							field_zm.CurrentDBValue = view[field_zm.Name];	
						}
					}
					//调用DataFetch事件
					_report_zm.CallDataFetch();
					if(_sEngine_zm.IsNew){
						object[] fetch_arg = {_report_zm,new EventArgs()};
						_sEngine_zm.Invoke("Report",Methods.DataFetch,fetch_arg);
					}
					base.DataFetch();
				} else {
					_report_zm.EOF = true;
				}
			} else {
				// After a move-back the flag clears and the index is restored; field values stay
				// as they are.
				_moveback_zm = false;
				_rowIndex_zm ++;
			}
		}
		#endregion
	}
}
