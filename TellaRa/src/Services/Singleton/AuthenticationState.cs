using System.Collections.Generic;
using TellaRa.Enums;
using TellaRa.OAuth;
using TellaRa.Utils;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// The trail of one sign-in attempt: its steps are collected while it runs and reported
    /// together when it ends, so a failed sign-in can be followed in the logs.
    /// </summary>
    public static class AuthenticationState
    {
        public const string ClientIdLevel3 = AuthenticationManager.ClientIdLevel3;

        private static readonly object _lock = new object();
        private static readonly List<string> _authLog = new List<string>();

        public static void AddAuthLog(string message)
        {
            lock (_lock)
            {
                _authLog.Add(message);
            }
        }

        /// <summary>
        /// Reports the collected steps, as information for a sign-in that succeeded and as a
        /// warning (with the reference shown to the user, if any) for one that failed, and starts
        /// a new trail.
        /// </summary>
        public static void LogAndResetAuth(bool success, string refId = null)
        {
            string trail;
            lock (_lock)
            {
                trail = string.Join("\n", _authLog);
                _authLog.Clear();
            }

            LogUtils.LogMessageForReport(success ? "Authentication succeeded" : "Authentication failed",
                success ? LogLevel.Info : LogLevel.Warning, trail, refId == null ? null : new { refId });
        }
    }
}
