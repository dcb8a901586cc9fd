/*
 * Converts between the contact-list profile filter enum and its API strings in both directions
 * through one dictionary, and also gives translated labels. ToRoleGenderEnum looks up by key and
 * ToApiString scans by value, so "child" becomes AllChildren and AllChildren becomes "child"
 * again. An unknown string or an enum value without an entry yields null. ToFriendlyString is a
 * separate switch and returns an empty string for unlisted values.
 */
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.Enums.Profile
{
    public static class ContactListFilteringProfileTypeEnumHelpers
    {
        private static Dictionary<string, ContactListFilteringProfileTypeEnum> ContactListFilteringProfileTypeEnumDictionary =
            new Dictionary<string, ContactListFilteringProfileTypeEnum>()
            {
                { "child" , ContactListFilteringProfileTypeEnum.AllChildren},
                { "boy", ContactListFilteringProfileTypeEnum.Boy},
                { "girl", ContactListFilteringProfileTypeEnum.Girl},
                { "employee", ContactListFilteringProfileTypeEnum.Employee },
                { "guardian", ContactListFilteringProfileTypeEnum.Guardian }
            };
        
        public static ContactListFilteringProfileTypeEnum? ToRoleGenderEnum(this string category)
        {
            // The null test must come first because ContainsKey throws on null. The comparison is
            // case-sensitive, so "Boy" returns null while "boy" gives Boy.
            if (category is null
               || !ContactListFilteringProfileTypeEnumDictionary.ContainsKey(category))
            {
                return null;
            }

            return ContactListFilteringProfileTypeEnumDictionary[category];
        }


        public static string ToApiString(this ContactListFilteringProfileTypeEnum category)
        {

            // A value with no dictionary entry gives null instead of a default key.
            if(!ContactListFilteringProfileTypeEnumDictionary.ContainsValue(category))
            {
                return null;
            }
            
            return ContactListFilteringProfileTypeEnumDictionary.FirstOrDefault(x => x.Value == category).Key;
        }
        
        /// <summary>
        /// Labels come from translation keys of their own and do not depend on the API strings
        /// above.
        /// </summary>
        public static string ToFriendlyString(this ContactListFilteringProfileTypeEnum filterType)
        {
            switch (filterType)
            {
                case ContactListFilteringProfileTypeEnum.AllChildren:
                    return "CONTACT_LIST_FILTER_ALL_CHILDREN".Translate();
                case ContactListFilteringProfileTypeEnum.Boy:
                    return "CONTACT_LIST_FILTER_BOY".Translate();
                case ContactListFilteringProfileTypeEnum.Girl:
                    return "CONTACT_LIST_FILTER_GIRL".Translate();
                case ContactListFilteringProfileTypeEnum.Employee:
                    return "CONTACT_LIST_FILTER_EMPLOYEE".Translate();
                case ContactListFilteringProfileTypeEnum.Guardian:
                    return "CONTACT_LIST_FILTER_GUARDIAN".Translate();
                default:
                    return string.Empty;
            }
        }
    }
}
