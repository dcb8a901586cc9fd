/*
 * Result of a question lookup, holding additional-data questions and consent entries as separate
 * arrays.
 */
namespace TellaRa.Models.PersonalReferenceData
{
    public class PersonalReferenceDataQuestionResultModel
	{
		public PersonalReferenceQuestionAdditionalDataDto[] CombinedAdditionalDataList { get; set; }
		public PersonalReferenceQuestionConsentDto[] ConsentList { get; set; }
	}
}
