/*
 * Shows a zoomable photo that comes either from a local file model or from a remote media result
 * resolved through a shared image cache, then decoded by Glide. SetData records its arguments,
 * resolves a URL, awaits the cache lookup off the UI thread and hands the local path to Glide back
 * on the main thread, raising OnSetImageCompleted or OnSetImageFailed. A per-view counter stamps
 * each SetData call so that only the newest finished lookup reaches the view. Touches go to a
 * gesture detector for single taps as well as to the base zoom handling, and GetCroppedImage
 * renders a square region of what is on screen.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Bumptech.Glide.Request;
using Bumptech.Glide;
using CommonServiceLocator;
using I18NPortable;
using ImageViews.Photo;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Threading.Tasks;
using TellaRa.Droid.Plugins.ImageCachingManager;
using TellaRa.Enums;
using TellaRa.Enums.File;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Plugins.ImageCachingManager;
using TellaRa.SQLiteData.Managers;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class AulaPhotoView : PhotoView
    {
        /// <summary>
        /// Both managers are resolved once from the service locator when the class is first used,
        /// and are shared by every instance.
        /// </summary>
        private static readonly ImageCachingManager<string> _largeCachingManager = ServiceLocator.Current.GetInstance<ImageCachingManager>("large") as AndroidLargeImageCachingManager;
        private static readonly ImageCachingManager<string> _smallCachingManager = ServiceLocator.Current.GetInstance<ImageCachingManager>() as AndroidImageCachingManager;
        /// <summary>
        /// Static, so the choice made by SetupCachingManager on any one view applies to every
        /// AulaPhotoView that loads afterwards.
        /// </summary>
        private static ImageCachingManager<string> _cachingManager { get; set; } = _smallCachingManager;

        private AulaMediaResultViewModel _aulaFileResult;
        private string _fileUrl;
        private IFileViewModel _fileViewModel;
        private ThumbnailSizeEnum _size;
        /// <summary>
        /// Incremented by each SetData call. The main-thread callback compares its captured value
        /// with this field to discard lookups that finished after a newer request began.
        /// </summary>
        private int _requestVersion;

        private Context _context;
        private AulaImageZoomGestureRecognizer _gestureClass;
        private GestureDetector _gestureDetector;
        private GestureDetector.IOnGestureListener _gestureListener;
        public Action _singleTapAction;

        private IFileViewModel FileViewModel { get; set; }

        public AulaPhotoView(Context context) : base(context)
        {
            Init(context);
        }

        public AulaPhotoView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Init(context);
        }

        public AulaPhotoView(Context context, IAttributeSet attr, int defStyle) : base(context, attr, defStyle)
        {
            Init(context);
        }

        public AulaPhotoView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }

        /// <summary>
        /// False when the context is not an Activity or the Activity is destroyed. Both load paths
        /// then skip Glide and leave the view as it is.
        /// </summary>
        private bool IsOkToLoadImage => Context is Activity act && !act.IsDestroyed;

        public RectF CropCircleRect { get; set; }

        public event Action<MediaTypeEnum> OnSetImageCompleted;

        public event Action OnSetImageFailed;

        private void Init(Context context)
        {
            // The callback reads _singleTapAction when a tap happens, not when the recognizer is
            // built, so it uses whichever action is current at that time.
            _gestureClass = new AulaImageZoomGestureRecognizer(() => _singleTapAction?.Invoke());
            _gestureDetector = new GestureDetector(context, _gestureClass);
        }

        /// <summary>
        /// The action run on a single tap on the photo.
        /// </summary>
        public void SetAction(Action singleTapAction)
        {
            _singleTapAction = singleTapAction;
            // Builds a new recognizer and detector, replacing the pair created by the constructor.
            Init(_context ?? Context);
        }

        protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            RedrawImage();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The detector only observes the event. The return value comes from the base view, so
            // its zoom and pan handling still gets every touch.
            _gestureDetector.OnTouchEvent(e);
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Unknown values fall back to the small cache, the same as CacheType.small.
        /// </summary>
        public void SetupCachingManager(Enums.CacheType type)
        {
            ImageCachingManager<string> manager = type switch
            {
                Enums.CacheType.small => _smallCachingManager,
                Enums.CacheType.large => _largeCachingManager,
                _ => _smallCachingManager,
            };

            _cachingManager = manager;
        }

        /// <summary>
        /// Replays the last request with the stored arguments so Glide decodes again at the new
        /// Width. Remote data takes priority; otherwise it falls back to the local model held in
        /// _fileViewModel.
        /// </summary>
        private void RedrawImage()
        {
            if (_aulaFileResult != null)
            {
                SetData(_aulaFileResult, _fileUrl, _size);
            }
            else if (_fileViewModel != null)
            {
                SetLocalData(_fileViewModel);
            }
        }

        public void SetLocalData(IFileViewModel fileViewModel)
        {
            FileViewModel = fileViewModel;
            Glide.With(this).Clear(this);
            // A direct cast, so any other IFileViewModel implementation throws
            // InvalidCastException here.
            var androidFileModel = (Droid.ViewModels.Files.AndroidFileModel)fileViewModel;

            if (IsOkToLoadImage)
            {
                // Override with a single value makes the target Width by Width, and FitCenter
                // keeps the aspect ratio inside that square. This path does not raise
                // OnSetImageCompleted.
                Glide.With(Context)
                    .Load(androidFileModel.Uri)
                    .Apply(new RequestOptions()
                        .FitCenter()
                        .Format(Bumptech.Glide.Load.DecodeFormat.PreferArgb8888)
                        .Override(Width)
                    )
                    .Into(this);
                Visibility = ViewStates.Visible;
            }
        }

        public async void SetData(AulaMediaResultViewModel aulaFileResult, string fileUrl = null, TellaRa.Enums.ThumbnailSizeEnum size = TellaRa.Enums.ThumbnailSizeEnum.SMALL_THUMBNAIL)
        {
            _aulaFileResult = aulaFileResult;
            _size = size;
            _fileUrl = fileUrl;
            // For example, if a first call takes version 1 and a second takes version 2 before the
            // first lookup returns, the first callback sees 1 != 2 and does nothing.
            var requestVersion = ++_requestVersion;

            Glide.With(this).Clear(this);

            // Only the local copy is decoded. _fileUrl keeps the value as passed, so RedrawImage
            // decodes it again from the same input.
            fileUrl = fileUrl == null ? null : UrlUtils.UrlDecode(fileUrl);

            // With no explicit URL, the media result chooses the image URL for the requested size.
            // If that is still empty, nothing loads and neither event fires.
            if (string.IsNullOrEmpty(fileUrl) && _aulaFileResult != null)
            {
                fileUrl = _aulaFileResult.GetFinalImage(_size);
            }

            if (!string.IsNullOrEmpty(fileUrl))
            {
                // The cache lookup runs on a thread-pool thread. Its result must come back through
                // the main thread because Glide's Into(view) and the event handlers work with the
                // view.
                await Task.Run(async () =>
                {
                    // The video flags come from the media result. With no result they are false,
                    // so the URL is treated as a plain image.
                    var localUrl = await _cachingManager.GetImage(
                        new AndroidImageCachingObj(ServiceLocator.Current.GetInstance<SQLiteImageCachingManager>(), new FileServiceManager()) { Url = fileUrl }, 
                        true, 
                        isVideo: _aulaFileResult?.MediaType == MediaTypeEnum.Video, 
                        hasVideoThumbnail: _aulaFileResult?.HasVideoThumbnail ?? false
                    );

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (requestVersion != _requestVersion) return;
                        if (!string.IsNullOrEmpty(localUrl))
                        {
                            if (IsOkToLoadImage)
                            {
                                Glide.With(Context)
                                    .Load(localUrl)
                                    .Apply(new RequestOptions()
                                        .FitCenter()
                                        .Format(Bumptech.Glide.Load.DecodeFormat.PreferArgb8888)
                                        .Override(Width)
                                    )
                                    .Into(this);

                                // Fires only after Glide has been given the request, not when
                                // decoding finishes. Without a media result it reports Image.
                                OnSetImageCompleted?.Invoke(_aulaFileResult?.MediaType ?? MediaTypeEnum.Image);
                            }
                        }
                        else {

                            // Fires when the cache returns no local path. A destroyed Activity
                            // raises neither event.
                            OnSetImageFailed?.Invoke();
                        }


                    });  
                });
            }
        }

        /// <summary>
        /// Returns null when neither the argument nor CropCircleRect gives a rectangle.
        /// </summary>
        public Bitmap GetCroppedImage(RectF croppedCircleRect = null)
        {
            var rect = croppedCircleRect ?? CropCircleRect;
            if (rect == null) return null;
            var sourceW = Width;
            var sourceH = Height;
            // Only the rectangle's width is used, so the result is always square even when the
            // rectangle is not.
            float targetSize = rect.Right - rect.Left;

            // The whole view is drawn at its current size and zoom, clipped to the rectangle, so
            // pixels outside it stay transparent.
            Bitmap result = Bitmap.CreateBitmap(sourceW, sourceH, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(result);
            canvas.DrawFilter = new PaintFlagsDrawFilter(0,
                PaintFlags.AntiAlias | PaintFlags.FilterBitmap);
            Android.Graphics.Path p = new Android.Graphics.Path();
            p.AddRect(rect, Android.Graphics.Path.Direction.Cw);
            canvas.ClipPath(p);
            Draw(canvas);
            // The square starts at the rectangle's top-left corner, truncated to whole pixels.
            // Bitmap.CreateBitmap throws if the square extends past the view's bounds.
            var final = Bitmap.CreateBitmap(result, (int)rect.Left, (int)rect.Top,
                (int)targetSize, (int)targetSize);
            // Scales by the view's current Scale and rounds up. For example, a rectangle from 100
            // to 300 gives targetSize 200, and at Scale 1.5 the output is 300 by 300 pixels.
            var dimen = (int)Math.Ceiling(targetSize * Scale);
            return Bitmap.CreateScaledBitmap(final, dimen, dimen, false);
        }
    }
}
