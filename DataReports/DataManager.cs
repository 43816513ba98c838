/*
 * Base class for moving rows from a report's data source into its fields, plus the factory that
 * picks the concrete manager. SetNew resets any existing manager and raises DataInitialize (and
 * the script handler when the engine is new). It then chooses a subclass by the runtime type of
 * DataSource, or else from a DbDataAdapter's select command; if nothing fits it clears the manager
 * and raises NoData. Subclasses override Initialize to add fields and DataFetch to advance one
 * row, ending with the base DataFetch, which steps the bound fields. The row index starts at -1,
 * and MoveBack lets the caller revisit the previous row.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;

namespace DataReports {
	/// <summary>
	/// DataManager 取数据管理类的基类
	/// </summary>
	internal class DataManager {
		protected obtaDexReport		_report_zm;
		protected FieldsCollection	_fields_zm;
		protected ScriptEngine 		_sEngine_zm;
		/// <summary>
		/// The report's boundFields collection, captured once at construction; the base DataFetch
		/// moves and updates each of its fields after a subclass has loaded a row.
		/// </summary>
		private FieldsCollection _boundFields_pm;
		/// <summary>
		/// Index of the current row; -1 before the first fetch and after Reset.
		/// </summary>
		protected int _rowIndex_zm;
		/// <summary>
		/// 返回上一行，要在配合DataFetch方法使用才会有效
		/// </summary>
		protected bool _moveback_zm;

		internal obtaDexField this[int index_pm] {
			get{
				return _fields_zm[index_pm];
			}
		}
		internal obtaDexField this[string name_pm] {
			get{
				return _fields_zm[name_pm];
			}
		}
		//无数据，true
		internal bool EOF {
			get{return _report_zm.EOF;}
		}
		/// <summary>
		/// 当前行索引，第一行为索引0
		/// </summary>
		internal int RowIndex {
			get{ return _rowIndex_zm;}
		}
		internal FieldsCollection Fields {
			get{
				return _fields_zm;
			}
		}
		/// <summary>
		/// Setting true steps the row index back by one and makes GetCurrentDBValue return previous
		/// values; the next subclass DataFetch clears the flag and steps forward again instead of
		/// reading a row. Setting true twice decrements twice, and setting false leaves the index
		/// alone.
		/// </summary>
		internal bool MoveBack{
			get{
				return _moveback_zm;
			}
			set{
				_moveback_zm = value;
				if (value) {
					_rowIndex_zm --;
				}
			}
		}

		#region 内部方法
		internal DataManager(obtaDexReport report_pm, ScriptEngine scriptengine_pm) {
			_rowIndex_zm = -1;
			_report_zm = report_pm;
			_fields_zm = report_pm.Fields;
			_moveback_zm = false;
			_sEngine_zm = scriptengine_pm;
			_boundFields_pm = report_pm.boundFields;
		}
		internal virtual void Initialize() {}
		/// <summary>
		/// Returns the value of the first field whose ColIndex equals the argument; group and other
		/// fields with ColIndex -1 never match. DBNull.Value comes back when nothing matches or the
		/// collection is null.
		/// </summary>
		internal object GetCurrentDBValue(int colindex_pm) {
			if (_fields_zm != null) {
				foreach (obtaDexField field_zm in _fields_zm) {
					//由于GroupField的ColIndex为-1，因此需要判断
					if (field_zm.ColIndex != -1 && field_zm.ColIndex == colindex_pm) {
						//如果是向上回溯一行。
						if (_moveback_zm) {
							return field_zm.PreviousDBValue;
						} else {
							return field_zm.CurrentDBValue;
						}
					}
				}
			}
			return DBNull.Value;

		}
		/// <summary>
		/// An unknown name or a null collection gives DBNull.Value, not null.
		/// </summary>
		internal object GetCurrentDBValue(string columnname_pm) {
			if (_fields_zm != null) {
				obtaDexField field_zm = _fields_zm[columnname_pm];
				if (field_zm != null) {
					//如果是向上回溯一行。
					if (_moveback_zm) {
						return field_zm.PreviousDBValue;
					} else {
						return field_zm.CurrentDBValue;
					}
				}
			}
			return DBNull.Value;
		}
		/// <summary>
		/// Subclasses call this last in their own DataFetch, so bound fields move and update only
		/// after the row's values are loaded and the DataFetch event has fired.
		/// </summary>
		internal virtual void DataFetch() {
			if (_boundFields_pm != null) {
				foreach (obtaDexField boundField_zm in _boundFields_pm) {
					boundField_zm.MoveNext();
					boundField_zm.Update();
				}
			}

		}
		/// <summary>
		/// Restores the start state: EOF is false, the row index is -1, move-back is off, and every
		/// report field and bound field is reset. IDataReaderManager extends this to close its
		/// reader.
		/// </summary>
		internal virtual void Reset() {
			_report_zm.EOF = false;
			_rowIndex_zm = -1;
			_moveback_zm = false;
			if (_fields_zm != null && _fields_zm.Count > 0) {
				for (int index_zm = 0; index_zm < _fields_zm.Count; index_zm ++) {
					_fields_zm[index_zm].Reset();
				}
			}
			if (_boundFields_pm != null && _boundFields_pm.Count > 0) {
				for (int i = 0; i < _boundFields_pm.Count; i ++) {
					_boundFields_pm[i].Reset();
				}
			}
		}
		/// <summary>
		/// The base answer is false; of the managers here only XmlDataManager overrides it, so in
		/// the IList and external branches SetNew always builds a new manager.
		/// </summary>
		internal virtual bool IsEqualSource(object datasource_pm) {
			return false;
		}
		#endregion

		/// <summary>
		/// 设置改变了DataSource或DataMember属性后，建立新的DataManager对象
		/// </summary>
		/// <param name="report_pm"></param>
		/// <param name="scriptengine_pm"></param>
		internal static void SetNew(obtaDexReport report_pm, ScriptEngine scriptengine_pm) {
			// Stays false unless a branch installs a manager. Branches are tested in order, so any
			// recognized DataSource type wins over DataAdapter.
			bool managerSet_zm = false;
			// Resetting the old manager first also closes a reader held by an IDataReaderManager.
			if (report_pm.DataManager != null) {
				report_pm.DataManager.Reset();
			}
			//调用DataInitialize事件
			report_pm.CallDataInitialize();
			if (scriptengine_pm.IsNew) {
				object[] init_arg = {report_pm,new EventArgs()};
				scriptengine_pm.Invoke("Report",Methods.DataInitialize,init_arg);
			}
			//在用户事件和脚本中有可能设置了DataSource或DataAdapter
			//属性，因此再判断一次
			if(report_pm.DataAdapter != null || report_pm.DataSource != null) {
				//判断DataAdapter指定的类型
				if(report_pm.DataSource is DataSet) {//DataSet类型数据源
					report_pm.DataManager = new DataTableManager(report_pm,scriptengine_pm,(DataSet)report_pm.DataSource);
					managerSet_zm = true;
				} else if(report_pm.DataSource is System.Data.DataTable) {//DataTable类型数据源
					report_pm.DataManager = new DataTableManager(report_pm,scriptengine_pm,(DataTable)report_pm.DataSource);
					managerSet_zm = true;
				} else if(report_pm.DataSource is System.Data.DataView) {//DataView类型数据源
					report_pm.DataManager = new DataViewManager(report_pm,scriptengine_pm,(DataView)report_pm.DataSource);
					managerSet_zm = true;
				} else if(report_pm.DataSource is IListDataSource) {//IList
					if (report_pm.DataManager == null
						|| !report_pm.DataManager.IsEqualSource(report_pm.DataSource)) {
						report_pm.DataManager = new IListDataManager(report_pm,scriptengine_pm,(IListDataSource)report_pm.DataSource);
					}
					managerSet_zm = true;
				} 
				else if(report_pm.DataSource is XmlDataSource) {//Xml文件
					if (report_pm.DataManager == null
						|| !report_pm.DataManager.IsEqualSource(report_pm.DataSource)) {
						report_pm.DataManager = new XmlDataManager(report_pm,scriptengine_pm,(XmlDataSource)report_pm.DataSource);
					}
					managerSet_zm = true;
				}
				else if(report_pm.DataSource is IDataReader) {//实现了IDataReader接口的对象
					report_pm.DataManager = new IDataReaderManager(report_pm,scriptengine_pm,(IDataReader)report_pm.DataSource);
					managerSet_zm = true;
				} else if(report_pm.DataAdapter is DbDataAdapter) {
					DbCommand cmd_zm = ((DbDataAdapter)report_pm.DataAdapter).SelectCommand;
					if(cmd_zm != null && cmd_zm.Connection != null) {
						IDataReader dr_zm;
						// A closed connection is opened here, and the reader is told to close it
						// again when the reader closes; a connection that was already open stays
						// open.
						if(cmd_zm.Connection.State == System.Data.ConnectionState.Closed) {
							cmd_zm.Connection.Open();
							dr_zm = cmd_zm.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
						} else {
							dr_zm = cmd_zm.ExecuteReader();
						}
						// With no select command or no connection, managerSet_zm stays false and NoData
						// fires.
						if(dr_zm != null) {
							report_pm.DataManager = new IDataReaderManager(report_pm,scriptengine_pm,dr_zm);
							managerSet_zm = true;
						}
					}
				}
					//扩展数据源模式
				else if(report_pm.DataSource is ExternalDataSource) {
					if (report_pm.DataManager == null
						|| !report_pm.DataManager.IsEqualSource(report_pm.DataSource)) {
						report_pm.DataManager = new ExtDataManager(report_pm,scriptengine_pm,(ExternalDataSource)report_pm.DataSource);
					}
					managerSet_zm = true;
				}
			}
			//如果无任何DataManager类型对象则触发NoData事件
			if(!managerSet_zm) {
				report_pm.DataManager = null;
				report_pm.CallNoData();
				if (scriptengine_pm.IsNew) {
					object[] nodata_arg = {report_pm,new EventArgs()};
					scriptengine_pm.Invoke("Report",Methods.NoData,nodata_arg);
				}
			} 
		}

		/// <summary>
		/// Maps type "1" to an OleDb adapter, "2" to SqlClient and "4" to ODBC, each built from the
		/// command text and connection string; any other value returns null.
		/// </summary>
		public static DataAdapter GetDataAdapter_zm(string type, string cmdText, string cnnText) {
			if(type == "1") 
				return new OleDbDataAdapter(cmdText,cnnText);
			if(type == "2") 
				return new SqlDataAdapter(cmdText,cnnText);
			if(type == "4") 
				return new OdbcDataAdapter(cmdText,cnnText);
			return null;
		}
	}
}
