/*
 * A consent entry identified by Id and labelled by its title.
 */
namespace TellaRa.Models.PersonalReferenceData
{
    public class PersonalReferenceQuestionConsentDto
	{
		public long Id { get; set; }
		public string Title { get; set; }
	}
}
