/*
 * Converts between the strings "boy" and "girl" and ProfileRoleGenderEnum in both directions
 * through one dictionary. A null or unknown string gives null, and so does an enum value without
 * an entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Enums.Profile
{
    public static class ProfileRoleEnumHelpers
    {
        private static Dictionary<string, ProfileRoleGenderEnum> ProfileRoleGenderDictionary =
            new Dictionary<string, ProfileRoleGenderEnum>()
            {
                { "boy" , ProfileRoleGenderEnum.Boy},
                { "girl", ProfileRoleGenderEnum.Girl}
            };
        
        public static ProfileRoleGenderEnum? ToRoleGenderEnum(this string category)
        {
            // Null is checked first because ContainsKey throws on null; the lookup is
            // case-sensitive, so "Girl" gives null.
            if (category is null
               || !ProfileRoleGenderDictionary.ContainsKey(category))
            {
                return null;
            }

            return ProfileRoleGenderDictionary[category];
        }


        public static string ToRoleGenderString(this ProfileRoleGenderEnum category)
        {

            if(!ProfileRoleGenderDictionary.ContainsValue(category))
            {
                return null;
            }

            return ProfileRoleGenderDictionary.FirstOrDefault(x => x.Value == category).Key;
        }
    }
}
