namespace TellaRa.DataManager
{
    /// <summary>
    /// The presence configuration and status of each of the guardian's children.
    /// </summary>
    public class ComeGoConfigurationViewModel
    {
        public ComeGoConfigurationChildViewModel[] ConfigurationData { get; set; } = new ComeGoConfigurationChildViewModel[0];
    }
}
