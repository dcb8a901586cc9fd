/*
 * A one-slot async lock where a new caller cancels the previous caller that is still waiting, so
 * only the latest queued request proceeds. A true result means the lock is held and Release must
 * follow; false means nothing is held.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.Utils
{
    public class SingleThreadWaitQueueLock
    {
        SemaphoreSlim _loadingSemaphore = new SemaphoreSlim(1);

        CancellationTokenSource _loadingCancelationTokenSource = new CancellationTokenSource();

        public async Task<bool> CanContinueAndAwaitLock()
        {
            // This only affects a waiter still blocked; a caller already inside the lock has
            // finished its wait and keeps it.
            _loadingCancelationTokenSource.Cancel();

            _loadingCancelationTokenSource = new CancellationTokenSource();

            try
            {
                await _loadingSemaphore.WaitAsync(_loadingCancelationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                return false;
            }

            return true;
        }

        public void Release()
        {
            _loadingSemaphore.Release();
        }
    }
}
