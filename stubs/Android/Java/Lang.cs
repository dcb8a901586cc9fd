// Stand-in for the Android platform: java.lang as Mono.Android binds it. A peer's handle names it in
// one table, so a handle that a binding passes around finds its object again.
using System.Collections.Concurrent;
using Android.Runtime;
using Java.Interop;

// The marshalling delegates a binding assembly carries for its JNI callbacks.
public delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
public delegate void _JniMarshal_PP_V(IntPtr jnienv, IntPtr klass);
public delegate int _JniMarshal_PPI_I(IntPtr jnienv, IntPtr klass, int p0);
public delegate void _JniMarshal_PPI_V(IntPtr jnienv, IntPtr klass, int p0);
public delegate bool _JniMarshal_PPI_Z(IntPtr jnienv, IntPtr klass, int p0);
public delegate void _JniMarshal_PPLI_V(IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);
public delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);

namespace Java.Lang
{
    public class Object : IJavaObject
    {
        private static long _nextHandle;
        private static readonly ConcurrentDictionary<IntPtr, WeakReference<Object>> Peers = new();

        internal static IntPtr NewHandle() => (IntPtr)Interlocked.Increment(ref _nextHandle);

        public Object() { SetHandle(NewHandle(), JniHandleOwnership.DoNotTransfer); }

        public Object(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

        public IntPtr Handle { get; private set; }

        public virtual JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
            if (value != IntPtr.Zero)
                Peers[value] = new WeakReference<Object>(this);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            handle != IntPtr.Zero && Peers.TryGetValue(handle, out var peer) && peer.TryGetTarget(out var target) ? target as T : null;

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T>(handle, transfer);

        public T JavaCast<T>() where T : class => this as T;

        /// <summary>
        /// Compares references in this stub, whereas Mono.Android calls the Java equals method of
        /// the peer.
        /// </summary>
        public virtual bool Equals(Object obj) => ReferenceEquals(this, obj);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing releases nothing here: the handle stays in the peer table and Handle keeps its
        /// value, unlike Mono.Android, which drops the reference and sets Handle to zero.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Integer)value).IntValue();
        public static explicit operator long(Object value) => ((Long)value).LongValue();
        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public sealed class String : Object, ICharSequence, IComparable
    {
        private readonly string _value;
        public String(string value) { _value = value ?? ""; }
        public int Length() => _value.Length;
        public char CharAt(int index) => _value[index];
        public override string ToString() => _value;
        public override bool Equals(object obj) => obj is String s && s._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
        /// <summary>
        /// A null argument gives a positive result here, whereas Java's compareTo throws
        /// NullPointerException.
        /// </summary>
        public int CompareTo(object obj) => string.CompareOrdinal(_value, obj?.ToString());
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _value.GetEnumerator();
        public static implicit operator String(string value) => value == null ? null : new String(value);
    }

    public static class StringExtensions
    {
        public static string ToStringOrNull(this ICharSequence value) => value?.ToString();
    }

    public sealed class Integer : Object, IComparable
    {
        private readonly int _value;
        public Integer(int value) { _value = value; }
        public int IntValue() => _value;
        public static Integer ValueOf(int value) => new Integer(value);
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i._value == _value;
        public override int GetHashCode() => _value;
        public int CompareTo(object obj) => _value.CompareTo(((Integer)obj)._value);
        public static implicit operator Integer(int value) => new Integer(value);
        public static explicit operator int(Integer value) => value._value;
    }

    public sealed class Long : Object
    {
        private readonly long _value;
        public Long(long value) { _value = value; }
        public long LongValue() => _value;
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Long l && l._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        private readonly bool _value;
        public Boolean(bool value) { _value = value; }
        public bool BooleanValue() => _value;
        public override string ToString() => _value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action _handler;
        public Runnable(Action handler) { _handler = handler; }
        public virtual void Run() => _handler?.Invoke();
    }

    public class Thread : Object
    {
        private readonly System.Threading.Thread _thread;
        /// <summary>
        /// Threads start as background threads in this stub, whereas a Java thread takes its daemon
        /// state from the thread that creates it.
        /// </summary>
        public Thread(Action action) { _thread = new System.Threading.Thread(() => action()) { IsBackground = true }; }
        public Thread(IRunnable runnable) : this(runnable.Run) { }
        public void Start() => _thread.Start();
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }

    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() { }
        public string LocalizedMessage => Message;
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException() { }
        public IndexOutOfBoundsException(string message) : base(message) { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public static void Gc() => GC.Collect();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";
        private readonly string _path;
        public File(string path) { _path = path; }
        public File(string parent, string child) { _path = System.IO.Path.Combine(parent, child); }
        public File(File parent, string child) : this(parent.AbsolutePath, child) { }
        public string AbsolutePath => System.IO.Path.GetFullPath(_path);
        public string Path => _path;
        public string Name => System.IO.Path.GetFileName(_path);
        public bool Exists() => System.IO.File.Exists(_path) || System.IO.Directory.Exists(_path);
        public bool Mkdirs() { if (Exists()) return false; System.IO.Directory.CreateDirectory(_path); return true; }
        public bool Mkdir() => System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(AbsolutePath)) && Mkdirs();
        public bool Delete()
        {
            if (System.IO.File.Exists(_path)) { System.IO.File.Delete(_path); return true; }
            // A directory that is not empty makes Directory.Delete throw here, whereas Java's
            // delete returns false.
            if (System.IO.Directory.Exists(_path)) { System.IO.Directory.Delete(_path); return true; }
            return false;
        }
        public long Length() => System.IO.File.Exists(_path) ? new System.IO.FileInfo(_path).Length : 0;
        public bool IsDirectory => System.IO.Directory.Exists(_path);
        public File[] ListFiles() => System.IO.Directory.Exists(_path)
            ? System.IO.Directory.GetFileSystemEntries(_path).Select(p => new File(p)).ToArray()
            : null;
        public override string ToString() => _path;
    }

    public class FileOutputStream : Stream, Android.Runtime.IJavaObject
    {
        private readonly FileStream _stream;
        public FileOutputStream(File file) : this(file.AbsolutePath, false) { }
        public FileOutputStream(string name) : this(name, false) { }
        public FileOutputStream(string name, bool append) { _stream = new FileStream(name, append ? FileMode.Append : FileMode.Create, FileAccess.Write); }
        public IntPtr Handle => IntPtr.Zero;
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => _stream.Length;
        public override long Position { get => _stream.Position; set => _stream.Position = value; }
        public override void Flush() => _stream.Flush();
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => _stream.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => _stream.Write(buffer, offset, count);
        protected override void Dispose(bool disposing) { if (disposing) _stream.Dispose(); base.Dispose(disposing); }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }
}
