using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.OAuth.OAuthCloudStorage;
using TellaRa.ServiceManagers;
using TellaRa.Services.WebUtils;
using TellaRa.Utils;
using TellaRa.ViewModels.Login;
using IdentityModel.Client;
using IdentityModel.OidcClient;

namespace TellaRa.OAuth
{
    /// <summary>
    /// Signs the user in against the auth host that Conf builds (OpenID Connect authorization code
    /// flow with PKCE, the browser step through WebAuthenticatorBrowser), keeps the tokens in
    /// secure storage and renews the access token with the refresh token when it expires.
    /// </summary>
    public class AuthenticationManager
    {
        /// <summary>
        /// The app's address the auth host redirects back to after sign-in.
        /// </summary>
        public const string RedirectUri = "com.calsavik.tellaraprivate://oauth2redirect";

        /// <summary>
        /// Scope for a sign-in at level 3 (a stronger proof of identity) or level 2.
        /// </summary>
        public const string ScopeLevel3 = "openid sensitive";
        public const string ScopeLevel2 = "openid";

        public const string ClientIdLevel2 = "tellara-private-level2";
        public const string ClientIdLevel3 = "tellara-private-level3";

        private readonly IHttpClientAccessor _httpClientAccessor;
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);

        public event EventHandler<LoginData> OnCompleted;
        public event EventHandler<LoginData> OnError;

        public AuthenticationManager(IHttpClientAccessor httpClientAccessor)
        {
            _httpClientAccessor = httpClientAccessor;
        }

        /// <summary>
        /// The key the tokens are stored under: MigrationsHelper.ServiceName, the key old accounts
        /// are moved to.
        /// </summary>
        public const string StorageKey = "TellaRaOAuthPrivate";

        public bool AccountSaved => GetAccount() != null;

        /// <summary>
        /// The stored tokens, expired or not; null when nobody is signed in.
        /// </summary>
        public LoginData GetAccount()
        {
            try
            {
                var account = SecureStorageHelper.FindValueForKey<LoginData>(StorageKey);
                return string.IsNullOrEmpty(account?.AccessToken) && string.IsNullOrEmpty(account?.RefreshToken) ? null : account;
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, "AuthenticationManager.GetAccount: stored account could not be read", LogLevel.Warning);
                return null;
            }
        }

        /// <summary>
        /// The stored tokens, with an expiry worked out from ExpiresIn when none was kept (an
        /// account taken over from an older version counts as expired, so it is renewed first).
        /// </summary>
        public LoginData GetPersistedAccountAndCalculateExpirationTime()
        {
            var account = GetAccount();
            if (account != null && account.ExpirationTime == default)
            {
                account.ExpirationTime = DateTime.MinValue;
                SaveNewAccount(account);
            }
            return account;
        }

        public void SaveNewAccount(LoginData account)
        {
            if (account == null)
            {
                return;
            }
            SecureStorageHelper.Save(account, StorageKey);
        }

        public void DeleteAccount()
        {
            SecureStorageHelper.Delete(StorageKey);
        }

        /// <summary>
        /// Keeps the level (2 or 3) the user signed in with.
        /// </summary>
        public void SaveSensitivityLevel(int level)
        {
            SecureStorageManager.SetPersistenAuthType((LoginAuthenticationMethod) level);
        }

        /// <summary>
        /// An account whose access token is still good, renewed with the refresh token when it has
        /// expired; null when there is none or the renewal was refused.
        /// </summary>
        public async Task<LoginData> GetValidAccount(CancellationToken token = default)
        {
            var account = GetAccount();
            if (account == null || !account.IsExpired)
            {
                return account;
            }

            await _refreshLock.WaitAsync(token);
            try
            {
                // Another caller may have renewed it while this one waited.
                account = GetAccount();
                if (account == null || !account.IsExpired)
                {
                    return account;
                }

                if (string.IsNullOrEmpty(account.RefreshToken))
                {
                    return null;
                }

                var response = await _httpClientAccessor.HttpClient.RequestRefreshTokenAsync(new RefreshTokenRequest
                {
                    Address = Urls.ACCESS_TOKEN_URL.Url,
                    ClientId = ClientIdForLevel(SecureStorageManager.GetAuthenticatorLevelDuringLogin()),
                    RefreshToken = account.RefreshToken
                }, token);

                if (response.IsError)
                {
                    LogUtils.LogMessageForReport("AuthenticationManager.GetValidAccount: refresh refused", LogLevel.Warning, response.Error);
                    return null;
                }

                var renewed = FromTokenResponse(response);
                renewed.RefreshToken ??= account.RefreshToken;
                renewed.IdToken ??= account.IdToken;
                SaveNewAccount(renewed);
                return renewed;
            }
            finally
            {
                _refreshLock.Release();
            }
        }

        /// <summary>
        /// Signs the user in through the browser at the level stored for this login and returns
        /// the outcome (an account with ErrorType None on success).
        /// </summary>
        public Task<LoginData> RequestRefreshTokenAsync(IAuthUIController controller = null, CancellationToken token = default)
        {
            var level = SecureStorageManager.GetAuthenticatorLevelDuringLogin();
            return LoginAsync(CreateOptions(ClientIdForLevel(level), level == 3 ? ScopeLevel3 : ScopeLevel2, RedirectUri,
                Conf.AuthBackendUrl, Urls.AUTHORISE_URL.Url, Urls.ACCESS_TOKEN_URL.Url), token);
        }

        /// <summary>
        /// Signs in at a cloud drive through the browser with the drive's client, scope and
        /// addresses, as the app's own sign-in runs; the drive's tokens are not stored.
        /// </summary>
        public Task<LoginData> SignInAtCloudStorageAsync(CloudStorageAuthenticatorInfoModel info, CancellationToken token = default)
        {
            return LoginAsync(CreateOptions(info.ClientId, info.Scope, info.RedirectUrl, info.AuthorizeUrl, info.AuthorizeUrl, info.AccessTokenUrl), token);
        }

        private async Task<LoginData> LoginAsync(OidcClientOptions options, CancellationToken token)
        {
            LoginData result;
            try
            {
                var client = new OidcClient(options);
                var login = await client.LoginAsync(new LoginRequest(), token);
                if (login.IsError)
                {
                    result = LoginData.FromError(ResponseErrorType.Protocol, login.Error, login.ErrorDescription);
                }
                else
                {
                    result = new LoginData
                    {
                        AccessToken = login.AccessToken,
                        RefreshToken = login.RefreshToken,
                        IdToken = login.IdentityToken,
                        TokenType = login.TokenResponse?.TokenType,
                        ExpiresIn = login.TokenResponse?.ExpiresIn ?? 0
                    };
                    result.CalculateExpirationTime();
                }
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                result = LoginData.FromError(ResponseErrorType.Exception, e.Message, null, e);
            }

            // The caller handles the outcome it gets back; OnCompleted and OnError are not raised
            // here as well, or the sign-in would be handled twice.
            return result;
        }

        public static string ClientIdForLevel(int? level) => level == 3 ? ClientIdLevel3 : ClientIdLevel2;

        private OidcClientOptions CreateOptions(string clientId, string scope, string redirectUri, string issuer, string authorizeEndpoint, string tokenEndpoint)
        {
            var options = new OidcClientOptions
            {
                Authority = issuer,
                ClientId = clientId,
                Scope = scope,
                RedirectUri = redirectUri,
                Browser = new WebAuthenticatorBrowser(),
                ProviderInformation = new ProviderInformation
                {
                    IssuerName = issuer,
                    AuthorizeEndpoint = authorizeEndpoint,
                    TokenEndpoint = tokenEndpoint,
                    KeySet = new IdentityModel.Jwk.JsonWebKeySet()
                },
                HttpClientFactory = _ => _httpClientAccessor.HttpClient,
                LoadProfile = false
            };
            options.Policy.Discovery.RequireHttps = false;
            return options;
        }

        private static LoginData FromTokenResponse(TokenResponse response)
        {
            var data = new LoginData
            {
                AccessToken = response.AccessToken,
                RefreshToken = response.RefreshToken,
                IdToken = response.IdentityToken,
                TokenType = response.TokenType,
                ExpiresIn = response.ExpiresIn
            };
            data.CalculateExpirationTime();
            return data;
        }
    }
}
