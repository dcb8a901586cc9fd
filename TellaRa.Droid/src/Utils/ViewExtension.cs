/*
 * Styles a view's background as a GradientDrawable, using a ViewStyleConfig that holds color
 * resource ids and sizes in dp. StyleBackground reuses the view's existing GradientDrawable or
 * makes a new one, resets it to a rectangle, then applies the fill, corner radius and optional
 * border. StyleCircularBackground runs StyleBackground first and then turns the same drawable into
 * an oval.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.Annotations;
using TellaRa.Utils;

namespace TellaRa.Droid.Utils
{
    public static class ViewExtension
    {
        public class ViewStyleConfig
        {
            [ColorRes] public int BackgroundColorId { get; init; }
            public float CornerRadius { get; init; }
            [ColorRes] public int BorderColorId { get; init; }
            public float BorderWidth { get; init; }
        }

        public static void StyleBackground(this View view, ViewStyleConfig config)
        {
            var context = Application.Context;
            
            var gradientDrawable = GetBackgroundGradientDrawable(view);
            
            var backgroundColor = ColorUtils.GetColor(context, config.BackgroundColorId);
            gradientDrawable.SetColor(backgroundColor);
            gradientDrawable.SetCornerRadius(Utils.GetPxFromDp(config.CornerRadius, context));

            // A zero width adds no stroke and leaves any stroke already on a reused drawable as it
            // was; other widths round up, e.g. 1.5 dp at density 2.625 is 3.94 px, stroked as 4.
            if (config.BorderWidth != 0f)
            {
                var strokeColor = ColorUtils.GetColor(context, config.BorderColorId);

                var strokeWidth = (int)Math.Ceiling(Utils.GetPxFromDp(config.BorderWidth, context));
                gradientDrawable.SetStroke(strokeWidth, strokeColor);
            }

            view.Background = gradientDrawable;

            view.Invalidate();
        }

        public static void StyleCircularBackground(this View view, ViewStyleConfig config)
        {
            view.StyleBackground(config);
            
            // After StyleBackground the background is a GradientDrawable, so this returns that
            // same instance reset to a rectangle, and the oval shape is applied last.
            var gradientDrawable = view.GetBackgroundGradientDrawable();
            gradientDrawable.SetShape(ShapeType.Oval);
        }

        private static GradientDrawable GetBackgroundGradientDrawable(this View view)
        {
            if (view.Background is GradientDrawable gradientDrawable)
            {
                gradientDrawable.SetShape(ShapeType.Rectangle);
                return gradientDrawable;
            }

            var newGradientDrawable = new GradientDrawable();
            newGradientDrawable.SetShape(ShapeType.Rectangle);
            return newGradientDrawable;
        }
    }
}
