using Android.Content;
using Android.Util;
using Android.Views;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// The mark on a media cell that the user has not seen yet; its owner shows or hides it.
    /// </summary>
    public class NewIndicatorView : View
    {
        public NewIndicatorView(Context context) : this(context, null)
        {
        }

        public NewIndicatorView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetBackgroundResource(Resource.Drawable.rectangle_newpost_cell_bg);
        }
    }
}
