/*
 * Lets the user edit a reminder message for an event and send it. The page view model comes from
 * the base class's Data. OnCreate builds the toolbar, looks up the views, fills the labels and
 * default message, then attaches the send click and the editor's validation. OnDestroy detaches
 * these only if setup got that far. A send copies the editor text into Message, shows progress,
 * awaits SendEventReminderHandler and closes the screen on success.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.Editor;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using System;
using TellaRa.Droid.Utils;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Android.Runtime;
using TellaRa.Droid.Views.AulaValidationField;


namespace TellaRa.Droid.Activities.Calendar.Event
{
    [Activity(
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout,
        Theme = "@style/AulaDetailsPageMaterialTheme",
        WindowSoftInputMode = SoftInput.StateHidden,
        Exported = false)]
    internal class SendEventReminderActivity : AulaBaseAppCompatActivity<SendEventReminderPageViewModel>
    {
        /// <summary>
        /// The same object as the base class's Data, stored in OnCreate; it stays null if setup
        /// stops early, which OnDestroy checks.
        /// </summary>
        private SendEventReminderPageViewModel _reminderViewModel;

        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        private TextView _subtitleLabel;
        private TextView _editMessageLabel;
        private AndroidAulaEditor _editMessageContent;
        private ImageView _sendButton;
        private ProgressBar _pbLoading;
        private AulaValidationErrorTextLayout _editMessageContentValidationLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops setup when the base class reports the IsDestroyed state for this bundle.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
                return;
            
            SetContentView(Resource.Layout.activity_send_event_reminder);

            _reminderViewModel = this.Data;

            CreateToolbar();
            SetupViews();
            SetupStaticTexts();
            // The default reminder message is put into the editor once, so text typed before a
            // pause is kept when the activity resumes.
            BindViewModelToViews();
            AttachEvents();
        }

        protected override void OnDestroy()
        {
            // Both fields are null when OnCreate returned before setup, and detaching would then
            // dereference them.
            if (_reminderViewModel != null && _sendButton != null)
                DetachEvents();
            base.OnDestroy();
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            _toolbar?.SetBackgroundResource(Resource.Color.pink600);

            SetSupportActionBar(_toolbar);
            // The null-forgiving operator relies on SetSupportActionBar having installed the
            // toolbar just above.
            SupportActionBar!.SetDisplayShowTitleEnabled(false);

            _tvTitleToolbar = _toolbar?.FindViewById(Resource.Id.settings_activity_toolbar_title) as TextView;
            _tvTitleToolbar!.Text = SendEventReminderPageViewModel.NAV_BAR_TITLE;
            // Screen readers get the lowercased form of the same title.
            _tvTitleToolbar.ContentDescription = SendEventReminderPageViewModel.NAV_BAR_TITLE.ToLower();
        }

        private void SetupViews()
        {
            _subtitleLabel = FindViewById<TextView>(Resource.Id.tvSubtitle);
            _editMessageLabel = FindViewById<TextView>(Resource.Id.tvEditMessageLabel);
            _editMessageContent = FindViewById<AndroidAulaEditor>(Resource.Id.reminderMessageEditor);
            _sendButton = FindViewById<ImageView>(Resource.Id.btnSendMessageIcon);
            _pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);
            _editMessageContentValidationLayout = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.contentValidationLayout);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void SetupStaticTexts()
        {
            _subtitleLabel.Text = _reminderViewModel.GetEventReminderInfoText;
            _editMessageLabel.Text = SendEventReminderPageViewModel.EDITOR_TITLE_TEXT;
        }

        private void BindViewModelToViews()
        {
            // The null-forgiving operator relies on OnCreate having stored Data before this call.
            _subtitleLabel.Text = _reminderViewModel!.GetEventReminderInfoText;
            _editMessageContent.EditText.Text = _reminderViewModel.DefaultReminderMessage;
        }

        private void AttachEvents()
        {
            _sendButton.Click += OnSendButtonClick;
            // The validation manager watches the editor under the view model's Message property
            // name; the next call routes its errors to the validation layout.
            _reminderViewModel.ControlValidationManager.SubscribeValidation(_editMessageContent, nameof(_reminderViewModel.Message));
            _editMessageContent.SetupValidation(_editMessageContentValidationLayout);
        }

        private void DetachEvents()
        {
            _sendButton.Click -= OnSendButtonClick;
            _reminderViewModel.ControlValidationManager.UnsubscribeValidation(_editMessageContent);
        }

        private void ShowLoading(bool isShow)
        {
            // Marshals the visibility change to the main thread; the null-conditional skips it if
            // the progress bar was not found.
            ThreadingUtils.ExecuteOnMainThread(() => _pbLoading?.SetVisibility(isShow));
        }

        /// <summary>
        /// async void because it is an event handler; the result of the send is handled here.
        /// </summary>
        private async void OnSendButtonClick(object? sender, EventArgs eventArgs)
        {
            // Disabled until the request finishes so repeated taps cannot send the reminder twice.
            _sendButton.Enabled = false;
            // Must run before the handler is called so Message holds the text currently in the
            // editor.
            BindViewsToViewModel();
            ShowLoading(true);

            var success = await _reminderViewModel.SendEventReminderHandler();
            ShowLoading(false);
            // Re-enabled on failure as well, so the user can edit and try again; on success the
            // screen closes.
            _sendButton.Enabled = true;

            if (success)
            {
                Finish();
            }
        }

        private void BindViewsToViewModel()
        {
            // The editor text passes through FormatNewLine before it is stored as the message.
            _reminderViewModel.Message = _editMessageContent!.EditText.Text.FormatNewLine();
        }
    }
}
