using System;
using System.Collections.Generic;

namespace TellaRa.Utils
{
    /// <summary>
    /// Sequence helpers the view models use: distinct by a key, and comparers by a key.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Keeps the first item for each key, in the original order.
        /// </summary>
        public static IEnumerable<T> DistinctByCustom<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Builds equality comparers from a key, e.g. Compare.By&lt;Item, string&gt;(x => x.Id).
    /// </summary>
    public static class Compare
    {
        public static IEqualityComparer<T> By<T, TKey>(Func<T, TKey> keySelector) => new KeyComparer<T, TKey>(keySelector);

        private class KeyComparer<T, TKey> : IEqualityComparer<T>
        {
            private readonly Func<T, TKey> _keySelector;

            public KeyComparer(Func<T, TKey> keySelector) => _keySelector = keySelector;

            public bool Equals(T x, T y) =>
                ReferenceEquals(x, y) || (x != null && y != null && EqualityComparer<TKey>.Default.Equals(_keySelector(x), _keySelector(y)));

            public int GetHashCode(T obj) => obj == null ? 0 : EqualityComparer<TKey>.Default.GetHashCode(_keySelector(obj));
        }
    }
}
