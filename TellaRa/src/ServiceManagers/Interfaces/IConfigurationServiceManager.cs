using System.Threading.Tasks;
using TellaRa.Models.Configuration;

namespace TellaRa.ServiceManagers.Interfaces
{
    /// <summary>
    /// Calls for configuration held on the backend.
    /// </summary>
    public interface IConfigurationServiceManager
    {
        /// <summary>
        /// Get the latest privacy policy URL for the current municiaplity
        /// </summary>
        /// <returns></returns>
        Task<PrivacyPolicyResultModel> GetPrivacyPolicy();

        /// <summary>
        /// Checks if the app is deprecated
        /// </summary>
        /// <param name="version"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        Task<bool?> IsAppDeprecated(string version, Enums.Platform platform);
    }
}
