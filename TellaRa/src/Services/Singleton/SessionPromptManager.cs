using System;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// The session countdown. Every user activity moves the last active time; when no activity
    /// was seen for SessionTimeout, the session ends and the user is asked for the PIN again. The
    /// app starts the countdown at launch, stops it when it moves to the background and
    /// recalculates it when it comes back, so time spent in the background counts.
    /// </summary>
    public partial class SessionPromptManager
    {
        private static SessionPromptManager _instance;

        public static SessionPromptManager Instance => _instance ??= new SessionPromptManager();

        /// <summary>
        /// How long the session lasts without activity.
        /// </summary>
        public static TimeSpan SessionTimeout { get; set; } = TimeSpan.FromMinutes(60);

        private static readonly object _lock = new object();
        private static DateTime? _lastActive;
        private static DateTime? _movedToBackground;
        private static CancellationTokenSource _countingThread;

        /// <summary>
        /// Set while the PIN screen, sign-in or onboarding is showing, and from launch until the
        /// user is through them; the countdown then does not ask for the PIN on top of it.
        /// </summary>
        public bool IsAuthenticationOrOnboardingInProgress { get; set; } = true;

        public static DateTime? LastActive
        {
            get { lock (_lock) { return _lastActive; } }
        }

        public static void SetLastActive()
        {
            lock (_lock)
            {
                _lastActive = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// After a PIN login: the session starts afresh and the background time is forgotten.
        /// </summary>
        public static void SetLastActiveAndClearAllLocalStorageTimeValues()
        {
            lock (_lock)
            {
                _movedToBackground = null;
                _lastActive = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// True while the time since the last activity is below SessionTimeout; no activity seen
        /// yet means no session.
        /// </summary>
        public static bool IsSessionStillActiveForPinLogin()
        {
            var lastActive = LastActive;
            return lastActive.HasValue && DateTime.UtcNow - lastActive.Value < SessionTimeout;
        }

        /// <summary>
        /// At launch the session starts now.
        /// </summary>
        public static void StartCountingThreadOnAppFirstLaunching()
        {
            SetLastActive();
            StartCountingThread();
        }

        public static void SaveLastActiveBeforeMovedToBackground()
        {
            lock (_lock)
            {
                _movedToBackground = DateTime.UtcNow;
                _lastActive ??= _movedToBackground;
            }

            DismissTheCurrentCountingThread();
        }

        /// <summary>
        /// Back in the foreground: a session that ran out meanwhile ends now, otherwise the
        /// countdown goes on for what is left.
        /// </summary>
        public static void RecalculateCountingThreadOnMovedToForeground()
        {
            DismissTheCurrentCountingThread();
            lock (_lock)
            {
                _movedToBackground = null;
            }

            if (IsSessionStillActiveForPinLogin())
            {
                StartCountingThread();
            }
            else
            {
                SessionExpired();
            }
        }

        public static void DismissTheCurrentCountingThread()
        {
            lock (_lock)
            {
                _countingThread?.Cancel();
                _countingThread = null;
            }
        }

        private static void StartCountingThread()
        {
            CancellationTokenSource countingThread;
            lock (_lock)
            {
                _countingThread?.Cancel();
                countingThread = _countingThread = new CancellationTokenSource();
            }

            _ = CountDown(countingThread.Token);
        }

        /// <summary>
        /// Waits until the session would run out; activity in the meantime moves that time, so
        /// the wait is measured again from the last active time. A session that runs out asks for
        /// the PIN (unless sign-in or onboarding is showing), and the countdown goes on: the next
        /// sign-in or activity starts the session afresh.
        /// </summary>
        private static async Task CountDown(CancellationToken token)
        {
            try
            {
                while (true)
                {
                    var lastActive = LastActive ?? DateTime.UtcNow;
                    var remaining = lastActive + SessionTimeout - DateTime.UtcNow;
                    if (remaining <= TimeSpan.Zero)
                    {
                        SessionExpired();
                        remaining = SessionTimeout;
                    }

                    await Task.Delay(remaining, token);
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        private static void SessionExpired()
        {
            if (!Instance.IsAuthenticationOrOnboardingInProgress)
            {
                OnSessionExpired();
            }
        }

        /// <summary>
        /// Asks the platform for the PIN screen (see SessionPromptManager.Platform.cs).
        /// </summary>
        static partial void OnSessionExpired();
    }
}
