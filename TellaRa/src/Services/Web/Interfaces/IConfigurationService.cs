/*
 * Declares asynchronous lookups for app configuration: the privacy policy, file size and format
 * limits, administrative authority, deprecation status and login information, each wrapped in
 * AulaServiceResponse<T>.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Configuration;
using TellaRa.Models.Institutions;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web.Interfaces
{
    public interface IConfigurationService : ISimpleService
    {
        Task<AulaServiceResponse<PrivacyPolicyResultModel>> GetPrivacyPolicy();
        
        /// <summary>
        /// The account defaults to null, so these lookups can run with an explicit LoginData or
        /// without one.
        /// </summary>
        Task<AulaServiceResponse<int>> GetMaxFileSize(LoginData account = null);

        Task<AulaServiceResponse<List<AuthorizedFileFormat>>> GetAuthorizedFileFormats(LoginData account = null);

        Task<AulaServiceResponse<List<InstitutionIdentity>>> GetAdministrativeAuthority(string institutionCode, LoginData account = null);

        /// <summary>
        /// A bool? lets the response carry no answer as well as true or false.
        /// </summary>
        Task<AulaServiceResponse<bool?>> IsAppDeprecated(string version, Platform platform);
        Task<AulaServiceResponse<string>> GetLoginImportantInformation(LoginImportantInformationRequestModel requestModel);
    }
}
