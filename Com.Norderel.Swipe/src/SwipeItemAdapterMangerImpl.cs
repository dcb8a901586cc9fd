/*
 * Wraps a Java swipe-item manager class, which works with an Android BaseAdapter, so .NET code can
 * use it through JNI. The constructor creates the Java object from an adapter, and MAdapter reads
 * and writes that adapter directly in the Java instance field. BindView, Initialize and
 * UpdateConvertView each forward to the Java method with the same signature. Each of those three
 * also has a static callback path: when Java calls the method, the matching n_ method finds the
 * managed object and runs its override. All member lookups go through the shared static _members
 * table, keyed by the Java class name.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Com.Norderel.Swipe.Util;

namespace Com.Norderel.Swipe.Implments
{
	[global::Android.Runtime.Register ("com/norderel/swipe/implments/SwipeItemAdapterMangerImpl", DoNotGenerateAcw=true)]
	public class SwipeItemAdapterMangerImpl : global::Com.Norderel.Swipe.Implments.SwipeItemMangerImpl {
		/// <summary>
		/// Gives the same JNI class handle as ThresholdClass, taken from _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether
		/// this wrapper takes over javaReference.
		/// </summary>
		protected SwipeItemAdapterMangerImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        [Register ("mAdapter")]
        protected BaseAdapter MAdapter
        {
            get
            {
                // Every read fetches the field from Java again and wraps the result, so nothing is
                // cached on the managed side. TransferLocalRef gives the new local reference to
                // the wrapper.
                return global::Java.Lang.Object.GetObject<global::Android.Widget.BaseAdapter>(_members.InstanceFields.GetObjectValue("mAdapter.Landroid/widget/BaseAdapter;", this).Handle, JniHandleOwnership.TransferLocalRef);
            }
            set
            {
                // A temporary local reference carries the value into SetValue. The finally block
                // deletes it even if SetValue throws, so repeated sets do not pile up local
                // references.
                var local_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    _members.InstanceFields.SetValue("mAdapter.Landroid/widget/BaseAdapter;", this, new JniObjectReference(local_value));
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(local_value);
                }
            }
        }

        [Register (".ctor", "(Landroid/widget/BaseAdapter;)V", "")]
		public unsafe SwipeItemAdapterMangerImpl (global::Android.Widget.BaseAdapter adapter) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If this wrapper is already tied to a Java object, no second Java instance is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null adapter is passed to the Java constructor as a null reference.
				__args [0] = new JniArgumentValue ((adapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) adapter).Handle);
				// Passing this.GetType() lets a managed subclass be created as its own Java type.
				// SetHandle must run before FinishCreateInstance, so the Java constructor acts on
				// the object that is now tied to this wrapper.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/widget/BaseAdapter;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/widget/BaseAdapter;)V", this, __args);
			} finally {
				// Keeps adapter reachable until the JNI call that uses its raw handle has
				// finished.
				global::System.GC.KeepAlive (adapter);
			}
		}

		static Delegate cb_bindView_Landroid_view_View_I;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate on first request and caches it in the static field. The Register
		/// attribute on BindView names this method, so the runtime can route Java's bindView calls
		/// to n_BindView.
		/// </summary>
		static Delegate GetBindView_Landroid_view_View_IHandler ()
		{
			if (cb_bindView_Landroid_view_View_I == null)
				cb_bindView_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_BindView_Landroid_view_View_I);
			return cb_bindView_Landroid_view_View_I;
		}

		/// <summary>
		/// Entry point from Java. It maps the Java this and the view to managed objects without
		/// taking ownership, then makes a virtual call, so a subclass override of BindView runs.
		/// </summary>
		static void n_BindView_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_target, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemAdapterMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var target = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_target, JniHandleOwnership.DoNotTransfer)!;
			__this.BindView (target, position);
		}
#pragma warning restore 0169

		[Register ("bindView", "(Landroid/view/View;I)V", "GetBindView_Landroid_view_View_IHandler")]
		public override unsafe void BindView (global::Android.Views.View target, int position)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((target == null) ? IntPtr.Zero : ((global::Java.Lang.Object) target).Handle);
				// The position is passed through unchanged, with no range check on this side.
				__args [1] = new JniArgumentValue (position);
				// Runs Java's bindView. When an override in a subclass calls base, it reaches the
				// Java implementation through this line.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("bindView.(Landroid/view/View;I)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (target);
			}
		}

		static Delegate cb_initialize_Landroid_view_View_I;
#pragma warning disable 0169
		/// <summary>
		/// Works like the bindView handler, but wires Java's initialize to n_Initialize.
		/// </summary>
		static Delegate GetInitialize_Landroid_view_View_IHandler ()
		{
			if (cb_initialize_Landroid_view_View_I == null)
				cb_initialize_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_Initialize_Landroid_view_View_I);
			return cb_initialize_Landroid_view_View_I;
		}

		/// <summary>
		/// Java-side entry for initialize; it dispatches virtually to Initialize on the managed
		/// object.
		/// </summary>
		static void n_Initialize_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_target, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemAdapterMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var target = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_target, JniHandleOwnership.DoNotTransfer)!;
			__this.Initialize (target, position);
		}
#pragma warning restore 0169

		[Register ("initialize", "(Landroid/view/View;I)V", "GetInitialize_Landroid_view_View_IHandler")]
		public override unsafe void Initialize (global::Android.Views.View target, int position)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((target == null) ? IntPtr.Zero : ((global::Java.Lang.Object) target).Handle);
				__args [1] = new JniArgumentValue (position);
				// Runs the Java initialize with the view and position.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("initialize.(Landroid/view/View;I)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (target);
			}
		}

		static Delegate cb_updateConvertView_Landroid_view_View_I;
#pragma warning disable 0169
		/// <summary>
		/// Works like the bindView handler, but wires Java's updateConvertView to
		/// n_UpdateConvertView.
		/// </summary>
		static Delegate GetUpdateConvertView_Landroid_view_View_IHandler ()
		{
			if (cb_updateConvertView_Landroid_view_View_I == null)
				cb_updateConvertView_Landroid_view_View_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_UpdateConvertView_Landroid_view_View_I);
			return cb_updateConvertView_Landroid_view_View_I;
		}

		/// <summary>
		/// Java-side entry for updateConvertView; it dispatches virtually to UpdateConvertView on
		/// the managed object.
		/// </summary>
		static void n_UpdateConvertView_Landroid_view_View_I (IntPtr jnienv, IntPtr native__this, IntPtr native_target, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Norderel.Swipe.Implments.SwipeItemAdapterMangerImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var target = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_target, JniHandleOwnership.DoNotTransfer)!;
			__this.UpdateConvertView (target, position);
		}
#pragma warning restore 0169

		[Register ("updateConvertView", "(Landroid/view/View;I)V", "GetUpdateConvertView_Landroid_view_View_IHandler")]
		public override unsafe void UpdateConvertView (global::Android.Views.View target, int position)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((target == null) ? IntPtr.Zero : ((global::Java.Lang.Object) target).Handle);
				__args [1] = new JniArgumentValue (position);
				// Runs the Java updateConvertView with the view and position.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("updateConvertView.(Landroid/view/View;I)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (target);
			}
		}

		/// <summary>
		/// Fields, methods and constructors are all resolved by name through this table. The class
		/// name here must match the one in the Register attribute on the class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/norderel/swipe/implments/SwipeItemAdapterMangerImpl", typeof (SwipeItemAdapterMangerImpl));
	}
}
