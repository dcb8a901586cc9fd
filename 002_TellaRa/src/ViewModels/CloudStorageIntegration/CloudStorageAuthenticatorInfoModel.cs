namespace TellaRa.ViewModels.CloudStorageIntegration;

/// <summary>
/// What the OAuth sign-in to a cloud storage provider needs: the app's client id, the scope and
/// the provider's authorize, redirect and token addresses.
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
