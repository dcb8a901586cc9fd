/*
 * Flags for which profile types communication is blocked with, plus one flag for all types.
 */
namespace TellaRa.Models.ProfileModels
{
    public class BlockedCommunication
    {
        public bool Child { get; set; }
        public bool Employee { get; set; }
        public bool Guardian { get; set; }

        public bool IsBlockedAllProfileTypes { get; set; }
    }
}
