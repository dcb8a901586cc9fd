/*
 * Maps module names and profile page options to the app's drawables for the style set used by
 * every profile. AulaStyleSetManager hands this set out through ResponsibleSet, and because
 * IsResponsible is always true, the search stops here whenever it reaches this set.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using TellaRa.ViewModels.ProfilesMenu;

namespace TellaRa.Droid.Utils.Styles.StyleSet.AulaStyleSetConfiguration
{
    /// <summary>
    /// The icons every profile gets: each module has its icon, the one the notification settings
    /// show for the module too.
    /// </summary>
    public class DefaultAulaStyleSet : BaseAulaStyleSet
    {
        /// <summary>
        /// Lookups use the dictionary's default string comparer, which is case-sensitive, so
        /// "Calendar" finds no icon.
        /// </summary>
        private static readonly Dictionary<string, int> _tabBarIcons = new()
        {
            { "overview", Resource.Drawable.posts },
            { "calendar", Resource.Drawable.calendar },
            { "messages", Resource.Drawable.messages },
            { "gallery", Resource.Drawable.media },
            { "documents", Resource.Drawable.folder },
            { "presence", Resource.Drawable.schedule_icon },
            { "groups", Resource.Drawable.icon_group },
            { "more-item", Resource.Drawable.ic_ellipsis },
        };

        private static readonly Dictionary<ProfileOption, int> _profilePageIcons = new()
        {
            { ProfileOption.ProfileImage, Resource.Drawable.checked_userprofile },
            { ProfileOption.ContactInformation, Resource.Drawable.email },
            { ProfileOption.AdditionalData, Resource.Drawable.iconEdit },
            { ProfileOption.Settings, Resource.Drawable.apps },
            { ProfileOption.AulaInfo, Resource.Drawable.tabler_icon_info_circle },
            { ProfileOption.PrivacyPolicyAndLogOut, Resource.Drawable.ic_warning_filled },
        };

        /// <summary>
        /// Always true, so while this set is in the manager's list, the First call there cannot
        /// throw.
        /// </summary>
        public override bool IsResponsible() => true;

        /// <summary>
        /// 0 (no image) for a module without an icon, such as a widget.
        /// </summary>
        public override int GetImageForTabBar(string moduleType, bool selected)
        {
            // The null check is needed because TryGetValue throws on a null key. For example,
            // "gallery" gives Resource.Drawable.media, while an unknown name gives 0. The selected
            // flag does not change the result.
            return moduleType != null && _tabBarIcons.TryGetValue(moduleType, out var icon) ? icon : 0;
        }

        public override int GetTopBarSearchIcon() => Resource.Drawable.icon_search;

        public override int GetImageForGroup() => Resource.Drawable.icon_group;

        public override bool IsUsingTintForGroup() => true;

        public override Drawable GetImageForProfilePage(Context context, ProfileOption option)
        {
            // An option with no entry gives null, and each call loads a new drawable through the
            // given context.
            return _profilePageIcons.TryGetValue(option, out var icon) ? context.GetDrawable(icon) : null;
        }
    }
}
