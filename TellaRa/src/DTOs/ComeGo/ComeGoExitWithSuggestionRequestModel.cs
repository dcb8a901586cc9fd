/*
 * Request carrying one pickup name together with several child ids.
 */
namespace TellaRa.DTOs.ComeGo
{
    public class ComeGoExitWithSuggestionRequestModel
    {
        public string PickupName { get; set; }
        public long[] UniStudentIds { get; set; }
    }
}
