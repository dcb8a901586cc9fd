using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.DataManager
{
    /// <summary>
    /// Groups one child's presence settings with its profile and current state, keyed by the same
    /// student id.
    /// </summary>
    public class ComeGoConfigurationChildViewModel
    {
        public long UniStudentId { get; set; }
        public PresenceConfigurationResultModel PresenceConfiguration { get; set; }
        public ComeGoUniStudentProfile UniStudent { get; set; }
        public PresenceStatusEnum State { get; set; }
        /// <summary>
        /// The state chosen on screen and not yet saved; null when it matches State.
        /// </summary>
        public PresenceStatusEnum? NewState { get; set; }
    }
}
