/*
 * Adapts an additional-data question DTO for the question picker, copying its fields once at
 * construction into read-only properties.
 */
using TellaRa.Models.PersonalReferenceData;

namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData
{
    public class PersonalReferenceQuestionAdditionalDataViewModel : IPersonalReferenceQuestionDataViewModel
    {
        public PersonalReferenceQuestionAdditionalDataViewModel(PersonalReferenceQuestionAdditionalDataDto dto)
        {
            Id = dto.Id;
            Question = dto.Question;
            OptionalQuestionForYes = dto.OptionalQuestionForYes;
            OptionalQuestionForNo = dto.OptionalQuestionForNo;
            IsPermissionQuestion = dto.Permission;
        }
        public long Id { get; }
        public string Question { get; }
        public string OptionalQuestionForYes { get; }
        public string OptionalQuestionForNo { get; }
        public bool IsPermissionQuestion { get; }
        /// <summary>
        /// Text and ToString both return the question, so the picker shows and filters on it; the
        /// DTO's Permission flag becomes IsPermissionQuestion.
        /// </summary>
        public string Text => Question;
        public override string ToString() => Text;
    }
}
