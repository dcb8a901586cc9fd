using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class AulaMediaControl : FrameLayout
    {
        public AulaMediaControl(Context context) : base(context)
        {
        }

        public AulaMediaControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
