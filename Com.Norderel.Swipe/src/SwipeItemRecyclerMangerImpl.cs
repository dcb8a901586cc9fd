/*
 * Wraps the concrete Java class SwipeItemRecyclerMangerImpl, which is built from a RecyclerView
 * adapter, for use from C#. Calls made from C# to BindView, Initialize and UpdateConvertView
 * marshal their arguments and call the Java method through the shared peer-member table. Calls
 * from Java into a managed subclass come in through static callbacks, which the runtime finds by
 * the handler names in each Register attribute. These callbacks resolve the managed wrappers and
 * call the same virtual methods, so a C# override serves both directions.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Java.Interop;

namespace Com.Norderel.Swipe.Implments
{
    [Register("com/norderel/swipe/implments/SwipeItemRecyclerMangerImpl", DoNotGenerateAcw = true)]
    public class SwipeItemRecyclerMangerImpl : SwipeItemMangerImpl
    {
        /// <summary>
        /// Holds the Java constructor, field and method IDs for this class, and every member below
        /// shares it.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/norderel/swipe/implments/SwipeItemRecyclerMangerImpl", typeof (SwipeItemRecyclerMangerImpl));

        [Register("mAdapter")]
        protected RecyclerView.Adapter MAdapter
        {

            get {
                // GetObjectValue returns a new local reference. TransferLocalRef hands it to
                // GetObject, which frees it once the wrapper is found or made.
                return Java.Lang.Object.GetObject<RecyclerView.Adapter> (_members.InstanceFields.GetObjectValue ("mAdapter.Landroidx/recyclerview/widget/RecyclerView$Adapter;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set {
                // The local reference exists only for the field write and is deleted in finally,
                // so repeated sets do not pile up references even if SetValue throws.
                IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
                try {
                    _members.InstanceFields.SetValue ("mAdapter.Landroidx/recyclerview/widget/RecyclerView$Adapter;", this, new JniObjectReference (local_value));
                } finally {
                    JNIEnv.DeleteLocalRef (local_value);
                }
            }
        }

        /// <summary>
        /// Raw JNI handle of the Java class, for use by other code in this assembly.
        /// </summary>
        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        public override unsafe Java.Interop.JniPeerMembers JniPeerMembers => _members;

        /// <summary>
        /// These name this exact class, so the base can tell when the runtime type is a managed
        /// subclass.
        /// </summary>
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;
        protected override global::System.Type ThresholdType => _members.ManagedPeerType;

         /// <summary>
         /// The runtime uses this to wrap a Java object that already exists, and no Java
         /// constructor runs.
         /// </summary>
         protected SwipeItemRecyclerMangerImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        [Register(".ctor", "(Landroidx/recyclerview/widget/RecyclerView$Adapter;)V", "")]
        public unsafe SwipeItemRecyclerMangerImpl (AndroidX.RecyclerView.Widget.RecyclerView.Adapter adapter) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means this object is already bound to a Java instance, so a second
            // Java object is not built.
            if (Handle != IntPtr.Zero)
                return;

                        try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((adapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) adapter).Handle);
                // The three steps must run in this order. The handle from StartCreateInstance is
                // attached to this wrapper before FinishCreateInstance receives this and the same
                // arguments.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroidx/recyclerview/widget/RecyclerView$Adapter;)V", this.GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroidx/recyclerview/widget/RecyclerView$Adapter;)V", this, __args);
            } finally {
                                // Only the adapter's raw handle is in the buffer, so the adapter
                                // is kept reachable until construction ends.
                                GC.KeepAlive (adapter);
            }
        }

        /// <summary>
        /// Cached so that the marshaling delegate is built once and reused after that.
        /// </summary>
        static Delegate cb_bindView_Landroid_view_View_I;
#pragma warning disable 0169
        static Delegate GetBindView_Landroid_view_View_IHandler ()
        {
            // The cast fixes the native shape: env, this, object and int, returning void.
            if (cb_bindView_Landroid_view_View_I == null)
                cb_bindView_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_BindView_Landroid_view_View_I);
            return cb_bindView_Landroid_view_View_I;
        }

        static void n_BindView_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_target, int position)
        {
            // Uses DoNotTransfer because JNI owns these argument references for the length of the
            // callback, and the wrappers must not delete them.
            SwipeItemRecyclerMangerImpl __this =  Java.Lang.Object.GetObject<SwipeItemRecyclerMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View target = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_target, JniHandleOwnership.DoNotTransfer);
            // A virtual call, so a managed subclass's override runs when Java calls bindView.
            __this.BindView (target, position);
        }

#pragma warning restore 0169
        [Register("bindView", "(Landroid/view/View;I)V", "GetBindView_Landroid_view_View_IHandler")]
        public override unsafe void BindView(global::Android.Views.View target, int position)
        {
                      try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args [0] = new JniArgumentValue ((target == null) ? IntPtr.Zero : ((global::Java.Lang.Object) target).Handle);
                __args [1] = new JniArgumentValue (position);
                 // When the runtime type is a managed subclass, virtual invocation calls the Java
                 // method non-virtually. A base.BindView call from an override therefore reaches
                 // this class's Java code rather than looping back into the override.
                 _members.InstanceMethods.InvokeVirtualVoidMethod ("bindView.(Landroid/view/View;I)V", this, __args);
            } finally {
                                GC.KeepAlive (target);
            }
        }

        static Delegate cb_initialize_Landroid_view_View_I;
#pragma warning disable 0169
        static Delegate GetInitialize_Landroid_view_View_IHandler ()
        {
            if (cb_initialize_Landroid_view_View_I == null)
                cb_initialize_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_Initialize_Landroid_view_View_I);
            return cb_initialize_Landroid_view_View_I;
        }

        static void n_Initialize_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_target, int position)
        {
            SwipeItemRecyclerMangerImpl __this = Java.Lang.Object.GetObject<SwipeItemRecyclerMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View target = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_target, JniHandleOwnership.DoNotTransfer);
            // Follows the same path as the bindView callback: Java's initialize call lands on the
            // managed Initialize, overridden or not.
            __this.Initialize (target, position);
        }

#pragma warning restore 0169
        [Register("initialize", "(Landroid/view/View;I)V", "GetInitialize_Landroid_view_View_IHandler")]
        public override unsafe void Initialize (global::Android.Views.View target, int position)
        {
                      try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args [0] = new JniArgumentValue ((target == null) ? IntPtr.Zero : ((global::Java.Lang.Object) target).Handle);
                __args [1] = new JniArgumentValue (position);
                 _members.InstanceMethods.InvokeVirtualVoidMethod ("initialize.(Landroid/view/View;I)V", this, __args);
            } finally {
                                GC.KeepAlive (target);
            }
        }

        static Delegate cb_updateConvertView_Landroid_view_View_I;
#pragma warning disable 0169
        static Delegate GetUpdateConvertView_Landroid_view_View_IHandler ()
        {
            if (cb_updateConvertView_Landroid_view_View_I == null)
                cb_updateConvertView_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_UpdateConvertView_Landroid_view_View_I);
            return cb_updateConvertView_Landroid_view_View_I;
        }

        static void n_UpdateConvertView_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_target, int position)
        {
            // GetObject returns the existing wrapper for the Java this, or builds one through the
            // protected handle constructor.
            SwipeItemRecyclerMangerImpl __this = Java.Lang.Object.GetObject<SwipeItemRecyclerMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View target = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_target, JniHandleOwnership.DoNotTransfer);
            __this.UpdateConvertView (target, position);
        }

#pragma warning restore 0169
        [Register("updateConvertView", "(Landroid/view/View;I)V", "GetUpdateConvertView_Landroid_view_View_IHandler")]
        public override unsafe void UpdateConvertView (Android.Views.View target, int position)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((target == null) ? IntPtr.Zero : ((global::Java.Lang.Object) target).Handle);
                __args [1] = new JniArgumentValue (position);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("updateConvertView.(Landroid/view/View;I)V", this, __args);
            } finally {
                // Even when the Java call throws, target stays reachable up to this point.
                GC.KeepAlive (target);
            }
        }
    }
}
