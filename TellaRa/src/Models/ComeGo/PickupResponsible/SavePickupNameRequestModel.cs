namespace TellaRa.Models.ComeGo.PickupResponsible
{
    /// <summary>
    /// Saves or renames a pickup name.
    /// </summary>
    public class SavePickupNameRequestModel
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
    }
}
