using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Enums.Profile;
using TellaRa.Enums.Profile.ContactList;
using TellaRa.Services.WebUtils;

namespace TellaRa.Models.ProfileModels.Contact
{
    /// <summary>
    /// The request model for the profiles contact list endpoint.
    /// </summary>
    public class GetProfileContactListRequestModel
        : GetBaseProfileContactListRequestModel
    {
        /// <summary>
        /// The current group ID the profile are looking on.
        /// </summary>
        public long GroupId { get; set; }

        /// <summary>
        /// Sends groupId together with order, page, filter and field.
        /// </summary>
        public override object ToContactListApiObject()
        {
            return new
            {
                order = Order.ToSortOrderString(),
                page = Page,
                groupId = GroupId,
                filter = Filter.ToApiString(),
                field = Field.ToApiString()
            };
        }
    }
}
