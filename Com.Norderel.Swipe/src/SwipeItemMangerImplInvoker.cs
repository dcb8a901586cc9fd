/*
 * Lets C# hold and call Java instances whose declared class is the abstract SwipeItemMangerImpl.
 * Each override puts its view and int into a two-slot JNI argument buffer. It then calls the Java
 * method by name and signature through the shared peer-member table, and the Java object's own
 * class supplies the implementation.
 */
using System;
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace Com.Norderel.Swipe.Implments
{
    [Register("com/norderel/swipe/implments/SwipeItemMangerImpl", DoNotGenerateAcw = true)]
    internal class SwipeItemMangerImplInvoker : SwipeItemMangerImpl
    {
        /// <summary>
        /// Keyed by the Java class name and this invoker type, so every call below finds its Java
        /// method ID here.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/norderel/swipe/implments/SwipeItemMangerImpl", typeof (SwipeItemMangerImplInvoker));

        /// <summary>
        /// The runtime uses this to wrap an existing Java reference, and transfer decides whether
        /// this wrapper takes over that reference.
        /// </summary>
        public SwipeItemMangerImplInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

        public override JniPeerMembers JniPeerMembers => _members;

        [Register("bindView", "(Landroid/view/View;I)V", "GetBindView_Landroid_view_View_IHandler")]
        public override unsafe void BindView(View p0, int p1)
        {

                      try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                // A null view is passed as a zero handle, which Java receives as null.
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue (p1);
                 // The abstract method has no Java body on the declared class, so it can only be
                 // reached by a virtual call on the object.
                 _members.InstanceMethods.InvokeAbstractVoidMethod ("bindView.(Landroid/view/View;I)V", this, __args);
            } finally {
                                // Keeps p0 reachable until the Java call returns, so the handle in
                                // the buffer stays valid even if the call throws.
                                GC.KeepAlive (p0);
            }
        }
        [Register("initialize", "(Landroid/view/View;I)V", "GetInitialize_Landroid_view_View_IHandler")]
        public override unsafe void Initialize(View p0, int p1)
        {

                      try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue (p1);
                 _members.InstanceMethods.InvokeAbstractVoidMethod ("initialize.(Landroid/view/View;I)V", this, __args);
            } finally {
                                GC.KeepAlive (p0);
            }
        }
        protected override global::System.Type ThresholdType => _members.ManagedPeerType;
        [Register("updateConvertView", "(Landroid/view/View;I)V", "GetUpdateConvertView_Landroid_view_View_IHandler")]
        public override unsafe void UpdateConvertView(View p0, int p1)
        {

                      try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue (p1);
                 _members.InstanceMethods.InvokeAbstractVoidMethod ("updateConvertView.(Landroid/view/View;I)V", this, __args);
            } finally {
                                GC.KeepAlive (p0);
            }
        }
    }
}
