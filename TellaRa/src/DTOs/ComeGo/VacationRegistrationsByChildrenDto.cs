using System;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// The vacation requests from the institution that concern one child.
    /// </summary>
    public class VacationRegistrationsByChildrenDto
    {
        public ParentDailyOverviewInstitutionProfileDto Child { get; set; }
        public List<VacationRegistrationDto> VacationRegistrations { get; set; } = new List<VacationRegistrationDto>();
    }

    /// <summary>
    /// A vacation request; ResponseId names the guardian's answer to it, and IsMissingAnswer is set
    /// while the guardian has not answered.
    /// </summary>
    public class VacationRegistrationDto
    {
        public long ResponseId { get; set; }
        public string Title { get; set; }
        public string NoteToGuardian { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime? ResponseDeadline { get; set; }
        public bool IsMissingAnswer { get; set; }
    }
}
