namespace TellaRa.Models.ComeGo.PresenceConfiguration
{
    /// <summary>
    /// Presence configuration for one child, keyed by the student id.
    /// </summary>
    public class PresenceConfigurationChildResultModel
    {
        /// <summary>
        /// Gets or sets the uni student identifier.
        /// </summary>
        /// <value>
        /// The uni student identifier.
        /// </value>
        public long UniStudentId { get; set; }

        /// <summary>
        /// Gets or sets the presence configuration.
        /// </summary>
        /// <value>
        /// The presence configuration.
        /// </value>
        public PresenceConfigurationResultModel PresenceConfiguration { get; set; }
    }
}
