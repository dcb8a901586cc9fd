using System;
using System.Collections.Generic;

namespace TellaRa.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Moves the first item that matches to the front of the list; the others keep their
        /// order. Nothing moves when none matches.
        /// </summary>
        public static void MoveToTop<T>(this List<T> list, Predicate<T> match)
        {
            var index = list.FindIndex(match);
            if (index <= 0)
            {
                return;
            }

            var item = list[index];
            list.RemoveAt(index);
            list.Insert(0, item);
        }
    }
}
