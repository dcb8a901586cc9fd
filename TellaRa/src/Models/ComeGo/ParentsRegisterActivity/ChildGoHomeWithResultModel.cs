namespace TellaRa.Models.ComeGo.ParentsRegisterActivity
{
    /// <summary>
    /// Candidate child for go-home-with; MainGroup is a plain name string.
    /// </summary>
    public class ChildGoHomeWithResultModel
    {
        /// <summary>
        /// Gets or sets the institution profile identifier.
        /// </summary>
        /// <value>
        /// The institution profile identifier.
        /// </value>
        public int InstitutionProfileId { get; set; }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        /// <value>
        /// The full name.
        /// </value>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the main group.
        /// </summary>
        /// <value>
        /// The main group.
        /// </value>
        public string MainGroup { get; set; }
    }
}
