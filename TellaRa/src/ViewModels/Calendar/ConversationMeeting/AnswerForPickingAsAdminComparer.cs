using System.Collections.Generic;
using TellaRa.Models.Calendar;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting;

/// <summary>
/// Answers to one slot index are the same when they come from the same institution profile about
/// the same concerned profile, so an answer listed twice is shown once in the admin's picker.
/// </summary>
public class AnswerForPickingAsAdminComparer : IEqualityComparer<TimeSlotAnswer>
{
    public bool Equals(TimeSlotAnswer x, TimeSlotAnswer y)
    {
        if (ReferenceEquals(x, y)) return true;
        if (x == null || y == null) return false;
        return x.InstProfile?.InstitutionProfileId == y.InstProfile?.InstitutionProfileId
               && x.ConcerningProfile?.InstitutionProfileId == y.ConcerningProfile?.InstitutionProfileId;
    }

    public int GetHashCode(TimeSlotAnswer answer)
    {
        return (answer.InstProfile?.InstitutionProfileId, answer.ConcerningProfile?.InstitutionProfileId).GetHashCode();
    }
}
