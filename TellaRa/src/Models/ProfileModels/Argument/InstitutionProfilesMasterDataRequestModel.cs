using TellaRa.Services;

namespace TellaRa.Models.ProfileModels.Argument
{
    /// <summary>
    /// This is the request model for getting the institution profile master data.
    /// </summary>
    public class InstitutionProfilesMasterDataRequestModel
    {
        /// <summary>
        /// Role filter for the master data request.
        /// </summary>
        public string[] InstitutionRoles { get; set; }


        public bool IsResponded { get; set; }
    }
}
