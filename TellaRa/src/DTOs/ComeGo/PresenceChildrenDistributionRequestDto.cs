namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// Asks for the distribution of a department's children on Date (API date format), optionally
    /// narrowed to groups and presence statuses.
    /// </summary>
    public class PresenceChildrenDistributionRequestDto
    {
        public long DepartmentId { get; set; }
        public string Date { get; set; }
        public long[] GroupIds { get; set; }
        public string[] StatusFilters { get; set; }
    }
}
