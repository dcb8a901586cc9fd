using System;
using System.Collections.Generic;

namespace TellaRa.Utils
{
    public static class CollectionUtils
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// A list holding just the item, or an empty list when the item is null.
        /// </summary>
        public static List<T> ToSingleElementList<T>(this T item)
        {
            return item == null ? new List<T>() : new List<T> { item };
        }

        /// <summary>
        /// An array holding just the item, or an empty array when the item is null.
        /// </summary>
        public static T[] ToSingleElementArray<T>(this T item)
        {
            return item == null ? Array.Empty<T>() : new[] { item };
        }

        /// <summary>
        /// The positions in list of every item of wanted that it holds, in list order.
        /// </summary>
        public static List<int> FindIndexesOfAll<T>(this IList<T> list, IEnumerable<T> wanted)
        {
            var set = new HashSet<T>(wanted);
            var indexes = new List<int>();
            for (var i = 0; i < list.Count; i++)
            {
                if (set.Contains(list[i]))
                {
                    indexes.Add(i);
                }
            }
            return indexes;
        }
    }
}
