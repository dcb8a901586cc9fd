/*
 * A RelativeLayout that carries a settable Date; the IntPtr constructor lets the runtime wrap an
 * existing Java instance.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace TellaRa.Droid.Activities.Calendar.Event.Landspace {
  public class CustomDragRelativeLayout : RelativeLayout {
    public CustomDragRelativeLayout(Context context) : base(context) { }

    protected CustomDragRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public DateTime Date { get; set; }
  }
}
