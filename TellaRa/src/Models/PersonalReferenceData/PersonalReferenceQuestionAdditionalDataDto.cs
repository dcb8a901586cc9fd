/*
 * One additional-data question, with its permission flag and optional follow-up question texts
 * tied to a yes or a no answer.
 */
namespace TellaRa.Models.PersonalReferenceData
{
    public class PersonalReferenceQuestionAdditionalDataDto
	{
		public long Id { get; set; }
		public bool Permission { get; set; }
		public string Question { get; set; }
		public string OptionalQuestionForNo { get; set; }
		public string OptionalQuestionForYes { get; set; }
	}
}
