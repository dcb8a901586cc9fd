namespace TellaRa.DataManager
{
    /// <summary>
    /// The presence configuration and status of each of the guardian's children.
    /// </summary>
    public class ComeGoConfigurationViewModel
    {
        public ComeGoConfigurationChildViewModel[] ConfigurationData { get; set; } = new ComeGoConfigurationChildViewModel[0];

        /// <summary>
        /// The configuration of the child with this institution profile id, or null when it has none.
        /// </summary>
        public ComeGoConfigurationChildViewModel GetConfigurationForChild(long institutionProfileId)
        {
            return ConfigurationData.FirstOrDefault(x => x.UniStudentId == institutionProfileId);
        }
    }
}
