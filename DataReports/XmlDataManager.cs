/*
 * Feeds report fields from an XmlDataSource, which initializes itself and then supplies the field
 * schema. Each fetch asks the source to move to the next node by position. If it accepts, fields
 * marked IsDBValue take values from GetNodeValue by name, the events fire and the bound fields
 * step; otherwise EOF is set. IsEqualSource lets SetNew keep this manager while the report still
 * points at the same source object.
 */
using System;


namespace DataReports {
	/// <summary>
	/// XMLDataManager 数据管理类，用于处理外来xml文件包装的实体
	/// </summary>
	internal class XmlDataManager  : DataManager{
		private XmlDataSource	_xmlDataSource_pm;			
		
		/// <summary>
		/// 构造函数，传入xmldataSource对象
		/// </summary>
		/// <param name="report_pm">要绑定DataManager对象的报表</param>
		/// <param name="scriptengine_pm">脚本引擎</param>
		/// <param name="xmldatasource_pm">外部xml文件输入对象</param>
		internal XmlDataManager(obtaDexReport report_pm,ScriptEngine scriptengine_pm, XmlDataSource xmldatasource_pm) : base(report_pm, scriptengine_pm) {
			this._xmlDataSource_pm = xmldatasource_pm;
		}

		#region internal
		internal override void Initialize() {
			// The source is initialized first, and only then is its schema list read.
			this._xmlDataSource_pm.Initialize();
			//add field
			DataFieldSchemaList dataFieldList = _xmlDataSource_pm.DataFieldSchemaList;			
			DataFieldSchema fieldSchema = null;
			for (int i = 0; i < dataFieldList.Count; i ++) {
				fieldSchema = dataFieldList[i];
				this._fields_zm.Add(fieldSchema.DataFieldName,-1,fieldSchema.TypeCode, true);
			}
		}
		
		internal override void DataFetch() {			
			if(!_moveback_zm) {
				// Row -1 asks for node 0 on the first fetch; the index advances only when
				// SetCurrentNode returns true.
				if (this._xmlDataSource_pm.SetCurrentNode(this._rowIndex_zm + 1)) {
					_rowIndex_zm ++;	
					foreach (obtaDexField field_zm in _fields_zm) {
						field_zm.MoveNext();
						if(field_zm.IsDBValue) {
							field_zm.CurrentDBValue =  this._xmlDataSource_pm.GetNodeValue(field_zm.Name);	
						}
					}
					//调用DataFetch事件
					_report_zm.CallDataFetch();
					if(_sEngine_zm.IsNew) {
						object[] fetch_arg = {_report_zm,new EventArgs()};
						_sEngine_zm.Invoke("Report",Methods.DataFetch,fetch_arg);
					}
					base.DataFetch();
				} else {
					this._report_zm.EOF = true;
				}
			} else {
				_moveback_zm = false;
				_rowIndex_zm ++;
			}
		}
		/// <summary>
		/// 比较DataManager绑定的源数据有无改变
		/// </summary>
		/// <param name="datasource_pm"></param>
		/// <returns></returns>
		internal override bool IsEqualSource(object datasource_pm) {
			// This is a reference comparison: a different XmlDataSource object, even one with the
			// same content, makes SetNew build a new manager.
			if (_xmlDataSource_pm != null
				&& _xmlDataSource_pm == datasource_pm) {
					return true;
			}
			return false;
		}
		#endregion
	}

}
