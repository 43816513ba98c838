/*
 * Feeds report fields from the objects in an IListDataSource's list, one object per row, using
 * reflection. Fields come from the source's schema with column index -1, so values are found by
 * field name. A plain name reads that public property of the current object, and a dotted name
 * walks property values down through nested objects. Each fetch stores the list element as the
 * current object before these lookups run.
 */
using System;
using System.Collections;

using System.Reflection;

namespace DataReports {
	/// <summary>
	/// IList data manager  
	/// </summary>
	internal class IListDataManager  : DataManager{
		private IListDataSource	_listdatasource_pm;	
		/// <summary>
		/// The list element for the current row; it is null before the first fetch, and while it is
		/// null every lookup returns null.
		/// </summary>
		private object _currentObj_pm;

		/// <summary>
		/// 用于IListDataSource类型对象
		/// </summary>
		/// <param name="report_pm">所要绑定数据的dbATReport对象</param>
		/// <param name="scriptengine_pm">脚本处理引擎</param>
		internal IListDataManager(obtaDexReport report_pm,ScriptEngine scriptengine_pm, IListDataSource listdatasource_pm) : base(report_pm, scriptengine_pm) {
			this._listdatasource_pm = listdatasource_pm;
			//当前obj重置
			this._currentObj_pm = null;
		}

		#region internal
		internal override void Initialize() {
			//add field
			DataFieldSchemaList dataFieldList = _listdatasource_pm.DataFieldSchemaList;			
			DataFieldSchema fieldSchema = null;
			for (int i = 0; i < dataFieldList.Count; i ++) {
				fieldSchema = dataFieldList[i];
				this._fields_zm.Add(fieldSchema.DataFieldName,-1,fieldSchema.TypeCode, true);
			}
		}

		/// <summary>
		/// Splits a dotted path. For "Customer.Address.City", the loop reads Customer from the
		/// current object and then Address from Customer, breaking when one name remains; the final
		/// call reads City from Address. A null at any step yields null.
		/// </summary>
		internal object GetDBValue(string fieldName_pm) {
			string[] names = fieldName_pm.Split('.');
			if (names.Length == 1) {
				return this.GetTargetObject_pm(null,names[0],-1);
			}
			//如果是带".",则为对象型的PropertyInfo的集合，须先进行分析处理
			object target = null;
			int j = 0;
			for (int i = 0; i < names.Length; i ++) {
				target = this.GetTargetObject_pm(target,names[i],-1);
				if (target == null) {
					return null;
				}
				j ++;
				if (target != null && j == names.Length - 1) {
					break;
				}
			}
			string lastName = names[names.Length - 1];
			if (lastName == null) {
				return null;
			}
			if (target == null) {
				return null;
			}
			return this.GetTargetObject_pm(target,lastName,-1);
		}
		
		
		/// <summary>
		/// With level -1, returns the value of the first public property named splitString_pm on
		/// the target, or on the current object when target is null. With any other level, it
		/// returns the property at that position in the GetProperties result. It returns null when
		/// there is no current object or no match, and also when the property getter throws.
		/// </summary>
		private object GetTargetObject_pm(object target_pm, string splitString_pm, int level_pm) {
			if (this._currentObj_pm != null) {
				PropertyInfo info;
				object targetObje;
				object furnishObj = null;
				//为空时，取为当前对象
				if (target_pm == null) {
					targetObje = this._currentObj_pm;
				} else {
					//为（PropertyInfo）类型时，取出属性值，为下一级对象
					targetObje = target_pm;
				}
				PropertyInfo[] infos = targetObje.GetType().GetProperties();
				
				int count = infos.Length;
				for (int i = 0; i < count; i ++) {
					info = infos[i];
					if (info == null) {
						return null;
					}
					try {
						if (level_pm == -1) {
							if (info.Name == splitString_pm) {
								return info.GetValue(targetObje, null);
							}
							continue;
						}
						if (level_pm != i) {  // 如果不等于要寻找的列
							continue;
						}
						furnishObj = info.GetValue(targetObje,null);
					} catch (System.Reflection.TargetParameterCountException) {
						furnishObj = null;
					} catch (System.Exception) {
						furnishObj = null;
					} 
					return furnishObj;
				}
			} 			
			return null;
		}

		internal override void DataFetch() {
			IList list = this._listdatasource_pm.List;
			if(!_moveback_zm) {
				// Count is read on every fetch, so items added to the list between fetches are
				// still reached.
				if (this._rowIndex_zm + 1 < list.Count) {
					_rowIndex_zm ++;
					this._currentObj_pm = list[this._rowIndex_zm];
					//取每个field的value,赋值给field
					foreach (obtaDexField field_zm in _fields_zm) {
						field_zm.MoveNext();
						//如果ColName是csFunctionField,csRunningSumField，TextFieldE,csGroupField
						if(field_zm.IsDBValue) {
							field_zm.CurrentDBValue =  this.GetDBValue(field_zm.Name);	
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
		#endregion
	}
}
