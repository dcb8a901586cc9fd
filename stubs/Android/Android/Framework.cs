// Stand-in for the Android platform: the platform's own resource ids (android.R) that the app
// names, with the platform's values, and the platform DialogFragment of android.app.
namespace Android
{
    public static class Resource
    {
        public static class Color
        {
            public const int Black = 0x0106000c;
            public const int Transparent = 0x0106000d;
            public const int White = 0x0106000b;
        }

        public static class Attribute
        {
            public const int StateChecked = 0x010100a0;
            public const int StateEnabled = 0x0101009e;
            public const int StateFocused = 0x0101009c;
            public const int StatePressed = 0x010100a7;
            public const int StateSelected = 0x010100a1;
            public const int SelectableItemBackground = 0x0101030e;
        }

        public static class Id
        {
            public const int Content = 0x01020002;
            public const int Home = 0x0102002c;
            public const int List = 0x0102000a;
            public const int Text1 = 0x01020014;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }

        public static class Style
        {
            public const int ThemeTranslucentNoTitleBarFullscreen = 0x01030011;
        }
    }
}

namespace Android.App
{
    using Android.OS;
    using Android.Views;

    /// <summary>The platform dialog fragment: shown, it makes its view and puts it into its dialog.</summary>
    public class DialogFragment : Java.Lang.Object
    {
        public Activity Activity { get; private set; }
        public Android.Content.Context Context => Activity;
        public Bundle Arguments { get; set; }
        public View View { get; private set; }
        public bool IsAdded => Activity != null;
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }

        public void Show(FragmentTransaction transaction, string tag)
        {
            Activity = transaction.Activity;
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            View = OnCreateView(new LayoutInflater(Activity), null, null);
            if (View != null) { OnViewCreated(View, null); Dialog.SetContentView(View); }
            Dialog.Show();
            OnResume();
        }

        public void Show(FragmentManager manager, string tag) => Show(manager.BeginTransaction(), tag);

        public virtual void Dismiss()
        {
            if (Activity == null) return;
            Dialog?.Dismiss();
            OnPause();
            if (View != null) OnDestroyView();
            OnDestroy();
            View = null;
            Activity = null;
        }

        public void DismissAllowingStateLoss() => Dismiss();
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal FragmentTransaction(Activity activity) { Activity = activity; }
        internal Activity Activity { get; }
    }

    public partial class FragmentManager
    {
        internal Activity Owner { get; set; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(Owner);
    }
}

namespace ImageViews.Photo
{
    using Android.Content;
    using Android.Runtime;
    using Android.Util;

    /// <summary>The PhotoView binding: an image view the user can zoom; the scale stays within its bounds.</summary>
    public class PhotoView : AndroidX.AppCompat.Widget.AppCompatImageView
    {
        private float _scale = 1f;
        public PhotoView(Context context) : base(context) { }
        public PhotoView(Context context, IAttributeSet attr) : base(context, attr) { }
        public PhotoView(Context context, IAttributeSet attr, int defStyle) : base(context, attr, defStyle) { }
        public PhotoView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr) { }
        protected PhotoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public float MinimumScale { get; set; } = 1f;
        public float MediumScale { get; set; } = 1.75f;
        public float MaximumScale { get; set; } = 3f;
        public bool Zoomable { get; set; } = true;
        public float Scale { get => _scale; set => SetScale(value, false); }
        public void SetScale(float scale, bool animate) { if (Zoomable) _scale = Math.Clamp(scale, MinimumScale, MaximumScale); }
        public void SetScale(float scale, float focalX, float focalY, bool animate) => SetScale(scale, animate);
        public Android.Graphics.RectF DisplayRect => new(0, 0, Width * _scale, Height * _scale);
        /// <summary>The image's rotation in degrees within the view, turned further by each call.</summary>
        public float ImageRotation { get; private set; }
        public void SetRotationBy(float rotationDegree) => ImageRotation = (ImageRotation + rotationDegree) % 360;
        /// <summary>The photo takes every touch (to zoom and pan it).</summary>
        public override bool OnTouchEvent(Android.Views.MotionEvent e) => Enabled;
    }
}
