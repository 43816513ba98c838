/*
 * Holds one field's name and TypeCode, both fixed at construction and read-only afterwards;
 * DataFieldSchemaList stores these, and the data managers turn each one into a report field.
 */
using System;

namespace DataReports
{
	/// <summary>
	/// DataFieldSchema 是一个扩展模式下用于描述字段类型的对象.
	/// </summary>
	public class DataFieldSchema
	{
		public DataFieldSchema(string datafieldname, TypeCode typecode) {
			this._datafieldname_pm = datafieldname;
			this._typecode_pm = typecode;
		}

		private string _datafieldname_pm;
		/// <summary>
		/// 字段名
		/// </summary>
		public string DataFieldName{
			get {
				return this._datafieldname_pm;
			}
		}

		private System.TypeCode _typecode_pm;
		/// <summary>
		/// TypeCode类型
		/// </summary>
		public System.TypeCode TypeCode{
			get{
				return this._typecode_pm;
			}
		}
	}
}
