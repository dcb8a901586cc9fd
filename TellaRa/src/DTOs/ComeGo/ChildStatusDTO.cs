using TellaRa.DataManager;
using TellaRa.Enums.ComeGo;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// Data transfer object for child status
    /// </summary>
    public class ChildStatusDTO
    {
        /// <summary>
        /// Gets or sets child unique ID
        /// </summary>
        public long UniStudentId { get; set; }

        /// <summary>
        /// Gets or sets child profile data
        /// </summary>
        public ComeGoUniStudentProfile UniStudent { get; set; }

        /// <summary>
        /// Gets or sets child current state
        /// </summary>
        public PresenceStatusEnum State { get; set; }
    }
}
