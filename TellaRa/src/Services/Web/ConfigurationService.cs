/*
 * Wraps the backend's read-only configuration endpoints, each method a single Get whose answer or
 * error comes back in an AulaServiceResponse. Methods that take an optional LoginData pass it as
 * Get's last argument, so a caller can name the login the request is made for. The other methods
 * leave that argument to Get's own default.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Configuration;
using TellaRa.Models.Institutions;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    /// <summary>
    /// The backend's central and municipal configuration: policies, file limits, app version
    /// support and the login page notice.
    /// </summary>
    public class ConfigurationService : SimpleService, IConfigurationService
    {
        /// <summary>
        /// One shared instance for callers to use, although the implicit public constructor still
        /// lets other code create its own.
        /// </summary>
        public static ConfigurationService Instance { get; } = new ConfigurationService();

        public Task<AulaServiceResponse<PrivacyPolicyResultModel>> GetPrivacyPolicy()
        {
            return Get<PrivacyPolicyResultModel>(Urls.GET_DATA_POLICY);
        }

        public Task<AulaServiceResponse<int>> GetMaxFileSize(LoginData account = null)
        {
            return Get<int>(Urls.GET_MAX_FILE_SIZE, null, null, default, account);
        }

        public Task<AulaServiceResponse<List<AuthorizedFileFormat>>> GetAuthorizedFileFormats(LoginData account = null)
        {
            return Get<List<AuthorizedFileFormat>>(Urls.GET_AUTHORIZED_FILE_FORMATS, null, null, default, account);
        }

        public Task<AulaServiceResponse<List<InstitutionIdentity>>> GetAdministrativeAuthority(string institutionCode, LoginData account = null)
        {
            return Get<List<InstitutionIdentity>>(Urls.GET_ADMIN_AUTHORITIES, new { institutionCode }, null, default, account);
        }

        /// <summary>
        /// The data is a nullable bool, so an answer without a value stays null and is not read as
        /// false; the query keys are appVersion and platform.
        /// </summary>
        public Task<AulaServiceResponse<bool?>> IsAppDeprecated(string version, Platform platform)
        {
            return Get<bool?>(Urls.IS_APP_DEPRECATED, new { appVersion = version, platform });
        }

        public Task<AulaServiceResponse<string>> GetLoginImportantInformation(LoginImportantInformationRequestModel requestModel)
        {
            return Get<string>(Urls.LOGIN_GET_IMPORTANT_INFO, requestModel);
        }
    }
}
