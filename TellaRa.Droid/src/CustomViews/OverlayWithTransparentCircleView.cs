/*
 * Draws a tinted overlay across the view with a clear circular hole and a white grid confined to
 * that hole. OnDraw paints the background into an offscreen bitmap, erases the circle, draws the
 * clipped grid, then copies the bitmap onto the view's canvas. SetTransparentCircleData positions
 * the hole and sets the line count. Changing these or BackgroundColor invalidates the view, so the
 * next draw uses the new values.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using TellaRa.Droid.Utils;
using Path = Android.Graphics.Path;

namespace TellaRa.Droid.CustomViews
{
    public class OverlayWithTransparentCircleView : View
    {
        private Paint _circlePaint;
        private readonly Paint _gridPaint = new Paint
        {
            Color = Android.Graphics.Color.White,
            AntiAlias = true,
        };

        /// <summary>
        /// Lines drawn in each direction inside the circle; 2 splits the diameter into thirds.
        /// </summary>
        private int NumberOfLinesOfGridPerDimension { get; set; } = 2;

        public OverlayWithTransparentCircleView(Context context)
            : base(context)
        {
            Initialize();
        }

        public OverlayWithTransparentCircleView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public OverlayWithTransparentCircleView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        protected OverlayWithTransparentCircleView(
            System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        private Paint BackgroundPaint { get; set; }
        private PointF CircleCenter { get; set; }
        private float CircleRadius { get; set; }

        public Android.Graphics.Color BackgroundColor
        {
            get => BackgroundPaint.Color;
            set
            {
                BackgroundPaint = new Paint
                {
                    Color = value,
                    AntiAlias = true
                };
                Invalidate();
            }
        }

        private void Initialize()
        {
            BackgroundPaint = new Paint
            {
                Color = ColorUtils.GetColor(Context, Resource.Color.boxOverlayColor),
                AntiAlias = true
            };
            _circlePaint = new Paint
            {
                Color = Android.Graphics.Color.Transparent,
                AntiAlias = true
            };

            // SrcOut keeps the source only where the destination is empty; because the source
            // colour is transparent, drawing the circle with this paint clears the background
            // pixels under it.
            _circlePaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcOut));

            // The starting centre uses the size at construction time. SetTransparentCircleData
            // replaces it. CircleRadius stays 0 until then, so no hole is cut.
            CircleCenter = new PointF(Width / 2f, Height / 2f);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // Create a new bitmap to combine the background color and transparent hole
            var combinedBitmap = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
            var combinedCanvas = new Canvas(combinedBitmap);

            // Draw the background on the combined bitmap
            combinedCanvas.DrawRect(0, 0, Width, Height, BackgroundPaint);

            // Draw the transparent circle on the combined bitmap
            combinedCanvas.DrawCircle(CircleCenter.X, CircleCenter.Y, CircleRadius, _circlePaint);

            AddGridOverlay(combinedCanvas);

            // Draw the combined bitmap on the actual canvas
            canvas.DrawBitmap(combinedBitmap, 0, 0, null);
            combinedBitmap.Dispose();
        }

        private void AddGridOverlay(Canvas canvas)
        {
            // The tuples hold the circle's extreme points: right's x is the smaller and left's the
            // larger, and the horizontal lines run between them.
            var left = (CircleCenter.X + CircleRadius, CircleCenter.Y);
            var right = (CircleCenter.X - CircleRadius, CircleCenter.Y);
            var top = (CircleCenter.X, CircleCenter.Y - CircleRadius);
            var bottom = (CircleCenter.X, CircleCenter.Y + CircleRadius);

            var circlePath = new Path();
            circlePath.AddCircle(CircleCenter.X, CircleCenter.Y, CircleRadius, Path.Direction.Cw);
            canvas.Save();
            // Clipping to the circle trims every grid line to the hole; Save and Restore keep the
            // clip from affecting later drawing.
            canvas.ClipPath(circlePath);

            // Draw vertical lines
            for (int i = 1; i <= NumberOfLinesOfGridPerDimension; i++)
            {
                var part = (float)i / (NumberOfLinesOfGridPerDimension + 1);
                // Example: centre x 100, radius 90, two lines gives right.Item1 = 10, so lines
                // fall at 10 + 60 = 70 and 10 + 120 = 130.
                var x = right.Item1 + part * CircleRadius * 2f;
                canvas.DrawLine(x, top.Item2, x, bottom.Item2, _gridPaint);
            }

            // Draw horizontal lines
            for (int i = 1; i <= NumberOfLinesOfGridPerDimension; i++)
            {
                var part = (float)i / (NumberOfLinesOfGridPerDimension + 1);
                var y = top.Item2 + part * CircleRadius * 2f;
                canvas.DrawLine(right.Item1, y, left.Item1, y, _gridPaint);
            }

            canvas.Restore();
        }

        /// <summary>
        /// The line count defaults to 2; passing 0 draws no grid lines.
        /// </summary>
        public void SetTransparentCircleData(
            PointF circleCenter,
            float radius,
            int numberOfLinesOfGridPerDimension = 2)
        {
            CircleCenter = circleCenter;
            CircleRadius = radius;
            NumberOfLinesOfGridPerDimension = numberOfLinesOfGridPerDimension;
            Invalidate();
        }
    }
}
