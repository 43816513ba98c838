/*
 * Feeds report fields from a forward-only IDataReader. Initialize builds one field per row of the
 * reader's schema table, in ordinal order. Each DataFetch calls Read and copies values by ordinal,
 * or sets EOF when Read returns false. Reset also closes the reader if it is still open.
 */
using System;
using System.Data;

namespace DataReports {
	/// <summary>
	/// IDataReaderManager 实现了从IDataReader取数据的DataManager对象。
	/// </summary>
	internal class IDataReaderManager  : DataManager{
		private IDataReader _datareader_pm;

		/// <summary>
		/// 用于实现了IDataReader接口对象
		/// </summary>
		/// <param name="report_pm">所要绑定数据的dbATReport对象</param>
		/// <param name="datareader_pm">所要绑定数据的IDataReader对象</param>
		/// <param name="scriptengine_pm">脚本处理引擎</param>
		internal IDataReaderManager(obtaDexReport report_pm,ScriptEngine scriptengine_pm, IDataReader datareader_pm) : base(report_pm, scriptengine_pm) {
			_datareader_pm = datareader_pm;
		}
		#region internal
		internal override void Initialize() {
			// Each schema-table row describes one result column, and its ColumnName and DataType
			// entries supply the field's name and type.
			DataRowCollection datacolumn_zm = _datareader_pm.GetSchemaTable().Rows;
			int col_index_zm = 0;
			foreach (DataRow schema_zm in datacolumn_zm) {
				//列名
				string colName_zm =  (string)schema_zm["ColumnName"];
				//列类型
				Type schemaType = (Type)schema_zm["DataType"];
				this._fields_zm.Add(colName_zm,col_index_zm,Type.GetTypeCode(schemaType),true);
				col_index_zm++;
			}
		}

		internal override void DataFetch() {
			if(!_moveback_zm) {
				//从IDataRead接口对象逐行读取数据
				if (this._datareader_pm.Read()) {
					_rowIndex_zm++;
					foreach (obtaDexField field_zm in _fields_zm) {
						field_zm.MoveNext();
						if(field_zm.ColIndex != -1) {
							field_zm.CurrentDBValue = _datareader_pm[field_zm.ColIndex];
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
				_moveback_zm = false;
				_rowIndex_zm ++;
			}
		}
		#endregion
		/// <summary>
		/// Closing the reader also closes a connection that SetNew opened with
		/// CommandBehavior.CloseConnection.
		/// </summary>
		internal override void Reset() {
			base.Reset();
			//非绑定类型的IDataReader需要手动关闭
			if (_datareader_pm != null
				&& !_datareader_pm.IsClosed) {
				_datareader_pm.Close();
            }

		}
	}
}
