using System;
using System.Threading;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Raises OnRefresh each time the given cache timeout has passed, so a screen reloads its data
    /// once the cached copy is stale.
    /// </summary>
    public class AutoRefreshManager
    {
        private readonly Timer _timer;

        public event Action OnRefresh;

        public AutoRefreshManager(TimeSpan refreshInterval)
        {
            _timer = new Timer(_ => OnRefresh?.Invoke(), null, refreshInterval, refreshInterval);
        }
    }
}
