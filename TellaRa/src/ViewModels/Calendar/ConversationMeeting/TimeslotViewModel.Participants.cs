using System.Linq;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting;

/// <summary>
/// The participants label of a timeslot row, kept apart because it needs the recipient view models.
/// </summary>
public partial class TimeslotViewModel
{
    /// <summary>
    /// The people already registered at the index, for the participants label of the row.
    /// </summary>
    public RecipientLabelViewModel GetRecipientLabelViewModelForRemainingSlotsInTimeSlot(int index) =>
        new RecipientLabelViewModel(
            AnswersOfIndex(index).Where(a => a.ConcerningProfile != null)
                .Select(a => RecipientViewModel.CreateFrom(a.ConcerningProfile)).ToList(),
            2,
            RecipientFilterGrouping.None);
}
