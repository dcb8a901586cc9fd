using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.EventEditForm;
using TellaRa.Views.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Form that creates an event or edits one: subject, times, all-day, private and description
    /// are bound to the EventEditFormViewModel, which validates and sends the request. A
    /// successful save runs the caller's callback and closes the form with Result.Ok.
    /// </summary>
    [Activity]
    public class EventEditFormActivity : AulaBaseAppCompatActivity, ISendEventRequestProcessingDelegate
    {
        private static EventEditFormViewModel _viewModelStatic;
        private static bool _isCoorganizerStatic;
        private static EventHandler _onSavedStatic;

        private EventEditFormViewModel _viewModel;
        private EventHandler _onSaved;

        private EditText _edtTitle;
        private TextView _tvStart;
        private TextView _tvEnd;
        private Switch _swAllDay;
        private Switch _swPrivate;
        private EditText _edtDescription;
        private Button _btnSave;
        private ProgressBar _pbLoading;

        /// <summary>
        /// Whether the signed-in profile edits as co-organizer of someone else's event.
        /// </summary>
        public bool IsCoorganizer { get; private set; }

        /// <summary>
        /// The view model and callback travel through static fields, so call this right before
        /// StartActivity; onSaved runs once the event has been saved.
        /// </summary>
        public static Intent NewIntent(Context context, EventEditFormViewModel viewModel, bool isCoorganizer, EventHandler onSaved = null)
        {
            _viewModelStatic = viewModel;
            _isCoorganizerStatic = isCoorganizer;
            _onSavedStatic = onSaved;
            return new Intent(context, typeof(EventEditFormActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = _viewModelStatic;
            IsCoorganizer = _isCoorganizerStatic;
            _onSaved = _onSavedStatic;
            _viewModelStatic = null;
            _onSavedStatic = null;
            if (_viewModel == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.activity_event_edit_form);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar).Text = _viewModel.PageTitle;
            toolbar.NavigationClick += (sender, e) => Finish();
            _btnSave = toolbar.FindViewById<Button>(Resource.Id.btnToolbarSave);
            _pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);

            FindViewById<TextView>(Resource.Id.eventEditFormSubjectLabel).Text = EventEditFormViewModel.SubjectTitleText;
            FindViewById<TextView>(Resource.Id.eventEditFormStartLabel).Text = EventEditFormViewModel.StartDateTitleText;
            FindViewById<TextView>(Resource.Id.eventEditFormEndLabel).Text = EventEditFormViewModel.EndDateTitleText;
            FindViewById<TextView>(Resource.Id.eventEditFormDescriptionLabel).Text = EventEditFormViewModel.DescriptionTitleText;

            _edtTitle = FindViewById<EditText>(Resource.Id.eventEditFormSubject);
            _edtTitle.Hint = EventEditFormViewModel.SubjectPlaceHolder;
            _edtTitle.Text = _viewModel.Title;
            _edtTitle.TextChanged += (sender, e) => _viewModel.Title = _edtTitle.Text;

            _tvStart = FindViewById<TextView>(Resource.Id.eventEditFormStart);
            _tvEnd = FindViewById<TextView>(Resource.Id.eventEditFormEnd);

            _swAllDay = FindViewById<Switch>(Resource.Id.eventEditFormAllDay);
            _swAllDay.Text = EventEditFormViewModel.AllDayTitleText;
            _swAllDay.Checked = _viewModel.AllDay;
            _swAllDay.CheckedChange += (sender, e) => _viewModel.AllDay = e.IsChecked;

            _swPrivate = FindViewById<Switch>(Resource.Id.eventEditFormPrivate);
            _swPrivate.Text = EventEditFormViewModel.PrivateTitleText;
            _swPrivate.Checked = _viewModel.Private;
            _swPrivate.CheckedChange += (sender, e) => _viewModel.Private = e.IsChecked;

            _edtDescription = FindViewById<EditText>(Resource.Id.eventEditFormDescription);
            _edtDescription.Hint = EventEditFormViewModel.DescriptionEditorPlaceHolderText;
            _edtDescription.Text = _viewModel.Description;
            _edtDescription.TextChanged += (sender, e) => _viewModel.Description = _edtDescription.Text;

            BindTimes();
            _btnSave.Click += async (sender, e) => await Save();
        }

        private void BindTimes()
        {
            _tvStart.Text = DateUtils.GetCommonDateTimeFormat(_viewModel.StartDateTime);
            _tvEnd.Text = DateUtils.GetCommonDateTimeFormat(_viewModel.EndDateTime);
        }

        private async Task Save()
        {
            _btnSave.Enabled = false;
            await _viewModel.Send(this);
            _btnSave.Enabled = true;
        }

        public void StartUploadingEntity()
        {
            _pbLoading.Visibility = ViewStates.Visible;
        }

        public void UploadingFiles(UploadingProcessTrackerManager processTrackerManager)
        {
            _pbLoading.Visibility = ViewStates.Visible;
        }

        public void OnUpdateSuccessfully()
        {
            _pbLoading.Visibility = ViewStates.Gone;
            _onSaved?.Invoke(this, EventArgs.Empty);
            SetResult(Result.Ok);
            Finish();
        }

        public void OnUpdateFailed()
        {
            _pbLoading.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// This form books no resources of its own, so a conflict is not retried: the request
        /// ends and the form stays open.
        /// </summary>
        public Task<bool> ShouldRetryOnResourcesConflictedHandled(CalendarResourceConflict conflictData)
        {
            _pbLoading.Visibility = ViewStates.Gone;
            return Task.FromResult(false);
        }
    }
}
