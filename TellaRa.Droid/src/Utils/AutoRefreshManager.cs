using System;
using System.Threading;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Raises OnRefresh each time the given interval (a cache timeout) has passed since the last
    /// refresh, so a screen reloads its data once the cached copy is stale. Stop pauses it while
    /// the screen is hidden; Resume refreshes at once if the interval ran out meanwhile.
    /// </summary>
    public class AutoRefreshManager : IDisposable
    {
        private readonly TimeSpan _refreshInterval;
        private readonly Timer _timer;
        private DateTime _lastRefresh;
        private bool _isStarted;

        public event Action OnRefresh;

        public AutoRefreshManager(TimeSpan refreshInterval)
        {
            _refreshInterval = refreshInterval;
            _timer = new Timer(_ => Refresh(), null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Start()
        {
            _isStarted = true;
            _lastRefresh = DateTime.UtcNow;
            _timer.Change(_refreshInterval, _refreshInterval);
        }

        public void Stop()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Resume()
        {
            if (!_isStarted)
                return;

            var remaining = _refreshInterval - (DateTime.UtcNow - _lastRefresh);
            if (remaining <= TimeSpan.Zero)
            {
                Refresh();
                return;
            }
            _timer.Change(remaining, _refreshInterval);
        }

        private void Refresh()
        {
            _lastRefresh = DateTime.UtcNow;
            _timer.Change(_refreshInterval, _refreshInterval);
            OnRefresh?.Invoke();
        }

        public void Dispose()
        {
            _isStarted = false;
            _timer.Dispose();
        }
    }
}
