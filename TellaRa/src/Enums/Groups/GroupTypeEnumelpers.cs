/*
 * Turns a GroupTypeEnum into its API string by scanning a string-keyed dictionary for the value,
 * and returns null when the value has no entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Enums.Groups
{
    public static class GroupTypeEnumelpers
    {
        private static Dictionary<string, GroupTypeEnum> GroupTypeEnumDictionary = new Dictionary<string, GroupTypeEnum>
        {
            { "institutional", GroupTypeEnum.Institutional},
            { "municipal", GroupTypeEnum.Municipal},
            { "cross_institutional", GroupTypeEnum.Cross_institutional }
        };


        public static string ToApiString(this GroupTypeEnum order)
        {
            if (!GroupTypeEnumDictionary.ContainsValue(order))
            {
                return null;
            }

            // The match is on the value, so Cross_institutional gives "cross_institutional";
            // ContainsValue and this scan each walk all three entries.
            return GroupTypeEnumDictionary.FirstOrDefault(x => x.Value == order).Key;
        }
    }
}
