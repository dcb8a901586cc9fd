/*
 * Query parameters for fetching personal reference data questions, narrowed by an optional group
 * and institution profile.
 */
using System.Net.Http;

using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.PersonalReferenceData
{
    public class GetPersonalReferenceDataQuestionRequestModel
	{
		public long? GroupId { get; set; }
		public long? InstitutionProfileId { get; set; }
    }
}
