using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Emptiness test the callers make on lists and strings; they find it through their
    /// AlroVex.SI.Resources using.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True for a null sequence or one with no items (a null or empty string too).
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }
    }
}
