// Stand-in for Microsoft.Maui.ApplicationModel.MainThread: the main thread is the Android stand-in's
// main looper, one long-lived thread that runs the work posted to it, one item after another.
using Android.OS;

namespace Microsoft.Maui.ApplicationModel
{
    public static class MainThread
    {
        private static readonly Handler Handler = new Handler(Looper.MainLooper);

        public static bool IsMainThread => Looper.MainLooper.IsCurrentThread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Handler.Post(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action) =>
            InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (IsMainThread)
                return Task.FromResult(func());
            var source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Handler.Post(() =>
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
