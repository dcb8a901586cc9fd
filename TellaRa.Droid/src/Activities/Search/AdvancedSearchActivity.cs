/*
 * Edits the message search filter in a form and then sends a thread list change so the list
 * searches with it. NewIntent hands the filter over through a static field that OnCreate reads and
 * clears, falling back to a new filter when none is waiting. The form is filled from the model on
 * open; Clear all only refills the fields from the empty model, and the model changes only when
 * Search copies every field back into it. Search then sends the change message and closes the
 * screen, so leaving any other way discards the edits.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Message;

namespace TellaRa.Droid.Activities.Search
{
    /// <summary>
    /// The advanced message search: fills in the search bar's filter (keyword, subject, content,
    /// dates, attachments) and tells the message list to search with it.
    /// </summary>
    [Activity(Exported = false)]
    public class AdvancedSearchActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Holds the model between NewIntent and OnCreate; a later NewIntent call overwrites it.
        /// </summary>
        private static MessageFilterViewModel _staticModel;
        private EditText _keyword;
        private EditText _subject;
        private EditText _content;
        private DateTimePickerEditor _startDate;
        private DateTimePickerEditor _endDate;
        private CheckBox _hasAttachments;

        public MessageFilterViewModel ViewModel { get; private set; }

        public static Intent NewIntent(Context context, MessageFilterViewModel model)
        {
            _staticModel = model;
            return new Intent(context, typeof(AdvancedSearchActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            // The model is the search bar's own filter, so the choices made here stay with it.
            ViewModel = _staticModel ?? new MessageFilterViewModel();
            // Cleared so an open without a fresh NewIntent starts from a new filter rather than
            // this one.
            _staticModel = null;
            SetContentView(Resource.Layout.activity_advanced_search);

            FindViewById<TextView>(Resource.Id.tvAdvancedSearchTitle).Text = MessageFilterViewModel.TITLE;
            FindViewById<TextView>(Resource.Id.tvAdvancedSearchScope).Text = ViewModel.ScopeLabelString;
            _keyword = FindViewById<EditText>(Resource.Id.etAdvancedSearchKeyword);
            _subject = FindViewById<EditText>(Resource.Id.etAdvancedSearchSubject);
            _content = FindViewById<EditText>(Resource.Id.etAdvancedSearchContent);
            _startDate = FindViewById<DateTimePickerEditor>(Resource.Id.dpAdvancedSearchStartDate);
            _endDate = FindViewById<DateTimePickerEditor>(Resource.Id.dpAdvancedSearchEndDate);
            _hasAttachments = FindViewById<CheckBox>(Resource.Id.cbAdvancedSearchAttachment);
            var search = FindViewById<Button>(Resource.Id.btAdvancedSearchSearch);
            var clear = FindViewById<Button>(Resource.Id.btAdvancedSearchClear);

            _keyword.Hint = MessageFilterViewModel.KEYWORD_PLACEHOLDER;
            _subject.Hint = MessageFilterViewModel.SUBJECT_PLACEHOLDER;
            _content.Hint = MessageFilterViewModel.MESSAGE_CONTENT_PLACEHOLDER;
            _hasAttachments.Text = MessageFilterViewModel.ATTACHMENT_LABEL;
            // Both pickers are limited to choosing a date.
            _startDate.PickerType = DateTimePickerType.Date;
            _endDate.PickerType = DateTimePickerType.Date;
            search.Text = MessageFilterViewModel.SEARCH;
            clear.Text = MessageFilterViewModel.CLEAR_ALL;

            ShowFilter(ViewModel);
            search.Click += (s, e) => Search();
            // Clear all writes the empty filter into the fields only; the model keeps its values
            // unless Search is pressed afterwards.
            clear.Click += (s, e) => ShowFilter(MessageFilterViewModel.EmptyViewModel);
        }

        private void ShowFilter(MessageFilterViewModel filter)
        {
            // Every field is set, empty ones included, so nothing from the previously shown filter
            // remains in the form.
            _keyword.Text = filter.Keyword;
            _subject.Text = filter.Subject;
            _content.Text = filter.MessageContent;
            _startDate.DateTime = filter.StartDate;
            _endDate.DateTime = filter.EndDate;
            _hasAttachments.Checked = filter.HasAttachments;
        }

        private void Search()
        {
            // All six values are copied from the fields into the shared model, even those the user
            // left unchanged.
            ViewModel.Keyword = _keyword.Text;
            ViewModel.Subject = _subject.Text;
            ViewModel.MessageContent = _content.Text;
            ViewModel.StartDate = _startDate.DateTime;
            ViewModel.EndDate = _endDate.DateTime;
            ViewModel.HasAttachments = _hasAttachments.Checked;
            // The message carries a null argument, so the updated filter reaches the list only
            // through the shared model object set above.
            SubscriptionMessagingCenter.SendThreadListChange(this, null);
            // Closes only after the model is updated and the message is sent, returning to the
            // message list.
            Finish();
        }
    }
}
