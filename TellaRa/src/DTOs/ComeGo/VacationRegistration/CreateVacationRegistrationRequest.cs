namespace TellaRa.DTOs.ComeGo.VacationRegistration
{
    /// <summary>
    /// Asks guardians of the chosen departments' children for their vacation in a period; dates in
    /// the API's date format, no deadline when ResponseDeadline is null.
    /// </summary>
    public class CreateVacationRegistrationRequest
    {
        public string Title { get; set; }
        public DepartmentIdsSimpleRequest[] Departments { get; set; }
        public string NoteToGuardians { get; set; }
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        public long CreatorInstProfileId { get; set; }
        public string ResponseDeadline { get; set; }
        public bool IsPresenceTimesRequired { get; set; }
    }
}
