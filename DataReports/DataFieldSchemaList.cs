/*
 * Keeps DataFieldSchema objects in insertion order inside a growable array. Add and Insert skip
 * without any signal a schema that is already stored, or whose field name matches a stored one, so
 * names stay unique. Capacity starts at ten and doubles when full. Removal shifts later items left
 * and nulls the freed slot. Lookups by position or by name return null instead of throwing.
 */
using System;

namespace DataReports
{
	/// <summary>
	/// DataFieldSchemaList 用于描述字段类型的对象的集合。
	/// </summary>
	public class DataFieldSchemaList
	{
		//内部属性
	#region 内部属性
		private DataFieldSchema[] _items_pm;
	
		/// <summary>
		/// Number of live entries; array slots from this index up to the array length are null.
		/// </summary>
		private int _size_pm;

	#endregion

		//external method.
	#region 外部方法
		
		#region 构造函数	
		internal DataFieldSchemaList() {
			// Being internal, only this assembly creates lists, as ExternalDataSource does.
			this._items_pm = new DataFieldSchema[10];
		}
		#endregion 

		//索引器
	#region 索引器
		public DataFieldSchema this[int index] {
			get{
				// Any index outside 0..Count-1, negative ones included, yields null rather than an
				// exception.
				if (index > -1 && index < this._size_pm) {
					return this._items_pm[index];
				}else{
					return null;
				}
			}
		}

		public DataFieldSchema this[string datafieldname] {
			get{
				DataFieldSchema schema=null;
				// Linear scan with case-sensitive string equality; because Add keeps names unique,
				// at most one entry can match.
				for (int i = 0; i < this._size_pm; i++) {
					schema = this._items_pm[i];
					if (schema.DataFieldName == datafieldname) {
						return schema;
					}
				}
				return null;
			}
		}
	
		#endregion 

		//外部属性.
	#region 外部属性

		/// <summary>
		/// 返回集合中的DataFieldSchema数量
		/// </summary>
		public int Count
		{
			get
			{
				return this._size_pm;
			}
		}
		#endregion
		
		//添加对象方法.
	#region 添加对象方法
		/// <summary>
		/// 增加新字段对象
		/// </summary>
		/// <param name="fieldschema">DataFieldSchema对象</param>
		public void Add(DataFieldSchema fieldschema) {
			// A rejected duplicate leaves Count unchanged and raises nothing.
			if (this.IsValid_pm(fieldschema)) {
				this.CheckCapacity_pm();
				//添加到集合末尾
				this._items_pm[_size_pm] = fieldschema;
				this._size_pm++;
			}
		}
		#region Insert & Remove
		/// <summary>
		/// 插入字段
		/// </summary>
		/// <param name="dataFieldSchema">DataFieldSchema对象</param>
		public void Insert(DataFieldSchema dataFieldSchema, int index) {
			if (this.IsValid_pm(dataFieldSchema)) {
				// An index equal to Count is allowed and simply appends.
				if((index < 0) || (index > this._size_pm)) {
					throw new ArgumentOutOfRangeException("index","ArgumentOutOfRange");
				} else {
					//检查容量，满则翻倍
					this.CheckCapacity_pm();
					// With Count 3 and index 1, items at 1 and 2 move to 2 and 3 before the new
					// item goes into slot 1; CheckCapacity_pm has already made sure slot 3 exists.
					if(index < this._size_pm) {
						//调整元素位置，原有第index及其以后的元素后移一个位置
						Array.Copy(this._items_pm,index,this._items_pm,index + 1, this._size_pm - index);
					}
					//把DataFieldSchema插入到指定的位置
					this._items_pm[index] = dataFieldSchema;
					this._size_pm ++;
				}
			}
		}
		/// <summary>
		/// 在集合中移除一个指定的DataFieldSchema对象
		/// </summary>
		/// <param name="index">字段在集合中的索引</param>
		public void RemoveAt(int index) {
			// Count is decremented before the shift, so Count - index covers exactly the items
			// after index. For example, with Count 4 and index 1, Count becomes 3, items 2 and 3
			// move to 1 and 2, and slot 3 is nulled.
			if((index < 0) || (index >= this._size_pm)) {
				throw new ArgumentOutOfRangeException("index","ArgumentOutOfRange");
			} else {
				//如果移除的是集合中的最后一个元素，则此操作无效
				this._size_pm --;
				//从集合中移除一个元素，要把后面的元素往前移动一位
				if(index < this._size_pm) {
					//把后面的元素往前移动一位
					Array.Copy(this._items_pm,index + 1,this._items_pm,index, _size_pm - index);
				}
				//把后面的元素设为null
				this._items_pm[this._size_pm] = null;
			}
		}
		/// <summary>
		/// 移除指定的字段
		/// </summary>
		/// <param name="dataFieldSchema">等待移除的DataFieldSchema</param>
		public void Remove(DataFieldSchema dataFieldSchema) {
			// Matching is by reference through IndexOf, not by field name, and an object that is
			// not stored is ignored.
			int idx = this.IndexOf(dataFieldSchema);
			if (-1 != idx) {
				this.RemoveAt(idx);
			}
		}
		/// <summary>
		/// 查找指定对象在集合中的索引
		/// </summary>
		/// <param name="dataFieldSchema">要查询的DataFieldSchema对象</param>
		/// <returns>对象的索引，不存在，则为-1</returns>
		public int IndexOf(DataFieldSchema dataFieldSchema) {
			for (int i = 0; i < this._size_pm; i++) {
				if (dataFieldSchema == this._items_pm[i]) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns false when the same object or the same field name is already stored. With a
		/// non-empty list, a null argument throws, because its DataFieldName is read.
		/// </summary>
		private bool IsValid_pm(DataFieldSchema schema_pm) {
			//检查DataFieldSchema对象是否已重复存在
			for (int i = 0; i < this._size_pm; i++) {
				DataFieldSchema schemaInColl_pm = this._items_pm[i];
				if ((schema_pm == schemaInColl_pm) || (schema_pm.DataFieldName == schemaInColl_pm.DataFieldName)) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// 检查是否超出容量，如果是则翻倍
		/// </summary>
		private void CheckCapacity_pm() {
			// Runs before every store so that slot _size_pm exists. For example, with 10 items in
			// 10 slots the array grows to 20 and the 10 items are copied across.
			if(this._size_pm >= this._items_pm.Length) {
				//容量不够，翻倍
				DataFieldSchema[] newItems_zm = new DataFieldSchema[2 * this._items_pm.Length];
				//复制原数组到新数组
				Array.Copy(this._items_pm,newItems_zm,this._size_pm);
				this._items_pm = newItems_zm;
			}
		}
		#endregion
		#endregion
		
		#region 清空字段
		/// <summary>
		/// 清空在集合中的字段对象
		/// </summary>
		public void Clear() {
			//把每一个对象设为null， 集合长度为零
			for(int i = 0; i < this._size_pm; i++) {
				this._items_pm[i] = null;
			}
			// Only the count resets after the references are cleared; the array keeps its grown
			// capacity.
			this._size_pm = 0;
		}
		#endregion

	#endregion
	}
}
