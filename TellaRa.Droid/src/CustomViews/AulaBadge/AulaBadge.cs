using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.AulaBadge
{
    /// <summary>
    /// The count bubble on a tab or a folder: shown only while it has a text.
    /// </summary>
    public class AulaBadge : TextView
    {
        public AulaBadge(Context context) : base(context)
        {
        }

        public AulaBadge(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string BadgeText
        {
            get => Text;
            set
            {
                Text = value;
                Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
            }
        }
    }
}
