/*
 * Draws a profile picture with three children of one FrameLayout: an image, an initials text and
 * an overlay text. SetProfileImageOrInitials is the entry point. A null model empties the picture.
 * Any other model gets the style's background and is handed to AulaImageAbbreviationUtil, which
 * holds this view through its interface. ShowImage and SetInitials switch the image and the
 * initials views so that only one of them is visible, while the overlay's visibility is set on its
 * own by BindScanningStatusData.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;
using TellaRa.ViewModels;
using TellaRa.Views.ImageAbbreviation;

namespace TellaRa.Droid.Views.AulaImageAbbreviation
{
    /// <summary>
    /// A profile picture: the person's (or group's) image where there is one, else their initials,
    /// with the scanning notice laid over an image that is not available yet.
    /// </summary>
    public class AulaImageAbbreviation : FrameLayout, AulaImageAbbreviationViewInterface
    {
        private readonly ImageView _imageView;
        private readonly TextView _initialsTextView;
        private readonly TextView _overlayTextView;
        private readonly AulaImageAbbreviationUtil _util;

        public AulaImageAbbreviation(Context context) : this(context, null)
        {
        }

        public AulaImageAbbreviation(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _imageView = new ImageView(context);
            _initialsTextView = new TextView(context) { Gravity = GravityFlags.Center, Visibility = ViewStates.Gone };
            _overlayTextView = new TextView(context) { Gravity = GravityFlags.Center, Visibility = ViewStates.Gone };
            // The order of AddView sets the drawing order, so the overlay, added last, is drawn
            // above both the image and the initials.
            AddView(_imageView);
            AddView(_initialsTextView);
            AddView(_overlayTextView);
            // The util is created last, after every child view exists, because it is given this
            // view to call back into.
            _util = new AulaImageAbbreviationUtil(this);
        }

        public ProfilePictureStyle Style { get; set; } = ProfilePictureStyle.Rounded;

        /// <summary>
        /// Keeps the background that the layout gave instead of the style's round one.
        /// </summary>
        public bool IgnoreDefaultBackgroundDrawable { get; set; }

        /// <summary>
        /// Takes the touches itself, so a picture inside a clickable row does not start the
        /// picture's own handlers.
        /// </summary>
        public bool InterceptClicks { get; set; }

        /// <summary>
        /// While InterceptClicks is true, every touch goes to this view's own touch handling
        /// instead of its children; otherwise the FrameLayout's default decides.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev) => InterceptClicks || base.OnInterceptTouchEvent(ev);

        /// <summary>
        /// A null model empties the picture unless the caller asks to keep the view as it is.
        /// </summary>
        public void SetProfileImageOrInitials(ImageViewModel model, bool useNullThumbnailPicture = true, bool showLoadingAnimation = true)
        {
            if (model == null)
            {
                // With useNullThumbnailPicture false, a null model leaves the current image,
                // initials and overlay exactly as they were.
                if (useNullThumbnailPicture)
                {
                    _initialsTextView.Visibility = ViewStates.Gone;
                    _overlayTextView.Visibility = ViewStates.Gone;
                    _imageView.Visibility = ViewStates.Visible;
                    _imageView.SetImageDrawable(null);
                }

                return;
            }

            if (!IgnoreDefaultBackgroundDrawable)
            {
                // The fill is transparent, so the drawable only gives the background its shape,
                // such as the circle behind a Rounded picture.
                Background = PrepareBackgroundDrawable(this, Color.Transparent.ToArgb());
            }

            // The returned task is discarded, so this method returns without waiting for the util
            // to finish.
            _ = _util.SetProfileImageOrInitials(model);
        }

        /// <summary>
        /// The background for the style: a circle for the round styles, else a square with rounded
        /// corners for RoundedCorner, in the given colour.
        /// </summary>
        public Drawable PrepareBackgroundDrawable(View view, int color)
        {
            var drawable = new GradientDrawable();
            drawable.SetColor(color);
            switch (Style)
            {
                case ProfilePictureStyle.Square:
                    drawable.SetShape(ShapeType.Rectangle);
                    break;
                case ProfilePictureStyle.RoundedCorner:
                    drawable.SetShape(ShapeType.Rectangle);
                    // Density times 4 gives 4 dp in pixels; at density 3 the corner radius is 12
                    // px.
                    drawable.SetCornerRadius(view.Resources.DisplayMetrics.Density * 4);
                    break;
                // Rounded and any style not listed above get an oval.
                default:
                    drawable.SetShape(ShapeType.Oval);
                    break;
            }

            return drawable;
        }

        public void SetImage(object obj)
        {
            ShowImage();
            // The cases are tried in order: an int is a drawable resource id, and a null or empty
            // string falls to default and clears the image.
            switch (obj)
            {
                case int resourceId:
                    _imageView.SetImageResource(resourceId);
                    break;
                case Bitmap bitmap:
                    _imageView.SetImageBitmap(bitmap);
                    break;
                case Drawable drawable:
                    _imageView.SetImageDrawable(drawable);
                    break;
                case string path when !string.IsNullOrEmpty(path):
                    // Glide fills the image view on its own later, so the method returns before
                    // the picture appears.
                    Glide.With(Context).Load(path).Into(_imageView);
                    break;
                default:
                    _imageView.SetImageDrawable(null);
                    break;
            }
        }

        public void SetInitials(ImageViewModel model)
        {
            _imageView.Visibility = ViewStates.Gone;
            _initialsTextView.Visibility = ViewStates.Visible;
            // Null initials show as empty text rather than failing.
            _initialsTextView.Text = model.Initials ?? string.Empty;
            // Screen readers get AccessName when it is set, else Name.
            ContentDescription = model.AccessName ?? model.Name;
        }

        public void ApplyBackgroundStyle(BackgroundStyle backgroundStyle)
        {
            // Only BackgroundStyle.Disabled dims the picture, to half opacity; every other style
            // restores full opacity.
            Alpha = backgroundStyle == BackgroundStyle.Disabled ? 0.5f : 1f;
        }

        public Task LoadAndSetProfileImage(ImageViewModel model)
        {
            var url = model.UrlProvider?.Url;
            // Without a URL, or while the scan status blocks the image, nothing changes, so
            // initials shown earlier stay visible.
            if (!string.IsNullOrEmpty(url) && model.IsEnabledBasedOnScanStatus)
            {
                ShowImage();
                Glide.With(Context).Load(url).Into(_imageView);
            }

            // Glide loads on its own, so a completed task is returned at once.
            return Task.CompletedTask;
        }

        public void BindScanningStatusData(ImageViewModel imageViewModel)
        {
            _overlayTextView.Visibility = imageViewModel.ShouldShowOverlay ? ViewStates.Visible : ViewStates.Gone;
            // The text is cleared whenever the overlay is hidden, so an old notice does not
            // reappear with the next model.
            _overlayTextView.Text = imageViewModel.ShouldShowOverlay ? imageViewModel.OverlayText : string.Empty;
        }

        private void ShowImage()
        {
            // The overlay is left as it is, so a scanning notice stays above a newly shown image.
            _initialsTextView.Visibility = ViewStates.Gone;
            _imageView.Visibility = ViewStates.Visible;
        }
    }
}
