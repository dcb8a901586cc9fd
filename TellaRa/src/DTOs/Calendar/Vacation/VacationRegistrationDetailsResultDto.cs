/*
 * Summary of one vacation registration: the total number of children, the children who have not
 * answered yet, coming counts per date, the note to guardians, and department filter models.
 */
using System.Collections.Generic;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ProfileModels.StubbedUsers;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class VacationRegistrationDetailsResultDto
    {
        public int ChildrenTotal { get; set; }
        public List<ChildMetadata> ChildrenPendingAnswers { get; set; }
        public List<VacationRegistrationChildrenCountByDates> VacationChildrenCountByDates { get; set; }
        public string NoteToGuardians { get; set; }
        public List<PresenceFilterDepartmentModel> Departments { get; set; }
    }
}
