// Stand-in for the Android platform: the Glide image-loading binding. A load reads the image (a
// local path or uri, or an http(s) url fetched in the background), applies the requested size and
// transformations, and puts the bitmap into the target view on the main thread; its listener hears
// success or failure.
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Bumptech.Glide.Load;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;

namespace Bumptech.Glide
{
    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(Context context) => new RequestManager();
        public static RequestManager With(Android.Views.View view) => new RequestManager();
        public static RequestManager With(AndroidX.Fragment.App.Fragment fragment) => new RequestManager();
        public static RequestManager With(Android.App.Activity activity) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ImageView, RequestBuilder> Pending = new();
        public RequestBuilder Load(string model) => new RequestBuilder(model);
        public RequestBuilder Load(Android.Net.Uri model) => new RequestBuilder(model?.ToString());
        public RequestBuilder Load(Java.IO.File model) => new RequestBuilder(model?.AbsolutePath);
        public RequestBuilder Load(Java.Lang.Object model) => new RequestBuilder(model?.ToString());
        public RequestBuilder AsBitmap() => new RequestBuilder(null);

        /// <summary>Cancels the load bound to the view; a later result no longer reaches it.</summary>
        public void Clear(Android.Views.View view)
        {
            if (view is ImageView image && Pending.TryGetValue(image, out var builder)) { builder.Cancelled = true; Pending.Remove(image); }
        }

        internal static void Track(ImageView view, RequestBuilder builder) { if (Pending.TryGetValue(view, out var old)) old.Cancelled = true; Pending.AddOrUpdate(view, builder); }
    }

    public class RequestBuilder : Java.Lang.Object
    {
        private string _model;
        private readonly List<RequestOptions> _options = new();
        private IRequestListener _listener;
        internal bool Cancelled { get; set; }
        internal RequestBuilder(string model) { _model = model; }

        public RequestBuilder Load(string model) { _model = model; return this; }
        public RequestBuilder Apply(RequestOptions options) { _options.Add(options); return this; }
        public RequestBuilder Listener(IRequestListener listener) { _listener = listener; return this; }
        /// <summary>
        /// AddListener only replaces the single listener here, as Listener does; in Glide it adds
        /// one more listener beside those already set.
        /// </summary>
        public RequestBuilder AddListener(IRequestListener listener) => Listener(listener);
        /// <summary>
        /// Thumbnail and Transition are ignored in this stub; Glide loads a smaller preview first
        /// and animates the image in.
        /// </summary>
        public RequestBuilder Thumbnail(float sizeMultiplier) => this;
        public RequestBuilder Transition(Java.Lang.Object options) => this;

        /// <summary>
        /// No placeholder is ever put into the view here, though Placeholder stores its resource
        /// id; Glide shows the placeholder as soon as the load starts.
        /// </summary>
        public ITarget Into(ImageView view)
        {
            var target = new ImageViewTarget(view);
            RequestManager.Track(view, this);
            _ = Task.Run(async () =>
            {
                Bitmap bitmap = null;
                GlideException failure = null;
                try { bitmap = await Decode(); }
                catch (Exception e) { failure = new GlideException(e.Message); }
                if (bitmap == null && failure == null) failure = new GlideException("Failed to load resource " + _model);
                new Handler(Looper.MainLooper).Post(() =>
                {
                    if (Cancelled) return;
                    if (failure != null)
                    {
                        if (_listener?.OnLoadFailed(failure, new Java.Lang.String(_model ?? ""), target, true) != true)
                        {
                            var error = _options.Select(o => o.ErrorResourceId).LastOrDefault(id => id != 0);
                            if (error != 0) view.SetImageResource(error);
                        }
                        return;
                    }
                    // Every successful load reports DataSource.Local here, even one fetched over
                    // http(s); Glide reports Remote for a network fetch.
                    if (_listener?.OnResourceReady(bitmap, new Java.Lang.String(_model), target, DataSource.Local, true) != true)
                        view.SetImageBitmap(bitmap);
                });
            });
            return target;
        }

        private async Task<Bitmap> Decode()
        {
            if (string.IsNullOrEmpty(_model)) return null;
            Stream stream;
            if (_model.StartsWith("http://") || _model.StartsWith("https://"))
            {
                using var client = new HttpClient();
                stream = new MemoryStream(await client.GetByteArrayAsync(_model));
            }
            else
            {
                var path = _model.StartsWith("file://") || _model.StartsWith("content://") ? Android.Net.Uri.Parse(_model).Path : _model;
                if (!File.Exists(path)) return null;
                stream = File.OpenRead(path);
            }
            Bitmap bitmap;
            using (stream) bitmap = BitmapFactory.DecodeStream(stream);
            if (bitmap == null) return null;
            foreach (var options in _options)
            {
                if (options.Width > 0) bitmap = Bitmap.CreateScaledBitmap(bitmap, options.Width, options.Height > 0 ? options.Height : (int)((long)bitmap.Height * options.Width / Math.Max(1, bitmap.Width)), true);
                foreach (var transformation in options.Transformations) bitmap = transformation.TransformBitmap(bitmap, bitmap.Width, bitmap.Height);
            }
            return bitmap;
        }

        private class ImageViewTarget : Java.Lang.Object, ITarget
        {
            public ImageViewTarget(ImageView view) { View = view; }
            public ImageView View { get; }
        }
    }
}

namespace Bumptech.Glide.Request
{
    public interface IRequestListener : IJavaObject
    {
        bool OnLoadFailed(GlideException e, Java.Lang.Object model, ITarget target, bool isFirstResource);
        bool OnResourceReady(Java.Lang.Object resource, Java.Lang.Object model, ITarget target, DataSource dataSource, bool isFirstResource);
    }

    public class RequestOptions : Java.Lang.Object
    {
        internal int Width { get; private set; }
        internal int Height { get; private set; }
        internal int ErrorResourceId { get; private set; }
        internal int PlaceholderResourceId { get; private set; }
        internal List<Load.Resource.Bitmap.BitmapTransformation> Transformations { get; } = new();
        public DecodeFormat DecodeFormat { get; private set; }
        /// <summary>
        /// FitCenter, CenterCrop, CenterInside and CircleCrop change nothing in this stub; Glide
        /// applies the matching crop or scale to the bitmap.
        /// </summary>
        public RequestOptions FitCenter() => this;
        public RequestOptions CenterCrop() => this;
        public RequestOptions CenterInside() => this;
        public RequestOptions CircleCrop() => this;
        public RequestOptions Format(DecodeFormat format) { DecodeFormat = format; return this; }
        /// <summary>
        /// With a positive size, only the width is set here, and the height follows the image's
        /// aspect ratio; Glide's Override(size) sets both width and height to size.
        /// </summary>
        public RequestOptions Override(int size) => Override(size, size > 0 ? 0 : size);
        public RequestOptions Override(int width, int height) { Width = width; Height = height; return this; }
        public RequestOptions Placeholder(int resourceId) { PlaceholderResourceId = resourceId; return this; }
        public RequestOptions Error(int resourceId) { ErrorResourceId = resourceId; return this; }
        public RequestOptions Transform(Load.Resource.Bitmap.BitmapTransformation transformation) { Transformations.Add(transformation); return this; }
        /// <summary>
        /// The stub has no memory or disk cache, so both calls are ignored and every load reads the
        /// image again.
        /// </summary>
        public RequestOptions SkipMemoryCache(bool skip) => this;
        public RequestOptions InvokeDiskCacheStrategy(DiskCacheStrategy strategy) => this;
    }
}

namespace Bumptech.Glide.Request.Target
{
    public interface ITarget : IJavaObject { }
}

namespace Bumptech.Glide.Load
{
    public sealed class DataSource : Java.Lang.Object
    {
        private DataSource() { }
        public static DataSource Local { get; } = new DataSource();
        public static DataSource Remote { get; } = new DataSource();
        public static DataSource MemoryCache { get; } = new DataSource();
    }

    public sealed class DecodeFormat : Java.Lang.Object
    {
        private DecodeFormat() { }
        public static DecodeFormat PreferArgb8888 { get; } = new DecodeFormat();
        public static DecodeFormat PreferRgb565 { get; } = new DecodeFormat();
        public static DecodeFormat Default => PreferArgb8888;
    }
}

namespace Bumptech.Glide.Load.Engine
{
    public class GlideException : Java.Lang.Exception
    {
        public GlideException(string message) : base(message) { }
    }

    public sealed class DiskCacheStrategy : Java.Lang.Object
    {
        private DiskCacheStrategy() { }
        public static DiskCacheStrategy All { get; } = new DiskCacheStrategy();
        public static DiskCacheStrategy None { get; } = new DiskCacheStrategy();
    }
}

namespace Bumptech.Glide.Load.Engine.BitmapRecycle
{
    public interface IBitmapPool : IJavaObject
    {
        Bitmap Get(int width, int height, Bitmap.Config config);
        void Put(Bitmap bitmap);
    }

    /// <summary>
    /// This pool has no size limit and never evicts a bitmap; Glide's LruBitmapPool evicts the
    /// least recently used bitmaps once it reaches its maximum size.
    /// </summary>
    public class LruBitmapPool : Java.Lang.Object, IBitmapPool
    {
        private readonly List<Bitmap> _pool = new();
        public Bitmap Get(int width, int height, Bitmap.Config config)
        {
            lock (_pool)
            {
                var found = _pool.FirstOrDefault(b => b.Width == width && b.Height == height);
                if (found != null) { _pool.Remove(found); return found; }
            }
            return Bitmap.CreateBitmap(width, height, config);
        }
        public void Put(Bitmap bitmap) { lock (_pool) _pool.Add(bitmap); }
    }
}

namespace Bumptech.Glide.Load.Resource.Bitmap
{
    using Android.Graphics;
    using Bumptech.Glide.Load.Engine.BitmapRecycle;

    public abstract class BitmapTransformation : Java.Lang.Object
    {
        private static readonly IBitmapPool Pool = new LruBitmapPool();
        protected abstract Android.Graphics.Bitmap Transform(IBitmapPool pool, Android.Graphics.Bitmap toTransform, int outWidth, int outHeight);
        public abstract void UpdateDiskCacheKey(Java.Security.MessageDigest messageDigest);
        internal Android.Graphics.Bitmap TransformBitmap(Android.Graphics.Bitmap toTransform, int outWidth, int outHeight) => Transform(Pool, toTransform, outWidth, outHeight);
    }
}
