/*
 * Pairs one child id with a suggested pickup name.
 */
namespace TellaRa.DTOs.ComeGo
{
    public class ComeGoExitWithSuggestionModel
    {
        public string PickupName { get; set; }
        public long UniStudentId { get; set; }
    }
}
