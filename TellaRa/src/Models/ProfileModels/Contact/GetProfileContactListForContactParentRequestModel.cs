/*
 * Adapts a contact list request for the contact parent case. It copies the shared paging, sort and
 * filter fields from a general request and sends them without a group id.
 */
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Enums.Profile;
using TellaRa.Enums.Profile.ContactList;
using TellaRa.Services.WebUtils;

namespace TellaRa.Models.ProfileModels.Contact
{
    /// <summary>
    /// The request model for contact list for Contact Parent.
    /// </summary>
    public class GetProfileContactListForContactParentRequestModel
        : GetBaseProfileContactListRequestModel
    {
        /// <summary>
        /// Only Order, Field, Filter and Page are copied, so GroupId from the source request is
        /// dropped.
        /// </summary>
        public GetProfileContactListForContactParentRequestModel(GetProfileContactListRequestModel contactListRequestModel)
        {
            Order= contactListRequestModel.Order;
            Field= contactListRequestModel.Field;
            Filter= contactListRequestModel.Filter;
            Page = contactListRequestModel.Page;
        }

        /// <summary>
        /// The enums are turned into their API strings. For example, Order becomes its sort-order
        /// string, and no groupId key is sent.
        /// </summary>
        public override object ToContactListApiObject()
        {
            return new
            {
                order = Order.ToSortOrderString(),
                page = Page,
                filter = Filter.ToApiString(),
                field = Field.ToApiString()
            };
        }
    }
}
