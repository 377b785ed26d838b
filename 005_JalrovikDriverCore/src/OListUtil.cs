using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.Features;

namespace Jalrovik.Driver.Core
{
    /// <summary>
    /// Look-ups and comparisons in lists of IOListElement, which are known by their unique value.
    /// </summary>
    public static class OListUtil
    {
        /// <summary>
        /// Gets the list's element that is the same as the given one, or null if the list has none.
        /// </summary>
        public static T GetElementFromList<T>(this IEnumerable<T> list, T value)
            where T : IOListElement
        {
            if (list == null || value == null)
            {
                return default(T);
            }
            return list.FirstOrDefault(x => x != null && x.IsSame(value));
        }

        /// <summary>
        /// Gets the list's element whose unique value is the given one, or null if the list has none.
        /// </summary>
        public static T GetElementFromList<T>(this IEnumerable<T> list, string uniqueValue)
            where T : IOListElement
        {
            if (list == null)
            {
                return default(T);
            }
            return list.FirstOrDefault(x => x != null && x.IsSame(uniqueValue));
        }

        /// <summary>
        /// Checks whether both lists hold equal elements in the same order.
        /// </summary>
        public static bool IsEqual<T>(this IEnumerable<T> list, IEnumerable<T> other)
            where T : IOListElement
        {
            if (list == null || other == null)
            {
                return list == null && other == null;
            }
            return list.SequenceEqual(other);
        }
    }
}
