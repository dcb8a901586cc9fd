/*
 * Public class with a parameterless constructor and no data members.
 */
using TellaRa.Models.ProfileModels.StubbedUsers;

namespace TellaRa.Models.Calendar
{
    public class TimeSlotProfile
    {
        public TimeSlotProfile()
        {
        }
    }
}
