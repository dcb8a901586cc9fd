using System.Collections.Generic;

namespace TellaRa.OAuth
{
    /// <summary>
    /// An account as older versions of the app stored it: a user name and the token response's
    /// fields as named properties ("access_token", "refresh_token", "expires_in", ...).
    /// MigrationsHelper reads these and turns them into LoginData.
    /// </summary>
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
