using Android.Content;
using Android.Widget;
using TellaRa.Enums.ComeGo;

namespace TellaRa.Droid.Utils.ComeGo
{
    /// <summary>
    /// Sets the status icon of an activity list row: a child placed at a location shows the
    /// location's icon, every other status its own; without an icon the view is left empty.
    /// </summary>
    public static class ComeGoActivityListStatusHelper
    {
        public static void SetActivityListImageResource(ImageView imageView, PresenceStatusEnum presenceStatus, Context context, string locationSymbol)
        {
            var image = presenceStatus == PresenceStatusEnum.PhysicalPlacement
                ? ComeGoPhysicalLocationHelper.GetLocationImageBundleString(locationSymbol) ?? ComeGoPresenceStatusHelper.GetImage(presenceStatus)
                : ComeGoPresenceStatusHelper.GetImage(presenceStatus);

            if (image.HasValue)
                imageView.SetImageResource(image.Value);
            else
                imageView.SetImageDrawable(null);
        }
    }
}
