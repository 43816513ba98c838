/*
 * Converts any incoming object to a UInt16 and writes it into the _values buffer inherited from
 * Int32Storage at the given slot, changing only how Insert converts input. Null, DBNull and values
 * that cannot be parsed or converted are stored as 0 instead of raising an exception.
 */
using System;

namespace DataReports
{
    internal class UInt16Storage : Int32Storage
    {
        internal UInt16Storage()
        {
        }

        internal UInt16Storage(int capacity_pm) : base(capacity_pm)
        {
        }

        protected override void Insert(int index_pm, object data_pm)
        {
            if (data_pm == null || data_pm == DBNull.Value)
            {
                _values[index_pm] = 0;
                return;
            }
            if (data_pm is UInt16)
            {
                _values.SetValue(data_pm, index_pm);
                return;
            }

            UInt16 target;
            if (data_pm is string)
            {
                try
                {
                    // Negative text such as "-1", or text above 65535, overflows UInt16, so the
                    // catch stores 0.
                    target = UInt16.Parse((string)(data_pm));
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
                    target = Convert.ToUInt16(data_pm);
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
