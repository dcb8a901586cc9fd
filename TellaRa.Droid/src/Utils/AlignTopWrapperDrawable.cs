using Android.Graphics;
using Android.Graphics.Drawables;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// A start drawable of a text view that sits at the top of the text instead of in the middle
    /// of its height: a text view centres its compound drawables, so the drawing is moved up by
    /// the room that the text has above and below it.
    /// </summary>
    public class AlignTopWrapperDrawable : Drawable
    {
        private readonly Drawable _drawable;

        public AlignTopWrapperDrawable(Drawable drawable)
        {
            _drawable = drawable;
        }

        public override int IntrinsicWidth => _drawable.IntrinsicWidth;

        public override int IntrinsicHeight => _drawable.IntrinsicHeight;

        public override void Draw(Canvas canvas)
        {
            var height = IntrinsicHeight;
            _drawable.SetBounds(Bounds.Left, Bounds.Top, Bounds.Left + IntrinsicWidth, Bounds.Top + height);

            // The text view puts the drawable's centre at its own vertical centre: the offset
            // between that place and the top of the canvas is taken back.
            var offset = canvas.Height > height ? (canvas.Height - height) / 2f : 0f;
            canvas.Save();
            canvas.Translate(0, -offset);
            _drawable.Draw(canvas);
            canvas.Restore();
        }
    }
}
