namespace TellaRa.OAuth.OAuthCloudStorage
{
    /// <summary>
    /// What an OAuth sign-in at a cloud storage provider (Google Drive, OneDrive) needs: the app's
    /// client id and redirect address there, the scope asked for, and the provider's authorize and
    /// token endpoints.
    /// </summary>
    public class CloudStorageAuthenticatorInfoModel
    {
        public CloudStorageAuthenticatorInfoModel(string clientId, string scope, string authorizeUrl, string redirectUrl, string accessTokenUrl)
        {
            ClientId = clientId;
            Scope = scope;
            AuthorizeUrl = authorizeUrl;
            RedirectUrl = redirectUrl;
            AccessTokenUrl = accessTokenUrl;
        }

        public string ClientId { get; }
        public string Scope { get; }
        public string AuthorizeUrl { get; }
        public string RedirectUrl { get; }
        public string AccessTokenUrl { get; }
    }
}
