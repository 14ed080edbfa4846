/*
 * Orders objects by a list of property paths taken one after another, so rows can be sorted on
 * several columns at once. Each path may be dotted: every segment but the last is walked by
 * reflection on both objects, and the last is read through a PropertyInfo cached per key. Two
 * strings are compared with the Windows shell's logical comparison, which reads runs of digits as
 * numbers. Other values are compared through IComparable. The first key that gives a nonzero
 * result decides the order.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// A comparer that sorts alphanumeric strings properly (e.g. file1.txt, file2.txt, file10.txt instead of file1.txt, file10.txt, file2.txt)
    /// </summary>
    public class AlphanumericComparer : IComparer
    {
        private bool[] sortAscending;

        private string[] propertyNames;

        /// <summary>
        /// Holds one accessor per key for its last path segment. Each is filled the first time that
        /// key meets a non-null value, from that value's runtime type, and is then reused, so later
        /// objects are read through the type seen first.
        /// </summary>
        private PropertyInfo[] propertyInfo;

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string x, string y);

        public AlphanumericComparer(string[] propertyNames, bool[] sortAscending)
        {
            this.sortAscending = sortAscending;
            this.propertyNames = propertyNames;
            propertyInfo = new PropertyInfo[propertyNames.Length];
        }

        public int Compare(object o1, object o2)
        {
            int result = 0;
            int index = 0;

            while (index < propertyNames.Length)
            {
                string propertyName = propertyNames[index];
                // Keys past the end of the flag array sort ascending. For keys {"Name","Size"}
                // with flags {false}, Name sorts descending and Size ascending.
                bool sortAscending = index < this.sortAscending.Length ? this.sortAscending[index] : true;

                if (!propertyName.IsNullOrEmpty())
                {
                    object value1 = o1, value2 = o2;
                    string[] properties = propertyNames[index].Split(".");

                    int subPropertyIndex = 0;
                    while (subPropertyIndex < properties.Length - 1)
                    {
                        // The intermediate property is looked up on o1's value (or o2's when o1's is
                        // null) and applied to both, so both must expose it.
                        object holder = value1 ?? value2;
                        if (holder == null)
                            break;
                        PropertyInfo subProperty = holder.GetType().GetProperty(properties[subPropertyIndex]);
                        value1 = value1 == null ? null : subProperty.GetValue(value1);
                        value2 = value2 == null ? null : subProperty.GetValue(value2);
                        subPropertyIndex++;
                    }
                    PropertyInfo propInfo = propertyInfo[index];

                    if (propInfo == null && (value1 ?? value2) != null)
                        propertyInfo[index] = propInfo = (value1 ?? value2).GetType().GetProperty(properties.Last());

                    object val1 = value1 == null ? null : propInfo.GetValue(value1);
                    object val2 = value2 == null ? null : propInfo.GetValue(value2);

                    // A pair of non-null values that are neither both strings nor IComparable
                    // leaves result at 0, so the next key decides.
                    if (val1 is string s1 && val2 is string s2)
                        result = StrCmpLogicalW(s1, s2) * (sortAscending ? 1 : -1);
                    else if (val1 == null || val2 == null)
                        result = ((val1 == null ? 0 : 1) - (val2 == null ? 0 : 1)) * (sortAscending ? 1 : -1);
                    else if (val1 is IComparable ic)
                        result = ic.CompareTo(val2) * (sortAscending ? 1 : -1);

                    if (result != 0)
                        break;
                }

                index++;
            }

            // This is 0 when there are no keys or when every key ties.
            return result;
        }
    }
}
