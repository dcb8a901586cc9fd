/*
 * A sort option in the contact list that pairs a sort field with its friendly text. Two options
 * are equal when their fields match.
 */
using TellaRa.Enums.Profile.ContactList;
using I18NPortable;

namespace TellaRa.ViewModels.ContactList
{
    public class ContactListSortType : SortControl
    {
        public ContactListSortType(GetProfileContactSortOrderFieldEnum sortType)
        {
            Value = sortType;
            Text = GetProfileContactSortOrderFieldEnumHelpers.ToFriendlyString(sortType);
        }
        
        public GetProfileContactSortOrderFieldEnum Value { get; set; }

        public bool Equals(ContactListSortType other)
        {
            return Value == other.Value;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
