/*
 * Converts any incoming object to an Int16 and writes it into the inherited _values buffer at the
 * given slot, reusing Int32Storage for storage and changing only how Insert converts input. Null,
 * DBNull and input that fails to parse or convert are all stored as 0 instead of raising an
 * exception.
 */
using System;

namespace DataReports
{
    internal class Int16Storage : Int32Storage
    {
        internal Int16Storage()
        {
        }

        internal Int16Storage(int capacity_pm) : base(capacity_pm)
        {
        }

        protected override void Insert(int index_pm, object data_pm)
        {
            if (data_pm == null || data_pm == DBNull.Value)
            {
                _values[index_pm] = 0;
                return;
            }

            if (data_pm is Int16)
            {
                _values.SetValue(data_pm, index_pm);
                return;
            }

            Int16 target;
            if (data_pm is string)
            {
                try
                {
                    // Text such as "abc", or "40000" (above 32767), makes Parse throw, so the
                    // catch stores 0 in the slot.
                    target = Int16.Parse((string)(data_pm));
                    _values[index_pm] = target;
                }
                catch
                {
                    _values[index_pm] = 0;
                }
            }
            else
            {
                try
                {
                   target = Convert.ToInt16(data_pm);
                    _values[index_pm] = target;
                }
                catch
                {
                    _values[index_pm] = 0;
                }
            }
        }
    }
}
