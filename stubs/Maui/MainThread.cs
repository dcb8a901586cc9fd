// Stand-in for Microsoft.Maui.ApplicationModel.MainThread: the stand-in's main thread is one
// long-lived thread that runs the actions posted to it, one after another, in order.
using System.Collections.Concurrent;

namespace Microsoft.Maui.ApplicationModel
{
    public static class MainThread
    {
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private static readonly Thread Thread = StartThread();

        private static Thread StartThread()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in Queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            return thread;
        }

        public static bool IsMainThread => Thread.CurrentThread == Thread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Queue.Add(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action) =>
            InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (IsMainThread)
                return Task.FromResult(func());
            var source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Queue.Add(() =>
            {
                try { source.SetResult(func()); }
                catch (Exception e) { source.SetException(e); }
            });
            return source.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) =>
            InvokeOnMainThreadAsync(async () => { await funcTask(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) =>
            InvokeOnMainThreadAsync<Task<T>>(funcTask).Unwrap();
    }
}
