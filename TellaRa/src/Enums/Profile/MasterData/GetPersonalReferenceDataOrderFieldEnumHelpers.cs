/*
 * Converts a two-member sort-field enum to and from its API strings through one dictionary:
 * "answers" pairs with Answers and "displayname" with DisplayName. It also gives a translated sort
 * label for each member. Unknown strings or values give null from the converters and an empty
 * string from ToFriendlyString.
 */
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.Enums.Profile.MasterData
{
    public static class GetPersonalReferenceDataOrderFieldEnumHelpers
    {
        private static Dictionary<string, GetPersonalReferenceDataOrderFieldEnum> PortalRoleDictionary =
            new Dictionary<string, GetPersonalReferenceDataOrderFieldEnum>()
            {
                { "answers" , GetPersonalReferenceDataOrderFieldEnum.Answers},
                { "displayname", GetPersonalReferenceDataOrderFieldEnum.DisplayName}
            };
        
        public static GetPersonalReferenceDataOrderFieldEnum? ToEnum(this string category)
        {
            // Null is rejected before ContainsKey, which would throw on it. Matching is
            // case-sensitive, so "displayName" with a capital N returns null.
            if (category is null
               || !PortalRoleDictionary.ContainsKey(category))
            {
                return null;
            }

            return PortalRoleDictionary[category];
        }


        public static string ToApiString(this GetPersonalReferenceDataOrderFieldEnum category)
        {

            if(!PortalRoleDictionary.ContainsValue(category))
            {
                return null;
            }
            
            // Scans the two entries by value; DisplayName gives "displayname".
            return PortalRoleDictionary.FirstOrDefault(x => x.Value == category).Key;
        }
        
        public static string ToFriendlyString(this GetPersonalReferenceDataOrderFieldEnum role)
        {
            switch (role)
            {
                case GetPersonalReferenceDataOrderFieldEnum.Answers:
                    return "STAMKORT_SORT_BY_ANSWER".Translate();
                case GetPersonalReferenceDataOrderFieldEnum.DisplayName:
                    return "STAMKORT_SORT_BY_ALPHABLET".Translate();
                default:
                    return string.Empty;
            }
        }
    }
}
