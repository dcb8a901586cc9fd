using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using AndroidX.Core.Content;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Colour helpers for the app's views: resource colours, the state lists built from them and
    /// the dimmed colour of a disabled control.
    /// </summary>
    public static class ColorUtils
    {
        /// <summary>
        /// The alpha a disabled control's colour gets: 38 percent of full opacity.
        /// </summary>
        private const int DisabledAlpha = 97;

        public static Color GetColor(Context context, int colorResourceId)
        {
            return new Color(ContextCompat.GetColor(context, colorResourceId));
        }

        public static ColorStateList GetColorList(Context context, int colorResourceId)
        {
            return GetColorList(GetColor(context, colorResourceId));
        }

        public static ColorStateList GetColorList(Color color)
        {
            return ColorStateList.ValueOf(color);
        }

        /// <summary>
        /// The first colour while the view is enabled, the second while it is disabled.
        /// </summary>
        public static ColorStateList GetColorList(Color enabledColor, Color disabledColor)
        {
            return new ColorStateList(
                new[] { new[] { Android.Resource.Attribute.StateEnabled }, new[] { -Android.Resource.Attribute.StateEnabled } },
                new int[] { enabledColor, disabledColor });
        }

        /// <summary>
        /// The first colour while the view is selected, the second otherwise.
        /// </summary>
        public static ColorStateList GetColorListForStateSelected(Context context, int selectedColorResourceId, int defaultColorResourceId)
        {
            return new ColorStateList(
                new[] { new[] { Android.Resource.Attribute.StateSelected }, new int[0] },
                new int[] { GetColor(context, selectedColorResourceId), GetColor(context, defaultColorResourceId) });
        }

        public static Color GetColorInDisabledMode(this Color color)
        {
            return Color.Argb(DisabledAlpha, color.R, color.G, color.B);
        }

        /// <summary>
        /// "#RRGGBB", the alpha left out, for colours put into HTML.
        /// </summary>
        public static string ConvertColorToHex(Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
