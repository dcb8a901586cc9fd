/*
 * Edits a conversation meeting whose EditConversationMeetingViewModel the caller passes through a
 * static field. OnCreate takes and clears that field. It then binds the subject, the invitee
 * search, the time slot list and the description, so that every edit is written straight into the
 * view model. Save calls the view model's Send with this activity as its processing delegate. Send
 * reports back through the delegate methods: upload steps show the progress bar, success sets
 * Result.Ok and closes the form, failure hides the bar, and a resource conflict goes back to the
 * view model.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Interfaces;
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.Views.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Form that creates or edits a conversation meeting: its subject, invitees, time slots and
    /// description are bound to the EditConversationMeetingViewModel, which validates the meeting and sends the request.
    /// A successful save closes the form with Result.Ok.
    /// </summary>
    [Activity]
    public class EditMeetingActivity : AulaBaseAppCompatActivity, ISendMeetingRequestProcessingDelegate
    {
        private static EditConversationMeetingViewModel _viewModelStatic;

        private EditConversationMeetingViewModel _viewModel;
        private Button _btnSave;
        private ProgressBar _pbLoading;

        /// <summary>
        /// The view model travels through a static field, so call this right before StartActivity.
        /// </summary>
        public static Intent NewIntent(Context context, EditConversationMeetingViewModel viewModel)
        {
            _viewModelStatic = viewModel;
            return new Intent(context, typeof(EditMeetingActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Reading and then clearing the static field gives the view model to this instance
            // alone; an instance created without a fresh NewIntent finds null and closes.
            _viewModel = _viewModelStatic;
            _viewModelStatic = null;
            if (_viewModel == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.activity_edit_meeting);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar).Text = _viewModel.PageTitleText;
            toolbar.NavigationClick += (sender, e) => Finish();
            _btnSave = toolbar.FindViewById<Button>(Resource.Id.btnToolbarSave);
            _btnSave.Text = EditConversationMeetingViewModel.SaveButtonText;
            _pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);

            FindViewById<TextView>(Resource.Id.editMeetingTitleLabel).Text = EditConversationMeetingViewModel.TitleLabelText;
            var edtTitle = FindViewById<EditText>(Resource.Id.editMeetingTitle);
            edtTitle.Hint = EditConversationMeetingViewModel.TitleEditPlaceholderText;
            edtTitle.Text = _viewModel.Title;
            // Each text change copies the whole field into Title, so the view model holds what is
            // on screen.
            edtTitle.TextChanged += (sender, e) => _viewModel.Title = edtTitle.Text;

            BindRecipients();
            BindTimeslots();

            FindViewById<TextView>(Resource.Id.editMeetingDescriptionLabel).Text = EditConversationMeetingViewModel.MeetingDescriptionLabelText;
            var edtDescription = FindViewById<EditText>(Resource.Id.editMeetingDescription);
            edtDescription.Hint = EditConversationMeetingViewModel.DescriptionEditPlaceHolderText;
            // The description is shown with its HTML stripped, and the plain text the user types
            // replaces the view model's value.
            edtDescription.Text = HtmlUtils.StripHtml(_viewModel.Description);
            edtDescription.TextChanged += (sender, e) => _viewModel.Description = edtDescription.Text;

            _btnSave.Click += async (sender, e) =>
            {
                // The button stays disabled while Send runs, so a second tap cannot send the
                // meeting twice; it is enabled again once Send returns.
                _btnSave.Enabled = false;
                await _viewModel.Send(this);
                _btnSave.Enabled = true;
            };
        }

        /// <summary>
        /// Invitees loaded from an existing meeting stay; new ones are searched by the meeting type.
        /// </summary>
        private void BindRecipients()
        {
            FindViewById<TextView>(Resource.Id.editMeetingRecipientsLabel).Text = EditConversationMeetingViewModel.RecipientLabelText;
            var recipientsEditor = FindViewById<AutoCompleteControlEditor>(Resource.Id.editMeetingRecipients);
            var searchViewModel = _viewModel.GetSearchRecipientViewModel();
            // The selection delegate and the result-list delegate share this search view model,
            // and results appear in a separate recycler view below the editor.
            recipientsEditor.SetupControl(searchViewModel, new SearchRecipientAutoCompleteControlSelectionDelegate(searchViewModel),
                FindViewById<RecyclerView>(Resource.Id.editMeetingRecipientsResult), new SearchRecipientAutoCompleteControlResultTableDelegate(this));
            recipientsEditor.Hint = EditConversationMeetingViewModel.RecipientEditPlaceholderText;
            // Invitees already on the meeting show as selected when the form opens.
            recipientsEditor.SetSelectedData(_viewModel.Recipients.Cast<IControlWithText>());
            // Each change of selection replaces the view model's invitees, and then full profiles
            // are loaded for the new set.
            recipientsEditor.OnSelectionResultChanged = async recipients =>
            {
                _viewModel.SetRecipientData(recipients);
                await _viewModel.PopulateFullProfileRecipients();
            };
        }

        /// <summary>
        /// The meeting's slots, each with its date, start and end time and location; a slot can be
        /// added, and one not saved yet removed.
        /// </summary>
        private void BindTimeslots()
        {
            // The adapter is given the view model's timeslot list and the institution the slots'
            // locations belong to.
            var adapter = new EventTimeSlotAdapter(this)
            {
                InstitutionViewModel = _viewModel.InstitutionViewModel,
                MeetingTimeslotViewModels = _viewModel.MeetingTimeslots,
            };
            adapter.RemoveItemClick += (sender, position) =>
            {
                // The slot is removed from the view model's list first, and then NotifyItemRemoved
                // updates only that row.
                _viewModel.MeetingTimeslots.RemoveAt(position);
                adapter.NotifyItemRemoved(position);
            };
            var timeslots = FindViewById<RecyclerView>(Resource.Id.editMeetingTimeslots);
            timeslots.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            timeslots.SetAdapter(adapter);

            var addTimeslot = FindViewById<Button>(Resource.Id.editMeetingAddTimeslot);
            addTimeslot.Text = EditConversationMeetingViewModel.AddTimeslotButtonText;
            // A new slot is created for this meeting's Id and handed to the adapter's NewRow.
            addTimeslot.Click += (sender, e) => adapter.NewRow(new ConversationMeetingTimeslotViewModel(_viewModel.Id));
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
            // Result.Ok tells the caller that the meeting was saved; leaving the form any other
            // way keeps the default cancelled result.
            SetResult(Result.Ok);
            Finish();
        }

        public void OnUpdateFailed()
        {
            _pbLoading.Visibility = ViewStates.Gone;
        }

        public async void OnResourcesConflicted(CalendarResourceConflict conflictData)
        {
            // The bar is hidden first because the request has stopped while the view model handles
            // the conflict.
            _pbLoading.Visibility = ViewStates.Gone;
            await _viewModel.HandleResourceConflict(conflictData);
        }
    }
}
