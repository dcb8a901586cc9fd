/*
 * Maps contact-list sort fields to and from the string codes held in one static dictionary, and to
 * translated labels. ToEnum looks a code up by key, and ToApiString scans the values to recover
 * the key. ToFriendlyString switches on the field without using the dictionary, so a new field
 * needs an entry in both places for codes and labels to work.
 */
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.Enums.Profile.ContactList
{
    /// <summary>
    /// Converts contact list sort fields between server codes and display text.
    /// </summary>
    public static class GetProfileContactSortOrderFieldEnumHelpers
    {
        /// <summary>
        /// Keys are matched case-sensitively, so "Name" is not recognised while "name" is.
        /// </summary>
        private static Dictionary<string, GetProfileContactSortOrderFieldEnum> PortalRoleDictionary =
            new Dictionary<string, GetProfileContactSortOrderFieldEnum>()
            {
                { "birthday" , GetProfileContactSortOrderFieldEnum.Birthday},
                { "name", GetProfileContactSortOrderFieldEnum.Name},
                { "guardianRolesThenName", GetProfileContactSortOrderFieldEnum.GuardianRolesThenName}
            };
        
        /// <summary>
        /// Null or unrecognised codes return null rather than throwing.
        /// </summary>
        public static GetProfileContactSortOrderFieldEnum? ToEnum(this string category)
        {
            // The null test must come first because Dictionary.ContainsKey throws on a null key.
            if (category is null
               || !PortalRoleDictionary.ContainsKey(category))
            {
                return null;
            }

            return PortalRoleDictionary[category];
        }


        /// <summary>
        /// Returns null for a sort field with no code.
        /// </summary>
        public static string ToApiString(this GetProfileContactSortOrderFieldEnum category)
        {

            if(!PortalRoleDictionary.ContainsValue(category))
            {
                return null;
            }
            
            // Reverse lookup is a linear scan over the entries; for example, Name yields "name".
            return PortalRoleDictionary.FirstOrDefault(x => x.Value == category).Key;
        }
        
        /// <summary>
        /// Unlisted fields give an empty label.
        /// </summary>
        public static string ToFriendlyString(this GetProfileContactSortOrderFieldEnum role)
        {
            // Labels come from translation keys, not from the server codes above.
            switch (role)
            {
                case GetProfileContactSortOrderFieldEnum.Birthday:
                    return "CONTACT_LIST_SORT_BIRTHDAY".Translate();
                case GetProfileContactSortOrderFieldEnum.Name:
                    return "CONTACT_LIST_SORT_NAME".Translate();
                case GetProfileContactSortOrderFieldEnum.GuardianRolesThenName:
                    return "CONTACT_LIST_SORT_GUARDIAN_ROLES_THEN_NAME".Translate();
                default:
                    return string.Empty;
            }
        }
    }
}
