/*
 * Adapts a consent DTO for the question picker, exposing its title as Text and as the ToString
 * result.
 */
using TellaRa.Models.PersonalReferenceData;

namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData
{
    public class PersonalReferenceQuestionConsentViewModel : IPersonalReferenceQuestionDataViewModel
    {
        public PersonalReferenceQuestionConsentViewModel(PersonalReferenceQuestionConsentDto dto)
        {
            Id = dto.Id;
            Text = dto.Title;
        }
        public long Id { get; set; }
        public string Text { get; set; }

        public override string ToString() => Text;
    }
}
