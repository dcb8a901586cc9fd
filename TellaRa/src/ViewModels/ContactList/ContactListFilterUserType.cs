/*
 * Selection item for the contact list's profile-type filter. It is labelled from its enum value,
 * and two instances are equal when they hold the same filtering profile.
 */
using System;
using TellaRa.Enums.Profile;
using I18NPortable;

namespace TellaRa.ViewModels.ContactList
{
    public class ContactListFilterUserType : SelectionControl, IEquatable<ContactListFilterUserType>
    {

        public ContactListFilterUserType(ContactListFilteringProfileTypeEnum type)
        {
            FilteringProfile = type;
            Text = FilteringProfile.ToFriendlyString();
        }

        public ContactListFilteringProfileTypeEnum FilteringProfile { get; set; }

        public string TextForNoContact
        {
            // Lower-cased text placed in the page's "no contact" message. AllChildren uses a
            // dedicated translation instead of its label.
            get
            {
                if (FilteringProfile == ContactListFilteringProfileTypeEnum.AllChildren)
                {
                    return "CONTACT_LIST_FILTER_NO_CHILDREN".Translate().ToLower();
                }
                return Text.ToLower(); 
            }
        }
        
        public bool Equals(ContactListFilterUserType other)
        {
            return other.FilteringProfile == FilteringProfile;
        }

        public override bool Equals(object obj)
        {
            // Other instances of this type compare by FilteringProfile, and any other object falls
            // back to reference equality.
            if (obj is ContactListFilterUserType other)
            {
                return Equals(other);
            }

            return this == obj;
        }
    }
}
