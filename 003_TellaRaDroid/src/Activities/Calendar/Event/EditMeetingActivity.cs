using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.Views.Calendar;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Form that creates or edits a conversation meeting: its subject and description are bound
    /// to the EditConversationMeetingViewModel, which validates the meeting and sends the request.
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
            edtTitle.TextChanged += (sender, e) => _viewModel.Title = edtTitle.Text;

            FindViewById<TextView>(Resource.Id.editMeetingDescriptionLabel).Text = EditConversationMeetingViewModel.MeetingDescriptionLabelText;
            var edtDescription = FindViewById<EditText>(Resource.Id.editMeetingDescription);
            edtDescription.Hint = EditConversationMeetingViewModel.DescriptionEditPlaceHolderText;
            edtDescription.Text = _viewModel.Description;
            edtDescription.TextChanged += (sender, e) => _viewModel.Description = edtDescription.Text;

            _btnSave.Click += async (sender, e) =>
            {
                _btnSave.Enabled = false;
                await _viewModel.Send(this);
                _btnSave.Enabled = true;
            };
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
            SetResult(Result.Ok);
            Finish();
        }

        public void OnUpdateFailed()
        {
            _pbLoading.Visibility = ViewStates.Gone;
        }

        public async void OnResourcesConflicted(CalendarResourceConflict conflictData)
        {
            _pbLoading.Visibility = ViewStates.Gone;
            await _viewModel.HandleResourceConflict(conflictData);
        }
    }
}
