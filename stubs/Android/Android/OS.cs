// Stand-in for the Android platform: android.os. The main looper is one long-lived thread that runs
// the work posted to it in order; Maui's MainThread hands its work to the same thread.
using System.Collections.Concurrent;

namespace Android.OS
{
    public enum BuildVersionCodes { Base = 1, Kitkat = 19, Lollipop = 21, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33, UpsideDownCake = 34 }

    public static class Build
    {
        public static string Manufacturer => "stand-in";
        public static string Model => "stand-in";
        public static class VERSION
        {
            // The stand-in reports the newest platform the app targets.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
            public static string Release => "14";
        }
    }

    public class Looper : Java.Lang.Object
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly System.Threading.Thread _thread;
        private static readonly Lazy<Looper> Main = new Lazy<Looper>(() => new Looper());

        private Looper()
        {
            _thread = new System.Threading.Thread(() =>
            {
                // As on a device, an await on the main thread comes back to it.
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
                foreach (var action in _queue.GetConsumingEnumerable())
                {
                    _running = true;
                    try
                    {
                        action();
                        AfterMessage?.Invoke();
                    }
                    catch (Exception e)
                    {
                        // On a device the app would crash here; the stand-in keeps the crash and goes on.
                        lock (Crashes) Crashes.Add(e);
                        Console.Error.WriteLine("CRASH on the main thread: " + e);
                    }
                    finally { _running = false; _lastIdle = DateTime.UtcNow; }
                }
            }) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static Looper MainLooper => Main.Value;
        public static Looper MyLooper() => MainLooper.IsCurrentThread ? MainLooper : null;
        public bool IsCurrentThread => System.Threading.Thread.CurrentThread == _thread;
        public System.Threading.Thread Thread => _thread;

        private DateTime _lastIdle = DateTime.UtcNow;
        private volatile bool _running;

        /// <summary>Runs after each piece of main-thread work (the layout pass of the windows on screen).</summary>
        internal static Action AfterMessage;

        /// <summary>Exceptions that escaped work on the main thread (an app crash on a device).</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();

        /// <summary>True when nothing waits in the queue and the last work ended at least the given time ago.</summary>
        public bool IsIdleFor(TimeSpan time) => !_running && _queue.Count == 0 && DateTime.UtcNow - _lastIdle >= time;

        internal void Enqueue(Action action)
        {
            // Work that an ended process left behind (a timer, a reply arriving late) never runs.
            var process = _process.Value;
            var current = Volatile.Read(ref _lastProcess);
            if (process != 0 && process != current) return;
            // A touch from outside the app (the tester) belongs to the running process, and so does what it starts.
            var owner = process == 0 ? current : process;
            _lastIdle = DateTime.UtcNow;
            // As on a device, work posted to the main thread runs in the context of who posted it.
            var context = ExecutionContext.Capture();
            _queue.Add(() =>
            {
                if (process != 0 && process != Volatile.Read(ref _lastProcess)) return;
                if (context == null) action();
                else ExecutionContext.Run(context, _ => { _process.Value = owner; action(); }, null);
            });
        }

        private static readonly AsyncLocal<int> _process = new AsyncLocal<int>();
        private static int _lastProcess;

        /// <summary>The app's process starts: what is started from here on belongs to it.</summary>
        internal static void StartProcess() => _process.Value = Interlocked.Increment(ref _lastProcess);

        /// <summary>The app's process ends: what it started and posts to the main thread later is dropped.</summary>
        internal static void EndProcess() => Interlocked.Increment(ref _lastProcess);

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;
            public LooperSynchronizationContext(Looper looper) { _looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread) d(state);
                else
                {
                    using var done = new ManualResetEventSlim();
                    _looper.Enqueue(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;
        private readonly List<CancellationTokenSource> _pending = new List<CancellationTokenSource>();

        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { _looper = looper; }

        public Looper Looper => _looper;

        public bool Post(Action action) { _looper.Enqueue(action); return true; }
        public bool Post(Java.Lang.IRunnable runnable) => Post(runnable.Run);

        public bool PostDelayed(Action action, long delayMillis)
        {
            var cancel = new CancellationTokenSource();
            lock (_pending) _pending.Add(cancel);
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis)), cancel.Token).ContinueWith(t =>
            {
                lock (_pending) _pending.Remove(cancel);
                if (!t.IsCanceled)
                    _looper.Enqueue(action);
            });
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => PostDelayed(runnable.Run, delayMillis);

        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            lock (_pending)
            {
                foreach (var cancel in _pending) cancel.Cancel();
                _pending.Clear();
            }
        }

        public void RemoveCallbacks(Java.Lang.IRunnable runnable) => RemoveCallbacksAndMessages(null);
    }

    public interface IParcelable : Android.Runtime.IJavaObject { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public ICollection<string> KeySet() => _values.Keys.ToList();
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public bool IsEmpty => _values.Count == 0;
        public int Size() => _values.Count;
        public void Remove(string key) => _values.Remove(key);
        public void Clear() => _values.Clear();
        public void PutAll(Bundle other) { foreach (var kv in other._values) _values[kv.Key] = kv.Value; }
        internal void Put(string key, object value) => _values[key] = value;
        internal object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
        private T Get<T>(string key, T defaultValue) => _values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public void PutStringArrayList(string key, IList<string> value) => Put(key, value);
        public void PutIntArray(string key, int[] value) => Put(key, value);
        public void PutSerializable(string key, Java.IO.ISerializable value) => Put(key, value);

        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public long GetLong(string key) => Get(key, 0L);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key) => Get(key, 0d);
        public float GetFloat(string key) => Get(key, 0f);
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public Java.Lang.Object GetParcelable(string key) => Get<Java.Lang.Object>(key, null);
        public IList<string> GetStringArrayList(string key) => Get<IList<string>>(key, null);
        public int[] GetIntArray(string key) => Get<int[]>(key, null);
    }

    public class Environment
    {
        public static string DirectoryDownloads => "Download";
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDocuments => "Documents";
        public static int ProcessId => System.Environment.ProcessId;
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(Path.GetTempPath(), "sdcard"));
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(ExternalStorageDirectory.Path, type));
    }

}

namespace Java.IO
{
    public interface ISerializable : Android.Runtime.IJavaObject { }
}
