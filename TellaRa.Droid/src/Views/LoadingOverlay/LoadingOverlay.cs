/*
 * Frame holding a centred, wrap-sized progress bar, hidden at start; StartLoading and StopLoading
 * only switch its visibility, and IsLoading reads that back.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.Views.LoadingOverlay
{
    /// <summary>
    /// A spinner over the screen that takes the touches while something loads.
    /// </summary>
    public class LoadingOverlay : FrameLayout
    {
        public LoadingOverlay(Context context) : this(context, null)
        {
        }

        public LoadingOverlay(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            AddView(new ProgressBar(context), new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Center));
            // Being clickable makes the overlay consume touches, so views beneath it get none
            // while it shows.
            Clickable = true;
            Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Reads visibility only, so setting Visibility directly also changes this.
        /// </summary>
        public bool IsLoading => Visibility == ViewStates.Visible;

        public void StartLoading()
        {
            Visibility = ViewStates.Visible;
        }

        public void StopLoading()
        {
            Visibility = ViewStates.Gone;
        }
    }
}
