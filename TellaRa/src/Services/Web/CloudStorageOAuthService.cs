/*
 * Lists the files in a Google Drive folder or a OneDrive path by calling CloudGet from
 * CloudService with the LoginData given to the constructor. Both methods follow next-page markers
 * until none is left, appending each page's items to the first response. If any page in that chain
 * lacks an item list, the whole call returns null rather than a partial list. Every item returned
 * is stamped with the account's access token.
 */
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs.CloudStorage;
using System;
using System.Collections.Generic;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Services.WebUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TellaRa.Services.Web
{
    public class CloudStorageOAuthService : CloudService
    {
        private readonly LoginData _account;

        public CloudStorageOAuthService(LoginData account)
        {
            _account = account;
        }

        public async Task<AulaServiceResponse<GoogleDriveGetDTO>> GetGoogleFilesFromFolder(string fileId)
        {
            var googleResponse = await CloudGet<GoogleDriveGetDTO>(Urls.GOOGLE_API_URL, GetGoogleParameters(fileId), _account);
            var nextPageToken = googleResponse?.Data?.NextPageToken;
            while (!string.IsNullOrEmpty(nextPageToken))
            {
                // The page token is made into a query fragment and added to the base URL, while
                // GetGoogleParameters supplies the same folder query again for each page.
                nextPageToken = "nextPageToken=" + nextPageToken;
                var nextPageResponse = await CloudGet<GoogleDriveGetDTO>(Urls.GOOGLE_API_URL.Add(nextPageToken), GetGoogleParameters(fileId), _account);
                nextPageToken = nextPageResponse?.Data?.NextPageToken;
                if (googleResponse?.Data?.Files != null && nextPageResponse?.Data?.Files != null)
                {
                    googleResponse.Data.Files.AddRange(nextPageResponse.Data.Files);
                }
                else
                {
                    return null;
                }
            }
            googleResponse?.Data?.Files?.ForEach(x =>
                                {
                                    x.AccessToken = _account.AccessToken;
                                });

            return googleResponse;
        }

        /// <summary>
        /// Asks for up to 1000 items per page and only the listed fields. fileId is wrapped in
        /// single quotes inside q, so fileId abc gives 'abc' in parents.
        /// </summary>
        private static object GetGoogleParameters(string fileId)
        {
            return new
            {
                pageSize = 1000,
                q = "'" + fileId + "' in parents",
                fields = "nextPageToken,files(id,name,mimeType,webViewLink)",
            };
        }

        public async Task<AulaServiceResponse<OneDriveGetDTO>> GetOneDriveFilesFromFolder(string path)
        {
            // For example, path Docs becomes /Docs?$ before it is added to the OneDrive base URL.
            path = "/" + path + "?$";
            object parameters = new { Expand = "children($select=id,name,webUrl,file)" };
            var oneDriveResponse = await CloudGet<OneDriveGetDTO>(Urls.ONEDRIVE_API_URL.Add(path), parameters, _account);
            // The next-page URL gets a leading question mark, and later pages are fetched with
            // null parameters, so the Expand option is sent only with the first request.
            var nextPageUrl = string.IsNullOrEmpty(oneDriveResponse?.Data?.NextPageUrl) ? null : "?" + oneDriveResponse?.Data?.NextPageUrl;
            while (!string.IsNullOrEmpty(nextPageUrl))
            {
                var nextPageResponse = await CloudGet<OneDriveGetDTO>(Urls.ONEDRIVE_API_URL.Add(nextPageUrl), null, _account);
                nextPageUrl = string.IsNullOrEmpty(nextPageResponse?.Data?.NextPageUrl) ? null : "?" + nextPageResponse?.Data?.NextPageUrl;
                if (oneDriveResponse?.Data?.Children != null && nextPageResponse?.Data?.Children != null)
                {
                    oneDriveResponse.Data.Children.AddRange(nextPageResponse.Data.Children);
                }
                else
                {
                    return null;
                }
            }
            oneDriveResponse?.Data?.Children?.ForEach(x =>
                                        {
                                            x.AccessToken = _account.AccessToken;
                                        });
            return oneDriveResponse;
        }
    }
}
