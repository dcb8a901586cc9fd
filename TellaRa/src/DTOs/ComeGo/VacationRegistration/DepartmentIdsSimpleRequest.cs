namespace TellaRa.DTOs.ComeGo.VacationRegistration
{
    /// <summary>
    /// A department (by its main group id) that a vacation request is sent to, with the filtering
    /// groups of it that are chosen.
    /// </summary>
    public class DepartmentIdsSimpleRequest
    {
        public long GroupId { get; set; }
        public long[] FilteringGroups { get; set; }
    }
}
