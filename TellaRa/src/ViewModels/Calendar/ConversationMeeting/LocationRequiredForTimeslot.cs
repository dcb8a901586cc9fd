/*
 * Validates a list of conversation meeting timeslots, passing only when every timeslot has a
 * Resource set.
 */
using System.Threading.Tasks;
using System.Linq;
using TellaRa.Utils.ValidationPattern.Attributes;
using System.Collections.Generic;
using System;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting
{
    public class LocationRequiredForTimeslot : AulaValidationAttribute
    {
        public override async Task<bool> IsValid(Object value)
        {
            // An empty list passes, because All returns true when there are no elements.
            return ((List<ConversationMeetingTimeslotViewModel>)value).All(x => x.Resource != null);
        }
    }
}
