using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.Attachment
{
    public class ViewAttachmentControl : LinearLayout
    {
        public ViewAttachmentControl(Context context) : base(context)
        {
        }

        public ViewAttachmentControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
