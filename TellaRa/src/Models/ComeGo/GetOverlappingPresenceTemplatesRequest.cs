/*
 * Request for presence templates of one profile overlapping a date range.
 */
namespace TellaRa.Models.ComeGo;

public class GetOverlappingPresenceTemplatesRequest
{
    public long InstitutionProfileId { get; set; }

    public string StartDate { get; set; }

    public string EndDate { get; set; }
}
