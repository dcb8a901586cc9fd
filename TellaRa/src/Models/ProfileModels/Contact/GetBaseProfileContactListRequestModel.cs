using TellaRa.Enums;
using TellaRa.Enums.Profile;
using TellaRa.Enums.Profile.ContactList;

namespace TellaRa.Models.ProfileModels.Contact
{
    /// <summary>
    /// The most base and bare model of the
    /// request model for the profiles contact list.
    /// </summary>
    public abstract class GetBaseProfileContactListRequestModel
    {
        /// <summary>
        /// Defaults to descending until a caller sets Order.
        /// </summary>
        public SortOrderEnum Order { get; set; } =  SortOrderEnum.Descending;

        public GetProfileContactSortOrderFieldEnum Field { get; set; }

        public ContactListFilteringProfileTypeEnum Filter{ get; set; }

        public int Page { get; set; }

        /// <summary>
        /// Each subclass decides which fields are sent to the API.
        /// </summary>
        public abstract object ToContactListApiObject();
    }
}
