/*
 * Models an answer to a time slot in two forms: a compact one that carries only ids, and a full
 * one that holds profile objects. The full form can be built from the compact one. An Id of -1
 * marks a placeholder for an unanswered slot index.
 */
using System.Linq;
using static TellaRa.Models.Calendar.Event.EventProfile;
using TellaRa.ViewModels.Calendar.ConversationMeeting;

namespace TellaRa.Models.Calendar;

public class BaseTimeSlotAnswer
{
    public int Id { get; set; }

    public int SelectedTimeSlotIndex { get; set; }
}

public class TimeSlotAnswer : BaseTimeSlotAnswer
{
    /// <summary>
    /// Builds a placeholder for the given slot index. Id -1 makes IsEmptyAnswer true, and both
    /// profiles and the removal flag stay unset.
    /// </summary>
    public static TimeSlotAnswer CreateEmptyAnswer(TimeslotViewModel.TimeSlotIndexViewModel index)
    {
        return new TimeSlotAnswer
        {
            CanRemoveBlockingOrResponseForTimeSlot = false,
            ConcerningProfile = null,
            Id = -1,
            InstProfile = null,
            SelectedTimeSlotIndex = index.Index,
        };
    }

    public TimeSlotAnswer()
    {
    }

    /// <summary>
    /// Wraps the ids in EventProfileDetails and turns a null id into 0. For example, a compact
    /// answer without an InstProfileId yields a profile with id 0. The removal flag is copied onto
    /// InstProfile.
    /// </summary>
    public TimeSlotAnswer(TimeSlotAnswerSimpleDto ts)
    {
        Id = ts.Id;
        SelectedTimeSlotIndex = ts.SelectedTimeSlotIndex;

        InstProfile = new EventProfileDetails
        {
            InstitutionProfileId = ts.InstProfileId ?? 0,
            CanRemoveBlockingOrResponseForTimeSlot = ts.CanRemoveBlockingOrResponseForTimeSlot,
        };
        ConcerningProfile = new EventProfileDetails
        {
            InstitutionProfileId = ts.ConcerningProfileId ?? 0,
        };
    }

    public EventProfileDetails ConcerningProfile { get; set; }    // NOTE: Should not be Null. If Null, the Answer is empty

    public EventProfileDetails InstProfile { get; set; }          // NOTE: Should not be Null. If Null, the Answer is empty

    public bool CanRemoveBlockingOrResponseForTimeSlot { get; set; }

    public bool IsEmptyAnswer => Id == -1;
}

public class TimeSlotAnswerSimpleDto : BaseTimeSlotAnswer
{
    public int? ConcerningProfileId { get; set; }

    public int? InstProfileId { get; set; }

    public bool CanRemoveBlockingOrResponseForTimeSlot { get; set; }
}
