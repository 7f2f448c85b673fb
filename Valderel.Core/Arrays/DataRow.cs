/*
 * Holds one row of a DataArray: its owner, a fixed index, string values in column order, and a
 * visibility flag that starts true.
 */
using System;
using System.Linq;

namespace Valderel.Core.Arrays
{
    public class DataRow
    {
        public DataArray Array { get; private set; }
        public int Index { get; private set; }
        /// <summary>
        /// Internally settable because DataArray.AddColumn replaces it with a longer array.
        /// </summary>
        public string[] Values { get; internal set; }
        public bool Visible { get; set; }

        public DataRow(DataArray array, int index, string[] values)
        {
            Array = array;
            Index = index;
            Values = values;
            Visible = true;
        }

        /// <summary>
        /// Compares values element by element, then index and visibility; the owning array is not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as DataRow;

            if (item == null)
            {
                return false;
            }
            if (Values.Count() != item.Values.Count())
            {
                return false;
            }
            for (int i = 0; i < Values.Count(); i++)
            {
                if (!Values[i].Equals(item.Values[i]))
                {
                    return false;
                }
            }

            return Index == item.Index &&
                    Visible == item.Visible;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
