/*
 * Hosts the screen where the user creates, edits or deletes an automatic message reply. OnCreate
 * inflates the layout. SetupTexts then looks up the shared views and exposes them as public
 * properties. Finally an AutoReplyPresenterManager loads the stored reply and picks a create or
 * edit presenter, which fills and drives those same views. The presenters reach the editors,
 * message box and spinner through these properties, so the views must be found before the manager
 * presents.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using I18NPortable;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Message;
using System;
using Microsoft.Maui.ApplicationModel;
using Platform = Microsoft.Maui.ApplicationModel.Platform;

namespace TellaRa.Droid.Activities.Messages.AutoReply
{
    /// <summary>
    /// Listing these changes makes Android deliver them to the running activity instead of
    /// recreating it, so a rotation or keyboard change keeps the presenter state and the typed
    /// text.
    /// </summary>
    [Activity(
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        Exported = false,
        Theme = "@style/AulaFormLightBackgroundAppCompatTheme"
    )]
    public class AutoReplyActivity : AulaBaseAppCompatActivity
    {
        public TextView PageTitleLabel { get; set; }
        public TextView StartDateLabel { get; set; }
        public DateTimePickerEditor StartDateEditor { get; set; }
        public TextView EndDateLabel { get; set; }
        public AulaDateTimePickerEditor EndDateEditor { get; set; }
        public TextView MessageLabel { get; set; }
        public EditText MessageEditor { get; set; }
        public ProgressBar ProgressBar { get; private set; }
        public MessageServiceManager MessageServiceManager { get; set; }
        private AutoReplyPresenterManager _presenterManager;
        
        public static Intent NewIntent(Activity activity)
        {
            return new Intent(activity, typeof(AutoReplyActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When State reports the app as destroyed, OnCreate stops before inflating anything,
            // and none of the view properties are set.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
                return;
            // The layout must be set before SetupTexts, because its FindViewById calls return
            // views from this layout.
            SetContentView(Resource.Layout.generic_autoReply_activity);
            SetupTexts();
            var progressBarSection = FindViewById<ProgressBar>(Resource.Id.loadingSpinner);
            _presenterManager = new AutoReplyPresenterManager(this);
            progressBarSection.Visibility = ViewStates.Visible;
            // Present is async void, so it returns at its first await; the presenter is chosen and
            // installed later, once the stored reply has loaded.
            _presenterManager.Present(this);
            progressBarSection.Visibility = ViewStates.Gone;
        }

        private void SetupTexts()
        {
            PageTitleLabel = FindViewById<TextView>(Resource.Id.tv_title);
            StartDateLabel = FindViewById<TextView>(Resource.Id.tv_reply_startDate);
            EndDateLabel = FindViewById<TextView>(Resource.Id.tv_reply_endDate);
            StartDateEditor = FindViewById<DateTimePickerEditor>(Resource.Id.tv_reply_startDateEditor);
            EndDateEditor = FindViewById<AulaDateTimePickerEditor>(Resource.Id.tv_reply_endDateEditor);
            
            StartDateEditor.PickerType = DateTimePickerType.DateTime;
            // DateTime.Now is read once here, so the minimum is the moment the screen was set up,
            // not the moment of submitting.
            StartDateEditor.MinimumDate = DateTime.Now;
            // Each date editor names the other as its related picker: Smaller on the start and
            // Greater on the end, both with a MinuteDifference of 720 minutes (12 hours).
            // DateTimePickerEditor decides how that gap is applied.
            StartDateEditor.RelatedDatePickerParams = new RelatedDatePickerParams[]
            {
                new RelatedDatePickerParams
                {
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
                    RelatedDatePicker = EndDateEditor,
                    MinuteDifference = 720,
                }
            };
            EndDateEditor.PickerType = DateTimePickerType.DateTime;
            EndDateEditor.MinimumDate = DateTime.Now;
            // Only the end date may be left empty; SubmitAutoReply requires a start date but
            // passes the end date through as nullable.
            EndDateEditor.AllowToSetEmpty = true;
            EndDateEditor.RelatedDatePickerParams = new RelatedDatePickerParams[] 
            {
                new RelatedDatePickerParams
                {
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                    RelatedDatePicker = StartDateEditor,
                    MinuteDifference = 720,
                }
            };
            
            MessageLabel = FindViewById<TextView>(Resource.Id.tv_message);
            MessageEditor = FindViewById<EditText>(Resource.Id.et_message);
            // This is the same spinner OnCreate toggles; presenters show and hide it through this
            // property around service calls.
            ProgressBar = FindViewById<ProgressBar>(Resource.Id.loadingSpinner);

            StartDateLabel.Text = AutoReplyEditViewModel.StartDateLabelText;
            EndDateLabel.Text = AutoReplyEditViewModel.EndDateLabelText;
            MessageLabel.Text = "MESSAGE_CONTENT".Translate().ToUpper();
            MessageEditor.Hint = AutoReplyEditViewModel.MessagePlaceholder;
            MessageEditor.SetHintTextColor(Platform.AppContext.Resources.GetColor(Resource.Color.text_placeholder));
            // This title is overwritten when a presenter binds, because each presenter writes its
            // own create or edit title.
            PageTitleLabel.Text = "MESSAGE_CREATE_AUTOREPLY".Translate().ToUpper();
        }
    }
}
