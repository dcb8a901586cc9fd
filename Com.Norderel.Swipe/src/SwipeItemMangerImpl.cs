/*
 * Wraps a Java swipe-item manager class so that C# code can build it from either a list
 * BaseAdapter or a RecyclerView adapter, call its methods, and read or write its fields through
 * JNI. Outgoing calls go through the shared _members table, which finds Java methods and fields by
 * "name.signature" strings and invokes them on the Java object. Incoming calls from Java land in
 * the static n_ callbacks. Each handler getter creates its delegate on first request and caches it
 * in a static field, and each callback resolves the C# peer from the raw handle before running the
 * virtual or abstract member, so a subclass override runs when Java dispatches. BindView,
 * Initialize and UpdateConvertView have no body here, and a concrete subclass must supply them.
 */
using Android.Runtime;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Norderel.Swipe.Interfaces;
using System;
using System.Collections.Generic;
using Java.Interop;

namespace Com.Norderel.Swipe.Implments
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.norderel.swipe.implments']/class[@name='SwipeItemMangerImpl']"
    [global::Android.Runtime.Register("com/norderel/swipe/implments/SwipeItemMangerImpl", DoNotGenerateAcw=true)]
    public abstract class SwipeItemMangerImpl : global::Java.Lang.Object, global::Com.Norderel.Swipe.Interfaces.ISwipeItemMangerInterface
    {
        /// <summary>
        /// Holds the delegate for the getMode callback. It stays null until the handler getter
        /// first runs, and every cb_ field below follows the same pattern for its own method.
        /// </summary>
        static Delegate? cb_getMode;
#pragma warning disable 0169
        /// <summary>
        /// The Register attribute on the Mode getter names this method as its connector. The
        /// runtime asks it for a delegate when it binds native methods for a subclass, so Java
        /// calls to getMode can reach the C# Mode getter.
        /// </summary>
        static Delegate GetGetModeHandler ()
        {
            // The null check lets later requests reuse the cached delegate instead of wrapping
            // n_GetMode again.
            if (cb_getMode == null)
                cb_getMode = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMode);
            return cb_getMode;
        }

        /// <summary>
        /// jnienv and native__this are raw JNI pointers. The peer is looked up with DoNotTransfer
        /// because the caller keeps ownership of that reference. Reading __this.Mode runs a
        /// subclass override if there is one, and otherwise forwards back to Java.
        /// </summary>
        static IntPtr n_GetMode (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The Mode wrapper becomes a new local JNI reference, which is what Java receives as
            // the object return value.
            return JNIEnv.ToLocalJniHandle (__this.Mode);
        }
#pragma warning restore 0169

        static Delegate? cb_setMode_Lcom_norderel_swipe_util_Attributes_Mode_;
#pragma warning disable 0169
        /// <summary>
        /// Connector for the setMode callback. It is named in the Register attribute on the Mode
        /// setter and caches its delegate in the field above.
        /// </summary>
        static Delegate GetSetMode_Lcom_norderel_swipe_util_Attributes_Mode_Handler ()
        {
            if (cb_setMode_Lcom_norderel_swipe_util_Attributes_Mode_ == null)
                cb_setMode_Lcom_norderel_swipe_util_Attributes_Mode_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetMode_Lcom_norderel_swipe_util_Attributes_Mode_);
            return cb_setMode_Lcom_norderel_swipe_util_Attributes_Mode_;
        }

        /// <summary>
        /// Turns the incoming Mode handle into its C# wrapper without taking ownership, then
        /// assigns it through the Mode setter.
        /// </summary>
        static void n_SetMode_Lcom_norderel_swipe_util_Attributes_Mode_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mode)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var mode = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Util.Attributes.Mode> (native_mode, JniHandleOwnership.DoNotTransfer);
            // The ! only silences nullable analysis and has no effect at run time, so a null
            // argument from Java still reaches the setter as null.
            __this.Mode = mode!;
        }
#pragma warning restore 0169

        static Delegate? cb_getOpenItems;
#pragma warning disable 0169
        /// <summary>
        /// Connector for getOpenItems, named by the Register attribute on the OpenItems getter.
        /// </summary>
        static Delegate GetGetOpenItemsHandler ()
        {
            if (cb_getOpenItems == null)
                cb_getOpenItems = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetOpenItems);
            return cb_getOpenItems;
        }

        /// <summary>
        /// Runs the OpenItems getter, which may be overridden, and converts the resulting list of
        /// Integer into a Java List handle. The return type has to be an object reference because
        /// Java expects a java.util.List.
        /// </summary>
        static IntPtr n_GetOpenItems (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.ToLocalJniHandle (__this.OpenItems);
        }
#pragma warning restore 0169

        static Delegate? cb_getOpenLayouts;
#pragma warning disable 0169
        /// <summary>
        /// Connector for getOpenLayouts, named by the Register attribute on the OpenLayouts getter.
        /// </summary>
        static Delegate GetGetOpenLayoutsHandler ()
        {
            if (cb_getOpenLayouts == null)
                cb_getOpenLayouts = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetOpenLayouts);
            return cb_getOpenLayouts;
        }

        /// <summary>
        /// Same shape as n_GetOpenItems, except the list elements are SwipeLayout wrappers, so Java
        /// receives a List of the swipe layout objects.
        /// </summary>
        static IntPtr n_GetOpenLayouts (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return global::Android.Runtime.JavaList<global::Com.Norderel.Swipe.SwipeLayout>.ToLocalJniHandle (__this.OpenLayouts);
        }
#pragma warning restore 0169

        static Delegate? cb_bindView_Landroid_view_View_I;
#pragma warning disable 0169
        /// <summary>
        /// Connector for the abstract bindView. Because BindView has no body here, this path is the
        /// only way Java's bindView call reaches a subclass implementation.
        /// </summary>
        static Delegate GetBindView_Landroid_view_View_IHandler ()
        {
            if (cb_bindView_Landroid_view_View_I == null)
                cb_bindView_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_BindView_Landroid_view_View_I);
            return cb_bindView_Landroid_view_View_I;
        }

        /// <summary>
        /// p0 arrives as a raw View handle and is wrapped without taking ownership. p1 is a
        /// primitive int and passes through unchanged. The call then dispatches to the subclass's
        /// BindView.
        /// </summary>
        static void n_BindView_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.BindView (p0, p1);
        }
#pragma warning restore 0169

        static Delegate? cb_closeAllExcept_Lcom_norderel_swipe_SwipeLayout_;
#pragma warning disable 0169
        /// <summary>
        /// Connector for closeAllExcept, named by the Register attribute on CloseAllExcept.
        /// </summary>
        static Delegate GetCloseAllExcept_Lcom_norderel_swipe_SwipeLayout_Handler ()
        {
            if (cb_closeAllExcept_Lcom_norderel_swipe_SwipeLayout_ == null)
                cb_closeAllExcept_Lcom_norderel_swipe_SwipeLayout_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_CloseAllExcept_Lcom_norderel_swipe_SwipeLayout_);
            return cb_closeAllExcept_Lcom_norderel_swipe_SwipeLayout_;
        }

        /// <summary>
        /// Wraps the layout handle and hands it to CloseAllExcept. As in the other callbacks, the !
        /// leaves a null layout as null.
        /// </summary>
        static void n_CloseAllExcept_Lcom_norderel_swipe_SwipeLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_layout)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var layout = global::Java.Lang.Object.GetObject<global::Com.Norderel.Swipe.SwipeLayout> (native_layout, JniHandleOwnership.DoNotTransfer);
            __this.CloseAllExcept (layout!);
        }
#pragma warning restore 0169

        static Delegate? cb_closeAllItems;
#pragma warning disable 0169
        /// <summary>
        /// Connector for closeAllItems, which takes no arguments, hence the PP_V marshal type.
        /// </summary>
        static Delegate GetCloseAllItemsHandler ()
        {
            if (cb_closeAllItems == null)
                cb_closeAllItems = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_CloseAllItems);
            return cb_closeAllItems;
        }

        /// <summary>
        /// Needs nothing beyond the peer lookup before calling CloseAllItems, because there are no
        /// arguments to convert.
        /// </summary>
        static void n_CloseAllItems (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.CloseAllItems ();
        }
#pragma warning restore 0169

        static Delegate? cb_closeItem_I;
#pragma warning disable 0169
        /// <summary>
        /// Connector for closeItem(int), named by the Register attribute on CloseItem.
        /// </summary>
        static Delegate GetCloseItem_IHandler ()
        {
            if (cb_closeItem_I == null)
                cb_closeItem_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_CloseItem_I);
            return cb_closeItem_I;
        }

        /// <summary>
        /// The position int needs no conversion and goes straight to CloseItem.
        /// </summary>
        static void n_CloseItem_I (IntPtr jnienv, IntPtr native__this, int position)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.CloseItem (position);
        }
#pragma warning restore 0169

        static Delegate? cb_getSwipeLayoutId_I;
#pragma warning disable 0169
        /// <summary>
        /// Connector for getSwipeLayoutId. PPI_I marks one int argument and an int result.
        /// </summary>
        static Delegate GetGetSwipeLayoutId_IHandler ()
        {
            if (cb_getSwipeLayoutId_I == null)
                cb_getSwipeLayoutId_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_GetSwipeLayoutId_I);
            return cb_getSwipeLayoutId_I;
        }

        /// <summary>
        /// Whatever int GetSwipeLayoutId yields, from an override or from Java, goes directly back
        /// as the JNI return value.
        /// </summary>
        static int n_GetSwipeLayoutId_I (IntPtr jnienv, IntPtr native__this, int position)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.GetSwipeLayoutId (position);
        }
#pragma warning restore 0169

        static Delegate? cb_initialize_Landroid_view_View_I;
#pragma warning disable 0169
        /// <summary>
        /// Connector for the abstract initialize. As with bindView, a subclass implementation is
        /// reachable from Java only through this callback.
        /// </summary>
        static Delegate GetInitialize_Landroid_view_View_IHandler ()
        {
            if (cb_initialize_Landroid_view_View_I == null)
                cb_initialize_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_Initialize_Landroid_view_View_I);
            return cb_initialize_Landroid_view_View_I;
        }

        /// <summary>
        /// Wraps the View handle without taking ownership and forwards it with the int to the
        /// subclass's Initialize.
        /// </summary>
        static void n_Initialize_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Initialize (p0, p1);
        }
#pragma warning restore 0169

        static Delegate? cb_isOpen_I;
#pragma warning disable 0169
        /// <summary>
        /// Connector for isOpen. The _Z suffix of the marshal type matches the boolean return.
        /// </summary>
        static Delegate GetIsOpen_IHandler ()
        {
            if (cb_isOpen_I == null)
                cb_isOpen_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_Z) n_IsOpen_I);
            return cb_isOpen_I;
        }

        /// <summary>
        /// The bool from IsOpen goes back to Java as the boolean result.
        /// </summary>
        static bool n_IsOpen_I (IntPtr jnienv, IntPtr native__this, int position)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsOpen (position);
        }
#pragma warning restore 0169

        static Delegate? cb_openItem_I;
#pragma warning disable 0169
        /// <summary>
        /// Connector for openItem(int), named by the Register attribute on OpenItem.
        /// </summary>
        static Delegate GetOpenItem_IHandler ()
        {
            if (cb_openItem_I == null)
                cb_openItem_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OpenItem_I);
            return cb_openItem_I;
        }

        /// <summary>
        /// Forwards the position unchanged to OpenItem, so an override sees exactly the int Java
        /// passed.
        /// </summary>
        static void n_OpenItem_I (IntPtr jnienv, IntPtr native__this, int position)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OpenItem (position);
        }
#pragma warning restore 0169

        static Delegate? cb_removeShownLayouts_Lcom_norderel_swipe_SwipeLayout_;
#pragma warning disable 0169
        /// <summary>
        /// Connector for removeShownLayouts, named by the Register attribute on RemoveShownLayouts.
        /// </summary>
        static Delegate GetRemoveShownLayouts_Lcom_norderel_swipe_SwipeLayout_Handler ()
        {
            if (cb_removeShownLayouts_Lcom_norderel_swipe_SwipeLayout_ == null)
                cb_removeShownLayouts_Lcom_norderel_swipe_SwipeLayout_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RemoveShownLayouts_Lcom_norderel_swipe_SwipeLayout_);
            return cb_removeShownLayouts_Lcom_norderel_swipe_SwipeLayout_;
        }

        /// <summary>
        /// Wraps the layout handle without taking ownership and passes it to RemoveShownLayouts.
        /// </summary>
        static void n_RemoveShownLayouts_Lcom_norderel_swipe_SwipeLayout_ (IntPtr jnienv, IntPtr native__this, IntPtr native_layout)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var layout = global::Java.Lang.Object.GetObject<global::Com.Norderel.Swipe.SwipeLayout> (native_layout, JniHandleOwnership.DoNotTransfer);
            __this.RemoveShownLayouts (layout!);
        }
#pragma warning restore 0169

        static Delegate? cb_updateConvertView_Landroid_view_View_I;
#pragma warning disable 0169
        /// <summary>
        /// Connector for the abstract updateConvertView. PPLI_V marks a View handle plus an int
        /// with no result.
        /// </summary>
        static Delegate GetUpdateConvertView_Landroid_view_View_IHandler ()
        {
            if (cb_updateConvertView_Landroid_view_View_I == null)
                cb_updateConvertView_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_UpdateConvertView_Landroid_view_View_I);
            return cb_updateConvertView_Landroid_view_View_I;
        }

        /// <summary>
        /// Wraps the View and forwards it with the int to the subclass's UpdateConvertView.
        /// </summary>
        static void n_UpdateConvertView_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.UpdateConvertView (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Every field access and method call in this class looks up its Java target in this table,
        /// keyed by the Java class path and this C# type. A wrong name or signature string is only
        /// detected when that lookup runs, not when the code builds.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/norderel/swipe/implments/SwipeItemMangerImpl", typeof (SwipeItemMangerImpl));

        /// <summary>
        /// Exposes the raw JNI class handle for this Java class. `new` hides the inherited member
        /// of the same name.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }
        /// <summary>
        /// Used when the runtime wraps a Java object that already exists. transfer says whether
        /// this wrapper takes over the passed reference or leaves it with the caller.
        /// </summary>
        protected SwipeItemMangerImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [global::Android.Runtime.Register (".ctor", "(Landroid/widget/BaseAdapter;)V", "")]
        public unsafe SwipeItemMangerImpl (global::Android.Widget.BaseAdapter adapter) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle here means the Java object already exists and this C# object is
            // being attached to it, so creating a second one must be skipped.
            if (Handle != IntPtr.Zero)
                return;
            try {
                // A single argument slot is enough. A null adapter becomes IntPtr.Zero, which Java
                // sees as null.
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((adapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) adapter).Handle);
                // StartCreateInstance produces a Java instance for this object's runtime type.
                // SetHandle makes this wrapper own the new local reference before
                // FinishCreateInstance runs the (BaseAdapter) constructor on it.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/widget/BaseAdapter;)V", this.GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/widget/BaseAdapter;)V", this, __args);
            } finally {
                // Keeps the adapter wrapper, and so its Java reference, alive until the JNI calls
                // that used its raw Handle have returned.
                GC.KeepAlive (adapter);
            }
        }

        [global::Android.Runtime.Register (".ctor", "(Landroidx/recyclerview/widget/RecyclerView$Adapter;)V", "")]
        public unsafe SwipeItemMangerImpl (global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter adapter) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Skips creation when the Java object already exists, as in the other constructor.
            if (Handle != IntPtr.Zero)
                return;
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((adapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) adapter).Handle);
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroidx/recyclerview/widget/RecyclerView$Adapter;)V", this.GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroidx/recyclerview/widget/RecyclerView$Adapter;)V", this, __args);
            } finally {
                // Holds the RecyclerView adapter wrapper until construction has finished using its
                // handle.
                GC.KeepAlive (adapter);
            }
        }

        [global::Android.Runtime.Register ("mBaseAdapter")]
        protected global::Android.Widget.BaseAdapter? MBaseAdapter {
            get {
                var __id = _members.InstanceFields.GetObjectValue ("mBaseAdapter.Landroid/widget/BaseAdapter;", this);
                return global::Java.Lang.Object.GetObject<global::Android.Widget.BaseAdapter>(__id.Handle, JniHandleOwnership.TransferLocalRef);
            }
            set {
                // The temporary local reference is deleted in finally once the field is set. The
                // Java field keeps its own reference to the adapter, and the local one does not
                // pile up.
                var native_value = JNIEnv.ToLocalJniHandle (value);
                try {
                    _members.InstanceFields.SetValue ("mBaseAdapter.Landroid/widget/BaseAdapter;", this, new JniObjectReference (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        [global::Android.Runtime.Register ("mOpenPosition")]
        protected int MOpenPosition {
            get {
                const string __id = "mOpenPosition.I";
                var __v = _members.InstanceFields.GetInt32Value (__id, this);
                return __v;
            }
            set {
                const string __id = "mOpenPosition.I";
                try {
                    _members.InstanceFields.SetValue(__id, this, value);
                } finally {
                }
            }
        }

        [global::Android.Runtime.Register ("mOpenPositions")]
        protected global::System.Collections.ICollection? MOpenPositions {
            get {
                var __id = _members.InstanceFields.GetObjectValue ("mOpenPositions.Ljava/util/Set;", this);
                return global::Android.Runtime.JavaSet.FromJniHandle (__id.Handle, JniHandleOwnership.TransferLocalRef);
            }
            set {
                var native_value = global::Android.Runtime.JavaSet.ToLocalJniHandle (value);
                try {
                    _members.InstanceFields.SetValue ("mOpenPositions.Ljava/util/Set;", this, new JniObjectReference (native_value));
                } finally {
                    // Releases the local reference made for the write, whatever happens, after the
                    // field has been updated.
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        [global::Android.Runtime.Register ("mRecyclerAdapter")]
        protected global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter? MRecyclerAdapter {
            get {
                var __id = _members.InstanceFields.GetObjectValue ("mRecyclerAdapter.Landroidx/recyclerview/widget/RecyclerView$Adapter;", this);
                return global::Java.Lang.Object.GetObject<global::AndroidX.RecyclerView.Widget.RecyclerView.Adapter>(__id.Handle, JniHandleOwnership.TransferLocalRef);
            }
            set {
                var native_value = JNIEnv.ToLocalJniHandle (value);
                try {
                    _members.InstanceFields.SetValue ("mRecyclerAdapter.Landroidx/recyclerview/widget/RecyclerView$Adapter;", this, new JniObjectReference (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        [global::Android.Runtime.Register ("mShownLayouts")]
        protected global::System.Collections.ICollection? MShownLayouts {
            get {
                var __id = _members.InstanceFields.GetObjectValue ("mShownLayouts.Ljava/util/Set;", this);
                return global::Android.Runtime.JavaSet.FromJniHandle (__id.Handle, JniHandleOwnership.TransferLocalRef);
            }
            set {
                var native_value = global::Android.Runtime.JavaSet.ToLocalJniHandle (value);
                try {
                    _members.InstanceFields.SetValue ("mShownLayouts.Ljava/util/Set;", this, new JniObjectReference (native_value));
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        [global::Android.Runtime.Register ("INVALID_POSITION")]
        public int InvalidPosition {
            get {
                const string __id = "INVALID_POSITION.I";
                var __v = _members.InstanceFields.GetInt32Value (__id, this);
                return __v;
            }
            set {
                const string __id = "INVALID_POSITION.I";
                try {
                    _members.InstanceFields.SetValue(__id, this, value);
                } finally {
                }
            }
        }

        /// <summary>
        /// The getter and setter forward to Java getMode and setMode. The handler names in each
        /// Register attribute let a subclass that overrides this property receive Java's calls to
        /// those methods.
        /// </summary>
        public unsafe virtual global::Com.Norderel.Swipe.Util.Attributes.Mode? Mode {
            [global::Android.Runtime.Register ("getMode", "()Lcom/norderel/swipe/util/Attributes$Mode;", "GetGetModeHandler")] get {
                const string __id = "getMode.()Lcom/norderel/swipe/util/Attributes$Mode;";
                try {
                    // getMode takes no arguments, so null is passed for the argument array.
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Util.Attributes.Mode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
            [global::Android.Runtime.Register ("setMode", "(Lcom/norderel/swipe/util/Attributes$Mode;)V", "GetSetMode_Lcom_norderel_swipe_util_Attributes_Mode_Handler")] set {
                const string __id = "setMode.(Lcom/norderel/swipe/util/Attributes$Mode;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // A null value is passed to Java as IntPtr.Zero, that is, as a Java null.
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    // Keeps the Mode wrapper reachable until setMode has used its raw handle.
                    GC.KeepAlive (value);
                }
            }
        }

        /// <summary>
        /// Each read calls Java getOpenItems and wraps the returned List. Its elements are Java
        /// Integer objects rather than C# ints, so callers unwrap them, for example with
        /// IntValue().
        /// </summary>
        public unsafe virtual global::System.Collections.Generic.IList<global::Java.Lang.Integer> OpenItems {
            [global::Android.Runtime.Register ("getOpenItems", "()Ljava/util/List;", "GetGetOpenItemsHandler")] get {
                const string __id = "getOpenItems.()Ljava/util/List;";
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Each read calls Java getOpenLayouts and wraps the returned List as SwipeLayout wrappers
        /// over the Java objects.
        /// </summary>
        public unsafe virtual global::System.Collections.Generic.IList<global::Com.Norderel.Swipe.SwipeLayout> OpenLayouts {
            [global::Android.Runtime.Register ("getOpenLayouts", "()Ljava/util/List;", "GetGetOpenLayoutsHandler")] get {
                const string __id = "getOpenLayouts.()Ljava/util/List;";
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    return global::Android.Runtime.JavaList<global::Com.Norderel.Swipe.SwipeLayout>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        /// <summary>
        /// Abstract, so every concrete subclass must implement it. Java's bindView(View, int)
        /// reaches it through n_BindView.
        /// </summary>
        [global::Android.Runtime.Register ("bindView", "(Landroid/view/View;I)V", "GetBindView_Landroid_view_View_IHandler")]
        public abstract void BindView (global::Android.Views.View? p0, int p1);

        [global::Android.Runtime.Register ("closeAllExcept", "(Lcom/norderel/swipe/SwipeLayout;)V", "GetCloseAllExcept_Lcom_norderel_swipe_SwipeLayout_Handler")]
        public virtual unsafe void CloseAllExcept (global::Com.Norderel.Swipe.SwipeLayout? layout)
        {
            const string __id = "closeAllExcept.(Lcom/norderel/swipe/SwipeLayout;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((layout == null) ? IntPtr.Zero : ((global::Java.Lang.Object) layout).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Keeps the layout wrapper alive until the Java call has used its handle.
                GC.KeepAlive (layout);
            }
        }

        [global::Android.Runtime.Register ("closeAllItems", "()V", "GetCloseAllItemsHandler")]
        public unsafe virtual void CloseAllItems ()
        {
            const string __id = "closeAllItems.()V";
            try {
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        [global::Android.Runtime.Register ("closeItem", "(I)V", "GetCloseItem_IHandler")]
        public unsafe virtual void CloseItem (int position)
        {
            const string __id = "closeItem.(I)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (position);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
            }
        }

        [global::Android.Runtime.Register ("getSwipeLayoutId", "(I)I", "GetGetSwipeLayoutId_IHandler")]
        public unsafe virtual int GetSwipeLayoutId (int position)
        {
            const string __id = "getSwipeLayoutId.(I)I";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (position);
                var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
                return __rm;
            } finally {
            }
        }

        [global::Android.Runtime.Register ("initialize", "(Landroid/view/View;I)V", "GetInitialize_Landroid_view_View_IHandler")]
        public abstract void Initialize (global::Android.Views.View? p0, int p1);

        [global::Android.Runtime.Register ("isOpen", "(I)Z", "GetIsOpen_IHandler")]
        public unsafe virtual bool IsOpen (int position)
        {
            const string __id = "isOpen.(I)Z";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (position);
                var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
                return __rm;
            } finally {
            }
        }

        [global::Android.Runtime.Register ("openItem", "(I)V", "GetOpenItem_IHandler")]
        public unsafe virtual void OpenItem (int position)
        {
            const string __id = "openItem.(I)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (position);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
            }
        }

        [global::Android.Runtime.Register ("removeShownLayouts", "(Lcom/norderel/swipe/SwipeLayout;)V", "GetRemoveShownLayouts_Lcom_norderel_swipe_SwipeLayout_Handler")]
        public virtual unsafe void RemoveShownLayouts (global::Com.Norderel.Swipe.SwipeLayout? layout)
        {
            const string __id = "removeShownLayouts.(Lcom/norderel/swipe/SwipeLayout;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((layout == null) ? IntPtr.Zero : ((global::Java.Lang.Object) layout).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                GC.KeepAlive (layout);
            }
        }

        [global::Android.Runtime.Register ("updateConvertView", "(Landroid/view/View;I)V", "GetUpdateConvertView_Landroid_view_View_IHandler")]
        public abstract void UpdateConvertView (global::Android.Views.View? p0, int p1);

    }
}
