/*
 * Request identifying one child and a date, both given to the constructor; the date stays a
 * string.
 */
namespace TellaRa.Models.ComeGo.EmployeeWeekOverview
{
    public class PresenceRegistrationRequestModel
    {
        public PresenceRegistrationRequestModel(long childId, string date)
        {
            ChildId = childId;
            Date = date;
        }

        public long ChildId { get; set; }

        public string Date { get; set; }
    }
}
