/*
 * Runs a batch of async actions so that only the latest request stays alive. Each new run cancels
 * the previous token and, once a token exists, waits DelayTimeSpan first. The actions run one
 * after another with a shared token, and cancellation is swallowed, logged or rethrown according
 * to the cancel policy.
 */
using TellaRa.Enums;
using TellaRa.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.Plugins.TaskManagers
{
    public class SingleTaskExecutionManager
    {
        private readonly CancelPolicy _cancelPolicy;
        private CancellationTokenSource _currentExecutingToken;
        protected DateTime LastRunTime = new DateTime(1, 1, 1);

        public SingleTaskExecutionManager(TimeSpan delayTimeSpan, CancelPolicy cancelPolicy = CancelPolicy.Silent)
        {
            DelayTimeSpan = delayTimeSpan;
            _cancelPolicy = cancelPolicy;
        }

        public TimeSpan DelayTimeSpan { get; }

        public CancellationTokenSource CurrentExecutingToken => _currentExecutingToken;

        public void CancelCurrentTask()
        {
            // Exchange hands the source to one caller only, so two concurrent cancels never cancel
            // or dispose it twice.
            var cts = Interlocked.Exchange(ref _currentExecutingToken, null);
            if (cts is null)
                return;

            try
            {
                cts.Cancel();
            }
            finally
            {
                cts.Dispose();
            }
        }

        /// <summary>
        /// Starts the run without awaiting it and always consumes cancellation according to the
        /// policy.
        /// </summary>
        public void RunTask(params SingleTaskExecuteDelegate[] actions) =>
            RunTaskAsync(true, actions);

        public async Task RunTaskAsync(bool shouldConsumeTaskCanceled, params SingleTaskExecuteDelegate[] actions)
        {
            try
            {
                await InnerRunTaskAsync(actions).ConfigureAwait(false);
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is rethrown when the caller asked for it or the policy is Bubble;
                // otherwise Log records it and Silent drops it.
                if (!shouldConsumeTaskCanceled || _cancelPolicy == CancelPolicy.Bubble)
                    throw;

                if (_cancelPolicy == CancelPolicy.Log)
                {
                    LogUtils.LogExceptionForReport(
                        e,
                        "SingleTaskExecutionManager: task cancelled",
                        LogLevel.Verbose,
                        $"delay={DelayTimeSpan.TotalMilliseconds}ms; actions={actions?.Length ?? 0}");
                }
            }
        }

        private async Task InnerRunTaskAsync(params SingleTaskExecuteDelegate[] actions)
        {
            if (actions == null || actions.Length == 0)
                return;

            var delay = DelayTimeSpan;

            var prev = _currentExecutingToken;
            // The field is not cleared after a run, so only the first run, or one after
            // CancelCurrentTask, starts at once. Example with 300 ms: calls at 0, 100 and 250 ms
            // run the first immediately and cancel it at 100. The call at 250 then cancels the
            // second, so the third starts at 550 ms.
            if (prev?.Token.CanBeCanceled == true)
                CancelCurrentTask();
            else
                delay = TimeSpan.Zero;

            var cts = new CancellationTokenSource();
            _currentExecutingToken = cts;
            var token = cts.Token;

            if (delay > TimeSpan.Zero)
            {
                try
                {
                    await Task.Delay(delay, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }

            foreach (var action in actions)
            {
                if (token.IsCancellationRequested)
                    return;

                try
                {
                    var task = action?.Invoke(token);
                    if (task is null)
                        continue;

                    await task.ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
        }

        public delegate Task SingleTaskExecuteDelegate(CancellationToken cancellation);
    }
}
