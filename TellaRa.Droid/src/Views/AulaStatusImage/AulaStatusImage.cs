using Android.Content;
using Android.Util;
using Android.Widget;
using TellaRa.Droid.Utils.ComeGo;
using TellaRa.Enums.ComeGo;

namespace TellaRa.Droid.Views.AulaStatusImage
{
    /// <summary>
    /// The icon of a child's presence status, or of its location while it is placed at one.
    /// </summary>
    public class AulaStatusImage : ImageView
    {
        public AulaStatusImage(Context context) : this(context, null)
        {
        }

        public AulaStatusImage(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetImage(PresenceStatusEnum status, string locationSymbol)
        {
            ComeGoActivityListStatusHelper.SetActivityListImageResource(this, status, Context, locationSymbol);
        }
    }
}
