/*
 * Creates or edits a calendar event whose EventEditFormViewModel, co-organizer flag and save
 * callback the caller passes through static fields. OnCreate takes these values and binds the
 * subject, invitees, start and end pickers, the all-day and private switches and the description,
 * so that every change is written into the view model. BindTimes refreshes both pickers each time
 * all-day is toggled. Save calls the view model's Send with this activity as its delegate. Upload
 * steps show the progress bar; success runs the saved callback, sets Result.Ok and closes the
 * form; failure or a resource conflict hides the bar and leaves the form open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Interfaces;
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ViewModels.Calendar.EventEditForm;
using TellaRa.Views.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Form that creates an event or edits one: subject, invitees, times, all-day, private and
    /// description are bound to the EventEditFormViewModel, which validates and sends the request. A
    /// successful save runs the caller's callback and closes the form with Result.Ok.
    /// </summary>
    [Activity]
    public class EventEditFormActivity : AulaBaseAppCompatActivity, ISendEventRequestProcessingDelegate
    {
        /// <summary>
        /// Static so that NewIntent can pass objects an Intent cannot carry; OnCreate reads them
        /// once.
        /// </summary>
        private static EventEditFormViewModel _viewModelStatic;
        private static bool _isCoorganizerStatic;
        private static EventHandler _onSavedStatic;

        private EventEditFormViewModel _viewModel;
        /// <summary>
        /// Kept per instance, so a later NewIntent that replaces the static callback does not
        /// change the callback this form runs.
        /// </summary>
        private EventHandler _onSaved;

        private EditText _edtTitle;
        private AutoCompleteControlEditor _recipientsEditor;
        private DateTimePickerLabelEditor _dtpStart;
        private DateTimePickerLabelEditor _dtpEnd;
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
            // The view model and callback fields are cleared after reading; the co-organizer flag
            // is read but not cleared.
            IsCoorganizer = _isCoorganizerStatic;
            _onSaved = _onSavedStatic;
            _viewModelStatic = null;
            _onSavedStatic = null;
            // With no view model there is nothing to bind, so the form closes at once.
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
            _btnSave.Text = _viewModel.SaveButtonText;
            _pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);

            FindViewById<TextView>(Resource.Id.eventEditFormSubjectLabel).Text = EventEditFormViewModel.SubjectTitleText;
            FindViewById<TextView>(Resource.Id.eventEditFormStartLabel).Text = EventEditFormViewModel.StartDateTitleText;
            FindViewById<TextView>(Resource.Id.eventEditFormEndLabel).Text = EventEditFormViewModel.EndDateTitleText;
            FindViewById<TextView>(Resource.Id.eventEditFormDescriptionLabel).Text = EventEditFormViewModel.DescriptionTitleText;

            _edtTitle = FindViewById<EditText>(Resource.Id.eventEditFormSubject);
            _edtTitle.Hint = EventEditFormViewModel.SubjectPlaceHolder;
            _edtTitle.Text = _viewModel.Title;
            // Each text change copies the whole field into the view model's Title.
            _edtTitle.TextChanged += (sender, e) => _viewModel.Title = _edtTitle.Text;

            BindRecipients();

            _dtpStart = FindViewById<DateTimePickerLabelEditor>(Resource.Id.eventEditFormStart);
            _dtpEnd = FindViewById<DateTimePickerLabelEditor>(Resource.Id.eventEditFormEnd);
            // A start moved past the end takes the end along, a new event's length after it.
            _dtpStart.RelatedDatePickerParams = new[]
            {
                new RelatedDatePickerParams { RelatedDatePicker = _dtpEnd, ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller, MinuteDifference = EventEditFormViewModel.DefaultDurationOfNewEvent }
            };

            _swAllDay = FindViewById<Switch>(Resource.Id.eventEditFormAllDay);
            _swAllDay.Text = EventEditFormViewModel.AllDayTitleText;
            _swAllDay.Checked = _viewModel.AllDay;
            // Toggling all-day rebinds the pickers: they switch between date-only and
            // date-and-time and are reset to the view model's current start and end.
            _swAllDay.CheckedChange += (sender, e) =>
            {
                _viewModel.AllDay = e.IsChecked;
                BindTimes();
            };

            _swPrivate = FindViewById<Switch>(Resource.Id.eventEditFormPrivate);
            _swPrivate.Text = EventEditFormViewModel.PrivateTitleText;
            _swPrivate.Checked = _viewModel.Private;
            _swPrivate.CheckedChange += (sender, e) => _viewModel.Private = e.IsChecked;

            _edtDescription = FindViewById<EditText>(Resource.Id.eventEditFormDescription);
            _edtDescription.Hint = EventEditFormViewModel.DescriptionEditorPlaceHolderText;
            _edtDescription.Text = _viewModel.Description;
            _edtDescription.TextChanged += (sender, e) => _viewModel.Description = _edtDescription.Text;

            // BindTimes runs before the change callbacks below are attached, so the initial values
            // are not written back.
            BindTimes();
            // When a picker reports no value, the view model keeps its previous time; for example,
            // a cleared start leaves StartDateTime as it was.
            _dtpStart.OnDateTimeChanged = () => _viewModel.StartDateTime = _dtpStart.DateTime ?? _viewModel.StartDateTime;
            _dtpEnd.OnDateTimeChanged = () => _viewModel.EndDateTime = _dtpEnd.DateTime ?? _viewModel.EndDateTime;
            _btnSave.Click += async (sender, e) => await Save();
        }

        /// <summary>
        /// The invitees are searched through the recipient search of the event's institution.
        /// </summary>
        private void BindRecipients()
        {
            FindViewById<TextView>(Resource.Id.eventEditFormRecipientsLabel).Text = EventEditFormViewModel.RecipientTitleText;
            _recipientsEditor = FindViewById<AutoCompleteControlEditor>(Resource.Id.eventEditFormRecipients);
            var recipientsResult = FindViewById<RecyclerView>(Resource.Id.eventEditFormRecipientsResult);
            // The search view model draws its recipients through the view model's
            // GetRecipientData.
            var searchViewModel = SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(_viewModel.GetRecipientData);
            _recipientsEditor.SetupControl(searchViewModel, new SearchRecipientAutoCompleteControlSelectionDelegate(searchViewModel), recipientsResult, new SearchRecipientAutoCompleteControlResultTableDelegate(this));
            _recipientsEditor.Hint = EventEditFormViewModel.RecipientPlaceHolderText;
            _recipientsEditor.SetSelectedData(_viewModel.Recipients.Cast<IControlWithText>());
            // Selection changes are written into the view model synchronously, so a completed task
            // is returned.
            _recipientsEditor.OnSelectionResultChanged = recipients =>
            {
                _viewModel.SetRecipientData(recipients);
                return Task.CompletedTask;
            };
            // Clearing the whole selection gives the view model an empty list, not null.
            _recipientsEditor.OnClearSelectionList += (sender, e) => _viewModel.SetRecipientData(Array.Empty<IControlWithText>());
            // Two separate flags apply here: the editor is hidden when inviting others is not
            // allowed, and disabled when choosing recipients is not allowed.
            _recipientsEditor.Visibility = _viewModel.AllowToInviteOther ? ViewStates.Visible : ViewStates.Gone;
            _recipientsEditor.Disabled = !_viewModel.AllowToSelectForRecipient;
        }

        /// <summary>
        /// An all-day event picks dates only.
        /// </summary>
        private void BindTimes()
        {
            var pickerType = _viewModel.AllDay ? DateTimePickerType.Date : DateTimePickerType.DateTime;
            // Both pickers always share one type, so start and end are picked with the same
            // precision.
            _dtpStart.PickerType = _dtpEnd.PickerType = pickerType;
            _dtpStart.DateTime = _viewModel.StartDateTime;
            _dtpEnd.DateTime = _viewModel.EndDateTime;
        }

        private async Task Save()
        {
            // Disabled until Send returns, so a second tap cannot send the event twice.
            _btnSave.Enabled = false;
            await _viewModel.Send(this);
            _btnSave.Enabled = true;
        }

        public void StartUploadingEntity()
        {
            _pbLoading.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Upload progress only shows the bar; the tracker passed in is not read.
        /// </summary>
        public void UploadingFiles(UploadingProcessTrackerManager processTrackerManager)
        {
            _pbLoading.Visibility = ViewStates.Visible;
        }

        public void OnUpdateSuccessfully()
        {
            _pbLoading.Visibility = ViewStates.Gone;
            // The callback runs while the form is still open, and the result is set before Finish
            // so that the caller receives Result.Ok.
            _onSaved?.Invoke(this, EventArgs.Empty);
            SetResult(Result.Ok);
            Finish();
        }

        public void OnUpdateFailed()
        {
            // The form stays open with the user's input, so the save can be tried again.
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
