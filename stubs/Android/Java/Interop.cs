// Stand-in for the Android platform: the JNI glue (Java.Interop, Android.Runtime) that bindings call.
// There is no Java VM here: a handle is a number naming a live managed peer in one table, instance
// fields that a binding reads and writes through JNI are kept per object, and a Java method that a
// binding invokes runs the managed "Java side" registered for its class, or does nothing.
using System.Collections;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
        public bool IsValid => Handle != IntPtr.Zero;
    }

    public struct JniArgumentValue
    {
        public JniArgumentValue(IntPtr value) { Value = value; }
        public JniArgumentValue(JniObjectReference value) { Value = value.Handle; }
        public JniArgumentValue(int value) { Value = value; }
        public JniArgumentValue(long value) { Value = (IntPtr)value; }
        public JniArgumentValue(bool value) { Value = value ? 1 : 0; }
        public JniArgumentValue(float value) { Value = BitConverter.SingleToInt32Bits(value); }
        public JniArgumentValue(double value) { Value = (IntPtr)BitConverter.DoubleToInt64Bits(value); }
        public IntPtr Value { get; }
        public int Int32 => (int)Value;
        public bool Boolean => Value != IntPtr.Zero;
        public Java.Lang.Object Object => Java.Lang.Object.GetObject<Java.Lang.Object>(Value, JniHandleOwnership.DoNotTransfer);
    }

    public unsafe delegate object JavaMethod(Java.Lang.Object self, JniArgumentValue* args);

    /// <summary>The class a peer stands for; its handle is a number of its own.</summary>
    public class JniType
    {
        private static int _next;
        /// <summary>
        /// A class name that names no class still gets a handle here; Java.Interop's JniType looks
        /// the class up and throws when it is not found.
        /// </summary>
        public JniType(string name) { Name = name; PeerReference = new JniObjectReference((IntPtr)Interlocked.Increment(ref _next)); }
        public string Name { get; }
        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        // The managed "Java side" of a bound class: its methods by JNI id ("name.(sig)ret").
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, JavaMethod>> JavaSides = new();

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerType = new JniType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            InstanceFields = new JniInstanceFields();
        }

        public JniType JniPeerType { get; }
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniInstanceFields InstanceFields { get; }

        public static void RegisterJavaMethod(string jniPeerTypeName, string id, JavaMethod method) =>
            JavaSides.GetOrAdd(jniPeerTypeName, _ => new ConcurrentDictionary<string, JavaMethod>())[id] = method;

        internal JavaMethod FindJavaMethod(string id) =>
            JavaSides.TryGetValue(JniPeerType.Name, out var methods) && methods.TryGetValue(id, out var method) ? method : null;
    }

    public class JniInstanceMethods
    {
        private readonly JniPeerMembers _members;
        internal JniInstanceMethods(JniPeerMembers members) { _members = members; }

        /// <summary>
        /// No Java object is built here: the signature and arguments are ignored and only a fresh
        /// handle comes back; the registered &lt;init&gt; runs later in FinishCreateInstance.
        /// </summary>
        public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
            new JniObjectReference(Java.Lang.Object.NewHandle());

        public unsafe void FinishCreateInstance(string constructorSignature, Java.Lang.Object self, JniArgumentValue* parameters) =>
            _members.FindJavaMethod("<init>." + constructorSignature)?.Invoke(self, parameters);

        /// <summary>
        /// An id with no registered Java side does nothing and gives null, so the typed invokers
        /// below return 0, false or a zero handle, where Java.Interop calls the Java method.
        /// </summary>
        private unsafe object Invoke(string id, Java.Lang.Object self, JniArgumentValue* parameters) =>
            _members.FindJavaMethod(id)?.Invoke(self, parameters);

        public unsafe void InvokeVirtualVoidMethod(string id, Java.Lang.Object self, JniArgumentValue* parameters) => Invoke(id, self, parameters);
        public unsafe void InvokeAbstractVoidMethod(string id, Java.Lang.Object self, JniArgumentValue* parameters) => Invoke(id, self, parameters);
        public unsafe void InvokeNonvirtualVoidMethod(string id, Java.Lang.Object self, JniArgumentValue* parameters) => Invoke(id, self, parameters);
        public unsafe int InvokeVirtualInt32Method(string id, Java.Lang.Object self, JniArgumentValue* parameters) => Invoke(id, self, parameters) is int i ? i : 0;
        public unsafe int InvokeAbstractInt32Method(string id, Java.Lang.Object self, JniArgumentValue* parameters) => InvokeVirtualInt32Method(id, self, parameters);
        public unsafe bool InvokeVirtualBooleanMethod(string id, Java.Lang.Object self, JniArgumentValue* parameters) => Invoke(id, self, parameters) is true;
        public unsafe bool InvokeAbstractBooleanMethod(string id, Java.Lang.Object self, JniArgumentValue* parameters) => InvokeVirtualBooleanMethod(id, self, parameters);
        public unsafe JniObjectReference InvokeVirtualObjectMethod(string id, Java.Lang.Object self, JniArgumentValue* parameters) =>
            new JniObjectReference(JNIEnv.ToLocalJniHandle(Invoke(id, self, parameters) as Java.Lang.Object));
        public unsafe JniObjectReference InvokeAbstractObjectMethod(string id, Java.Lang.Object self, JniArgumentValue* parameters) => InvokeVirtualObjectMethod(id, self, parameters);
    }

    /// <summary>Instance fields of peers, kept per object and per field id.</summary>
    public class JniInstanceFields
    {
        private static readonly ConditionalWeakTable<object, ConcurrentDictionary<string, object>> Fields = new();

        public static ConcurrentDictionary<string, object> Of(object self) => Fields.GetValue(self, _ => new ConcurrentDictionary<string, object>());

        private static T Get<T>(string id, object self) => Of(self).TryGetValue(id, out var v) && v is T t ? t : default;

        public JniObjectReference GetObjectValue(string id, Java.Lang.Object self) => new JniObjectReference(JNIEnv.ToLocalJniHandle(Get<Java.Lang.Object>(id, self)));
        public int GetInt32Value(string id, Java.Lang.Object self) => Get<int>(id, self);
        public bool GetBooleanValue(string id, Java.Lang.Object self) => Get<bool>(id, self);
        public void SetValue(string id, Java.Lang.Object self, JniObjectReference value) =>
            Of(self)[id] = Java.Lang.Object.GetObject<Java.Lang.Object>(value.Handle, JniHandleOwnership.DoNotTransfer);
        public void SetValue(string id, Java.Lang.Object self, int value) => Of(self)[id] = value;
        public void SetValue(string id, Java.Lang.Object self, bool value) => Of(self)[id] = value;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public static class JavaObjectExtensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => instance as TResult;
    }
}

namespace Android.Runtime
{
    using Java.Interop;

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    /// <summary>The peer members Mono.Android's bindings use: the same table of fields and methods.</summary>
    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
        /// <summary>
        /// isInterface is ignored in this stub.
        /// </summary>
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface) : base(jniPeerTypeName, managedPeerType) { }
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Assembly | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }

    public static class JNIEnv
    {
        /// <summary>
        /// Always zero in this stub, unlike Mono.Android, where it is the current thread's JNI
        /// environment pointer.
        /// </summary>
        public static IntPtr Handle => IntPtr.Zero;
        public static IntPtr ToLocalJniHandle(IJavaObject value) => value?.Handle ?? IntPtr.Zero;
        /// <summary>
        /// Does nothing here; Mono.Android deletes the JNI local reference.
        /// </summary>
        public static void DeleteLocalRef(IntPtr handle) { }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Hands back the delegate unchanged, whereas Mono.Android wraps it so exceptions are
        /// marshalled across the JNI boundary.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    /// <summary>A java.util.List over a managed list.</summary>
    public class JavaList<T> : Java.Lang.Object, IList<T>
    {
        private readonly List<T> _items;
        public JavaList() { _items = new List<T>(); }
        public JavaList(IEnumerable<T> items) { _items = new List<T>(items ?? Enumerable.Empty<T>()); }

        /// <summary>
        /// A handle that names no managed list gives a new empty list here, while Mono.Android's
        /// JavaList wraps the Java list with its contents.
        /// </summary>
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) =>
            GetObject<Java.Lang.Object>(handle, transfer) as IList<T> ?? (handle == IntPtr.Zero ? null : new JavaList<T>());
        public static IntPtr ToLocalJniHandle(IList<T> items) =>
            items == null ? IntPtr.Zero : (items as JavaList<T> ?? new JavaList<T>(items)).Handle;

        public T this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => _items.Add(item);
        public void Clear() => _items.Clear();
        public bool Contains(T item) => _items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        public int IndexOf(T item) => _items.IndexOf(item);
        public void Insert(int index, T item) => _items.Insert(index, item);
        public bool Remove(T item) => _items.Remove(item);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>A java.util.Set over a managed set.</summary>
    public class JavaSet : Java.Lang.Object, ICollection
    {
        private readonly HashSet<object> _items;
        public JavaSet() { _items = new HashSet<object>(); }
        public JavaSet(IEnumerable items) { _items = new HashSet<object>(items?.Cast<object>() ?? Enumerable.Empty<object>()); }

        public static ICollection FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => GetObject<Java.Lang.Object>(handle, transfer) as ICollection;
        public static IntPtr ToLocalJniHandle(ICollection items) => items == null ? IntPtr.Zero : (items as JavaSet ?? new JavaSet(items)).Handle;

        public bool Add(object item) => _items.Add(item);
        public bool Remove(object item) => _items.Remove(item);
        public bool Contains(object item) => _items.Contains(item);
        public void Clear() => _items.Clear();
        public int Count => _items.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => _items;
        public void CopyTo(Array array, int index) { foreach (var item in _items) array.SetValue(item, index++); }
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public static class Extensions
    {
        /// <summary>
        /// A plain as-cast that gives null on an incompatible type, unlike Mono.Android's JavaCast,
        /// which checks the type on the Java side and throws InvalidCastException.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => instance as TResult;
    }
}
