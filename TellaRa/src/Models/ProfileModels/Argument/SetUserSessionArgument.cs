using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.ProfileModels.Argument
{
    /// <summary>
    /// Used when set institution or start session.
    /// </summary>
    public class SetUserSessionArgument
    {
        /// <summary>
        /// Assurance level defaults to 2 when none is given.
        /// </summary>
        public SetUserSessionArgument(long profileId, int assuranceLevel = 2)
        {
            ProfileId = profileId;
            AssuranceLevel = assuranceLevel;
        }

        /// <summary>
        /// The user profile ID you want to change on.
        /// </summary>
        public long ProfileId { get; set; }

        /// <summary>
        /// The requested session assurance level.
        /// </summary>
        public int AssuranceLevel { get; set; }
    }
}
