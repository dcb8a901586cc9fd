/*
 * Loads a drawable by resource id and, unless the app is the staff app, tints it with the
 * aula_color_blue color; a null context or a missing drawable gives null.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using TellaRa.Configuration;

namespace TellaRa.Droid.Utils
{
    public static class ImageResourceUtil
    {
        public static Drawable? GetIconBasedOnAppType(int imageName, Context? context)
        {
            if (context == null)
            {
                return null;
            }
            var defaultIcon = ContextCompat.GetDrawable(context, imageName);
            if (!Conf.IsStaffApp && defaultIcon != null)
            {
                defaultIcon.SetTint(new Color(ContextCompat.GetColor(context, Resource.Color.aula_color_blue)));
            }
            return defaultIcon;
        }
    }
}
