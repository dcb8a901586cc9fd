/*
 * Request carrying presence registration ids and a department id; the department id is held as a
 * string, unlike the long registration ids.
 */
namespace TellaRa.Models.ComeGo.EmployeeWeekOverview
{
    public class PresenceRegistrationTodayRequestModel
    {
        public PresenceRegistrationTodayRequestModel(long[] presenceRegistrationID, string departmentId)
        {
            PresenceRegistrationIds = presenceRegistrationID;
            DepartmentId = departmentId;
        }

        public long[] PresenceRegistrationIds { get; set; }

        public string DepartmentId { get; set; }
    }
}
