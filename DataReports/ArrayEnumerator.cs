/*
 * Walks an array forward from just before its first element up to an end index. That end is either
 * the array length or a count given by the caller, so only the filled front of a larger buffer is
 * visited.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DataReports
{
	//Supports a simple iteration over an array instance
	public class ArrayEnumerator : IEnumerator
	{
		int index_pm;
		int endIndex_pm;
		Array array_pm;
		public ArrayEnumerator(Array array_pm)
		{
			this.array_pm = array_pm;
			this.index_pm = -1;
			this.endIndex_pm = array_pm.Length;
		}

		public ArrayEnumerator(Array array_pm, int size_pm)
		{
			this.array_pm = array_pm;
			this.index_pm = -1;
			this.endIndex_pm = size_pm;
		}

		public void Reset()
		{
			index_pm = -1;
		}

		public object Current
		{
			get
			{
				if (index_pm < 0)
				{
					throw new InvalidOperationException("InvalidOperation_EnumNotStarted");
				}
				if (index_pm >= endIndex_pm)
				{
					throw new InvalidOperationException("InvalidOperation_EnumEnded");
				}
				return array_pm.GetValue(index_pm);
			}
		}

		public bool MoveNext()
		{
			// Once the end is reached the index stops moving, so later calls keep returning false
			// until Reset.
			if (index_pm < this.endIndex_pm)
			{
				index_pm++;
				return (index_pm < endIndex_pm);
			}
			return false;
		}
	}
}
