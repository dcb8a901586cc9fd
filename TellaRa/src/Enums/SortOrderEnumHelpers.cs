/*
 * Turns a SortOrderEnum into "asc" or "desc" by scanning SortOrderDictionary for the value; a
 * value without an entry gives null. Only the enum-to-string direction is provided.
 */
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Enums
{
    public static class SortOrderEnumHelpers
    {
        public static string ToSortOrderString(this SortOrderEnum order)
        {
            if (!SortOrderDictionary.ContainsValue(order))
            {
                return null;
            }
            
            return SortOrderDictionary.FirstOrDefault(x => x.Value == order).Key;
        }

        private static Dictionary<string, SortOrderEnum> SortOrderDictionary = new Dictionary<string, SortOrderEnum>
        {
            { "asc", SortOrderEnum.Ascending},
            { "desc", SortOrderEnum.Descending}
        };
    }
}
