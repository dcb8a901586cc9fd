using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Sizing, padding and tinting of the icons that the app puts beside texts.
    /// </summary>
    public static class DrawableExtensions
    {
        /// <summary>
        /// The drawable drawn at the given size in dp, whatever its own size.
        /// </summary>
        public static Drawable ResizeDrawable(this Drawable drawable, Context context, int targetWidthInDp, int targetHeightInDp)
        {
            return new SizedDrawable(drawable, (int)Utils.GetPxFromDp(context, targetWidthInDp), (int)Utils.GetPxFromDp(context, targetHeightInDp));
        }

        /// <summary>
        /// The drawable with room in dp around it, added outside its size.
        /// </summary>
        public static Drawable SetPadding(this Drawable drawable, Context context, int left = 0, int top = 0, int right = 0, int bottom = 0)
        {
            return new InsetDrawable(drawable,
                (int)Utils.GetPxFromDp(context, left),
                (int)Utils.GetPxFromDp(context, top),
                (int)Utils.GetPxFromDp(context, right),
                (int)Utils.GetPxFromDp(context, bottom));
        }

        /// <summary>
        /// The drawable tinted with the colour resource; without a context the application's is used.
        /// </summary>
        public static Drawable WithTintColor(this Drawable drawable, int colorResourceId, Context context)
        {
            var tinted = drawable.Mutate();
            tinted.SetTint(ContextCompat.GetColor(context ?? Android.App.Application.Context, colorResourceId));
            return tinted;
        }

        private class SizedDrawable : Drawable
        {
            private readonly Drawable _drawable;
            private readonly int _width;
            private readonly int _height;

            public SizedDrawable(Drawable drawable, int width, int height)
            {
                _drawable = drawable;
                _width = width;
                _height = height;
            }

            public override int IntrinsicWidth => _width;

            public override int IntrinsicHeight => _height;

            public override void Draw(Canvas canvas)
            {
                _drawable.SetBounds(Bounds.Left, Bounds.Top, Bounds.Left + _width, Bounds.Top + _height);
                _drawable.Draw(canvas);
            }
        }
    }
}
