/*
 * Query for personal reference data answers. ToApiObject builds the outgoing shape: the enums
 * become API strings, and AdditionalDataId and ConsentId, which are excluded when the model itself
 * is serialized with Newtonsoft.Json, are included.
 */
using TellaRa.Enums;
using TellaRa.Enums.Profile;
using TellaRa.Enums.Profile.MasterData;
using Newtonsoft.Json;

namespace TellaRa.Models.PersonalReferenceData
{
    public class GetPersonalReferenceDataAnswerRequestModel
	{
		public long? InstitutionProfileId { get; set; }
		public long? GroupId { get; set; }
		/// <summary>
		/// Descending unless the caller sets it.
		/// </summary>
		public SortOrderEnum Order { get; set; } = SortOrderEnum.Descending;
		public GetPersonalReferenceDataOrderFieldEnum SortField { get; set; }
		public Enums.Profile.ContactListFilteringProfileTypeEnum? Filter { get; set; }
		public bool IsConsent { get; set; }

        [JsonIgnore]
        public long? AdditionalDataId { get; set; }
        [JsonIgnore]
        public long? ConsentId { get; set; }
		public int Page { get; set; }
		public object ToApiObject()
		{
			return new
			{
				InstitutionProfileId,
				GroupId,
				Order = Order.ToSortOrderString(),
				Filter = Filter?.ToApiString(),
				SortField = GetPersonalReferenceDataOrderFieldEnumHelpers.ToApiString(SortField),
                AdditionalDataId,
                ConsentId,
                Page
			};
		}
    }
}
