using System;
using System.Collections.Generic;
using IdentityModel.Client;
using Newtonsoft.Json;

namespace TellaRa.OAuth
{
    /// <summary>
    /// The tokens of one sign-in, as the auth server's token endpoint returns them, with the moment
    /// the access token expires. A failed sign-in carries ErrorType, Error, ErrorDescription and
    /// Exception instead of tokens.
    /// </summary>
    public class LoginData
    {
        /// <summary>
        /// A token this close to its expiry is treated as expired, so it is not sent just before
        /// the server would refuse it.
        /// </summary>
        public static readonly TimeSpan ExpirationMargin = TimeSpan.FromSeconds(30);

        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string IdToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn { get; set; }
        public DateTime ExpirationTime { get; set; }

        public ResponseErrorType ErrorType { get; set; } = ResponseErrorType.None;
        public string Error { get; set; }
        public string ErrorDescription { get; set; }

        [JsonIgnore]
        public Exception Exception { get; set; }

        public LoginData()
        {
        }

        /// <summary>
        /// Takes over an account stored by an older version of the app.
        /// </summary>
        public LoginData(Account account)
        {
            IDictionary<string, string> p = account?.Properties ?? new Dictionary<string, string>();
            AccessToken = Get(p, "access_token");
            RefreshToken = Get(p, "refresh_token");
            IdToken = Get(p, "id_token");
            TokenType = Get(p, "token_type");
            ExpiresIn = int.TryParse(Get(p, "expires_in"), out int expiresIn) ? expiresIn : 0;
            // The old accounts kept no issue time, so the access token counts as expired and the
            // refresh token renews it.
            ExpirationTime = DateTime.MinValue;
        }

        [JsonIgnore]
        public bool IsAuthenticated => ErrorType == ResponseErrorType.None && !string.IsNullOrEmpty(AccessToken);

        [JsonIgnore]
        public bool IsExpired => DateTime.UtcNow >= ExpirationTime - ExpirationMargin;

        /// <summary>
        /// Sets ExpirationTime from ExpiresIn counted from now; call when the tokens arrive.
        /// </summary>
        public void CalculateExpirationTime()
        {
            ExpirationTime = DateTime.UtcNow.AddSeconds(ExpiresIn);
        }

        public static LoginData FromError(ResponseErrorType errorType, string error, string errorDescription = null, Exception exception = null)
        {
            return new LoginData
            {
                ErrorType = errorType,
                Error = error,
                ErrorDescription = errorDescription,
                Exception = exception
            };
        }

        private static string Get(IDictionary<string, string> properties, string key)
        {
            return properties.TryGetValue(key, out string value) ? value : null;
        }
    }
}
