using System.Collections.Generic;
using Jalrovik.Driver.Core.Features;

namespace Jalrovik.Driver.Core
{
    /// <summary>
    /// Look-ups in the option lists of the features (lists of FListElement).
    /// </summary>
    public static class FListUtil
    {
        /// <summary>
        /// Gets the element holding the value, or null if the list has none.
        /// </summary>
        public static FListElement<T> GetElementFromList<T>(this IEnumerable<FListElement<T>> list, T value)
        {
            if (list != null)
            {
                foreach (FListElement<T> element in list)
                {
                    if (element != null && object.Equals(element.enumType, value))
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the index of the element holding the value, or -1 if the list has none.
        /// </summary>
        public static int GetIndexOfFromFList<T>(this IEnumerable<FListElement<T>> list, T value)
        {
            int index = 0;
            if (list != null)
            {
                foreach (FListElement<T> element in list)
                {
                    if (element != null && object.Equals(element.enumType, value))
                    {
                        return index;
                    }
                    index++;
                }
            }
            return -1;
        }
    }
}
