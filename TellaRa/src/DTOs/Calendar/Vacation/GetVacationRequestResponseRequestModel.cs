namespace TellaRa.DTOs.Calendar.Vacation
{
    /// <summary>
    /// Query for the children's answers to one vacation request, narrowed to departments and their
    /// filtering groups.
    /// </summary>
    public class GetVacationRequestResponseRequestModel
    {
        public long VacationRequestId { get; set; }
        public long[] FilterDepartmentGroupIds { get; set; }
        public long[] FilterDepartmentFilteringGroupIds { get; set; }
    }
}
