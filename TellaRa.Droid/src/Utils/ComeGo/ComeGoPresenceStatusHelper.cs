using Android.App;
using TellaRa.Enums.ComeGo;

namespace TellaRa.Droid.Utils.ComeGo
{
    /// <summary>
    /// The icon of each presence status: the drawable named "icon_presence_" and the status in
    /// lower case; a status without such a drawable has no icon.
    /// </summary>
    public static class ComeGoPresenceStatusHelper
    {
        public static int? GetImage(PresenceStatusEnum presenceStatus) =>
            GetDrawableByName("icon_presence_" + presenceStatus.ToString().ToLowerInvariant());

        internal static int? GetDrawableByName(string name)
        {
            var context = Application.Context;
            var id = context.Resources.GetIdentifier(name, "drawable", context.PackageName);
            return id == 0 ? null : id;
        }
    }
}
