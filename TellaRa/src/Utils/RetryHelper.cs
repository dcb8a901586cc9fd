using System;
using System.Threading.Tasks;

namespace TellaRa.Utils
{
    public static class RetryHelper
    {
        /// <summary>
        /// Runs the action, and runs it again each time it throws TException and shouldRetry says
        /// so. maxRetries below 0 means no limit; past the limit the exception is thrown on. When
        /// shouldRetry declines, the exception is thrown on unless stopQuietlyWhenDeclined is set.
        /// </summary>
        public static async Task RetryOnException<TException>(int maxRetries, Func<Task> action,
            Func<TException, Task<bool>> shouldRetry, bool stopQuietlyWhenDeclined = false) where TException : Exception
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    await action();
                    return;
                }
                catch (TException ex) when (maxRetries < 0 || attempt < maxRetries)
                {
                    if (await shouldRetry(ex))
                        continue;
                    if (stopQuietlyWhenDeclined)
                        return;
                    throw;
                }
            }
        }
    }
}
