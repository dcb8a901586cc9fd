/*
 * Shows a full-screen blocking screen with update text and a single button. Tapping the button
 * sends a view intent for a configured store link, pinned to the Play Store package. All texts
 * come from static ForceUpdateViewModel members. The click handler attached in OnCreate is
 * detached in OnDestroy.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Configuration;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.AulaTextView;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using System;

namespace TellaRa.Droid.Activities.Login
{
    /// <summary>
    /// Because these configuration changes are listed, rotation or keyboard changes do not recreate
    /// the activity, so OnCreate runs once per instance.
    /// </summary>
    [Activity(Label = "ForceUpdateActivity", Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    public class ForceUpdateActivity : Activity
    {
        private TextView _textView;
        private TextView _textViewInfo;
        private AulaButton _updateAppButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Window features must be requested before content is set, so this call and the
            // fullscreen flag come ahead of SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.aab_ForceUpdateActivityScreen);

            _textView = FindViewById<TextView>(Resource.Id.aab_textView);
            _textViewInfo = FindViewById<TextView>(Resource.Id.aab_textViewInfo);
            _updateAppButton = FindViewById<AulaButton>(Resource.Id.updateAppButton);

            SetStyle();

            _textView.Text = ForceUpdateViewModel.UpdateText;
            _textViewInfo.Text = ForceUpdateViewModel.AdditionalUpdateTextForAndroid;
            _updateAppButton.Text = ForceUpdateViewModel.ButtonText;

            _updateAppButton.Click += OnUpdateAppButtonClick;

        }

        protected override void OnDestroy()
        {
            _updateAppButton.Click -= OnUpdateAppButtonClick;
            base.OnDestroy();
        }

        private void OnUpdateAppButtonClick(object sender, EventArgs e)
        {
            string androidBrowserLink = Conf.LinkToPrivateInGooglePlay;

            Intent intent = new Intent(Intent.ActionView);
            var uri = Android.Net.Uri.Parse(androidBrowserLink);
            intent.SetData(uri);

            // Restricting the intent to the Play Store package keeps the link from opening in a
            // browser or any other handler.
            intent.SetPackage("com.android.vending");

            // If no activity can handle the intent, StartActivity throws, the exception is caught
            // here, and the tap has no visible effect.
            try
            {
                StartActivity(intent);
            }
            catch (Exception)
            {
            }

        }

        private void SetStyle()
        {
            _updateAppButton.SetBackgroundResource(Resource.Drawable.ImpactButton_MaterialButton);
            _updateAppButton.SetTextColor(ColorUtils.GetColor(this, Resource.Color.aula_white));
        }

    }
}
