/*
 * Feeds report fields from a DataTable, or from the first table of a DataSet, reading rows by
 * position. Initialize adds one field per column with the column's ordinal and TypeCode. Each
 * DataFetch copies the next row into the fields by ordinal, raises DataFetch and steps the bound
 * fields, or sets EOF once the rows run out.
 */
using System;
using System.Data;

namespace DataReports {
	/// <summary>
	/// DataTableManager 从DataTable，DataSet取数据的DataManager对象
	/// </summary>
	internal class DataTableManager : DataManager {
		private DataTable _datatable_pm;

		/// <summary>
		/// 用于DataTable类型数据源
		/// </summary>
		/// <param name="report_pm">所要绑定数据的dbATReport对象</param>
		/// <param name="datatable_pm">所要绑定数据的DataTable对象</param>
		/// <param name="scriptengine_pm">脚本处理引擎</param>
		internal DataTableManager(obtaDexReport report_pm,ScriptEngine scriptengine_pm, DataTable datatable_pm) : base(report_pm, scriptengine_pm) {
			_datatable_pm = datatable_pm;
		}
		/// <summary>
		/// 用于DataSet类型数据源
		/// </summary>
		/// <param name="report_pm">所要绑定数据的dbATReport对象</param>
		/// <param name="dataset_pm">所要绑定数据的DataSet对象</param>
		/// <param name="scriptengine_pm">脚本处理引擎</param>
		internal DataTableManager(obtaDexReport report_pm,ScriptEngine scriptengine_pm, DataSet dataset_pm) : base(report_pm, scriptengine_pm) {
			// Only the first table is used; any further tables in the DataSet are ignored.
			_datatable_pm = dataset_pm.Tables[0];
		}

#region internal
		internal override void Initialize() {
			DataColumnCollection datacolumn_zm = _datatable_pm.Columns;
			int col_index_zm = 0;
			foreach (DataColumn column_zm in datacolumn_zm) {
				// The column position becomes the field's ColIndex, which DataFetch later uses to
				// index into each row.
				this._fields_zm.Add(column_zm.ColumnName,col_index_zm,Type.GetTypeCode(column_zm.DataType),true);
				col_index_zm++;
			}
		}

		internal override void DataFetch() {
			if(!_moveback_zm) {
				//_rowIndex_zm为当前行索引，从-1开始
				DataRowCollection datarow_zm = _datatable_pm.Rows;
				// With 3 rows, the index goes from -1 to 0, 1 and 2; at 2 the test 3 < 3 fails, so
				// EOF is set and the index stays at 2.
				if (this._rowIndex_zm +1 < datarow_zm.Count) {
					_rowIndex_zm++;
					DataRow row_zm = datarow_zm[_rowIndex_zm];
					foreach (obtaDexField field_zm in _fields_zm) {
						field_zm.MoveNext();
						//如果ColName是csFunctionField或csRunningSumField，TextFieldE(text属性为脚本),csGroupField
						if(field_zm.ColIndex != -1) {
							field_zm.CurrentDBValue = row_zm[field_zm.ColIndex];
						}
					}
					//调用DataFetch事件
					_report_zm.CallDataFetch();
					if (_sEngine_zm.IsNew) {
						object[] fetch_arg = {_report_zm,new EventArgs()};
						_sEngine_zm.Invoke("Report",Methods.DataFetch,fetch_arg);
					}
					base.DataFetch();
				} else {
					_report_zm.EOF = true;
				}
			} else {
				// After a move-back, the row already loaded is kept: the flag clears and the index
				// returns to where it was, with no new row read.
				_moveback_zm = false;
				_rowIndex_zm ++;
			}
		}
#endregion
	}
}
