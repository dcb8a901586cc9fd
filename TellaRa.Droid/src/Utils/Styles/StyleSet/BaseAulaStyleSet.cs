/*
 * Abstract set of per-style choices: subclasses return int image values for tab bar icons by
 * module type and selection, for the top bar search icon and for the group image, say whether the
 * group image is tinted, give a profile page drawable per option, and implement IsResponsible.
 */
using Android.Content;
using Android.Graphics.Drawables;
using TellaRa.Droid.Utils.Styles.StyleSet.AulaStyleSetConfiguration;
using TellaRa.Utils;
using TellaRa.ViewModels.ProfilesMenu;
using TellaRa.Configuration;
using static Android.Provider.MediaStore;
using Android.Content.Res;
using Android.Graphics;
using TellaRa.Enums;

namespace TellaRa.Droid.Utils.Styles.StyleSet
{
    public abstract class BaseAulaStyleSet
    {
        public abstract bool IsResponsible();

        public abstract int GetImageForTabBar(string moduleType, bool selected);

        public abstract int GetTopBarSearchIcon();

        public abstract int GetImageForGroup();

        public abstract bool IsUsingTintForGroup();

        public abstract Drawable GetImageForProfilePage(Context context,ProfileOption option);

    }
}
