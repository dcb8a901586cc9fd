/*
 * Shows a custom toast with a styled layout for success or error messages. Show runs on the main
 * thread and remembers the last toast and its text in static state, so a repeated message can
 * replace the earlier one instead of stacking. The constructor inflates the layout, sets it as the
 * toast's View, styles it by type, and fills in the text.
 */
using AndroidX.Core.Content;
using TellaRa.CustomViews.AulaToast;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Activities.Partials
{
    public class AulaToast : Android.Widget.Toast
    {
        /// <summary>
        /// This static pair holds the text and toast of the most recent Show call, across all
        /// activities.
        /// </summary>
        private static (string, AulaToast) _lastToast = (null, null);
        private Android.App.Activity _context;

        public static void Show(Android.App.Activity activity, string text, AulaToastType type = AulaToastType.Success, bool allowStacking = true)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    // A previous toast is cancelled only when stacking is off and the text is
                    // identical. For example, two Show("Saved", allowStacking: false) calls leave
                    // only the second one on screen.
                    if (!allowStacking && _lastToast.Item1 == text)
                    {
                        _lastToast.Item2?.Cancel();
                    }

                    var toast = new AulaToast(activity, text, type);
                    _lastToast = (text, toast);
                    toast.Show();
                }
            );
        }

        public override Android.Widget.ToastLength Duration { get; set; } = Android.Widget.ToastLength.Long;

        public AulaToast(Android.App.Activity activity, string text, AulaToastType type) : base(activity)
        {
            // This anchors the toast to the bottom of the screen with a 100 px upward offset.
            SetGravity(Android.Views.GravityFlags.Bottom, 0, 100);

            _context = activity;

            // The toast_container is passed only for layout parameters, because attachToRoot is
            // false and the view is not added to it.
            var containerView = activity.LayoutInflater.Inflate(Resource.Layout.aula_toast, activity.FindViewById<Android.Widget.LinearLayout>(Resource.Id.toast_container), false);
            this.View = containerView;
            // SetStyles looks up its children through View, so it must run after View is assigned
            // here.
            this.SetStyles(this.View, type);


            var txt = View.FindViewById<Android.Widget.TextView>(Resource.Id.aula_toast_text);
            txt.Text = text;
        }

        private void SetStyles(Android.Views.View containerView, AulaToastType type)
        {
            var textView = View.FindViewById<Android.Widget.TextView>(Resource.Id.aula_toast_text);
            var closeIcon = View.FindViewById<Android.Widget.ImageView>(Resource.Id.aula_toast_dismiss);
            // Green is the default text color, and only the Error case overrides it. Types other
            // than Success and Error keep green text and get no background set.
            Android.Graphics.Color textColor = new(ContextCompat.GetColor(_context, Resource.Color.green_4));


            switch (type)
            {
                case AulaToastType.Success:
                    containerView.SetBackgroundDrawable(_context.GetDrawable(Resource.Drawable.border_success_notification));
                    break;

                case AulaToastType.Error:
                    containerView.SetBackgroundDrawable(_context.GetDrawable(Resource.Drawable.border_error_notification));
                    closeIcon.Visibility = Android.Views.ViewStates.Gone;
                    textColor = new(ContextCompat.GetColor(_context, Resource.Color.pink_1));
                    break;
            }

            textView.SetTextColor(textColor);
        }
    }
}
