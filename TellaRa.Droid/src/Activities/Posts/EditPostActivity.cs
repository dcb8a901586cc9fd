/*
 * Android screen for creating a post, editing an existing one, or resuming a saved draft. The
 * static NewIntent overloads build the view model and hand it over through a static field, and
 * OnCreate picks the stored draft, that static model or a fresh one, in that order. OnCreate then
 * binds the controls, sets their texts and validation, attaches the handlers and fills the
 * controls from the view model, each step relying on the ones before it. Before a send or a draft
 * save, BindControlToViewModel copies every control back into the view model. OnPause saves a
 * draft whenever a draft key is set, and a successful send clears that key before finishing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.AulaSwitch;
using TellaRa.Droid.CustomViews.AulaTextView;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.CustomViews.Editor;
using TellaRa.Droid.Plugins.ProcessingDelegate;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Droid.Views.LoadingOverlay;
using TellaRa.DomainService.Posts;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Post;
using Microsoft.Maui.ApplicationModel;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.Droid.Activities.Posts
{
    /// <summary>
    /// Orientation, screen size, layout and keyboard changes are listed here, so Android keeps this
    /// activity alive and calls OnConfigurationChanged instead of recreating it. The soft keyboard
    /// starts hidden.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout |
                                     ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden,
        Label = "Opret opslag",
        WindowSoftInputMode = SoftInput.StateHidden, Exported = false,
        Theme = "@style/AulaFormLightBackgroundAppCompatTheme")]
    public class EditPostActivity : AulaBaseAppCompatActivity, IMustSelectInstitutionCodeForFilter
    {
        /// <summary>
        /// Key of the draft in PostDraftManager, read from the intent extra. While it is non-empty,
        /// OnPause saves the view model under it. It is nulled under a communication block and
        /// after a successful send so that no further draft is written.
        /// </summary>
        public string DraftPostSaveKey;
        public EditPostViewModel EditPostViewModel;
        public LoadingOverlay LoadingOverlay;

        public SQLitePostDraftManager PostDraftManager;

        private LinearLayout _markAsImportantLinearLayout;
        private TextView _markAsImportantTextView;
        private AulaSwitch _markAsImportantSwitch;

        private TextView _markAllowCommentTextView;
        private AulaSwitch _markAllowCommentSwitch;

        private LinearLayout SubjectLayout;
        private LinearLayout RecipientPickerLayout;
        public AulaTextView SubjectEditor;

        public ImageView SendBtn;
        public TextView FromDate;
        public TextView ToDate;
        public TextView AddRecipientsButton;
        public DateTimePickerEditor MarkImportantFromDate;
        public DateTimePickerEditor MarkImportantToDate;
        public ViewGroup InstitutionLayout;
        public AulaSelectionEditor InstitutionEditor;
        public AutoCompleteControlEditor RecipientAutoCompleteTextView;
        public RecyclerView RecipientResultTable;
        public RecyclerView MediaResultTable;
        public AndroidAulaEditor AndroidAulaEditor;
        private RecyclerView _attachmentTableResults;
        public TextView PageTitle;
        public AndroidAulaAttachmentFeature AndroidAulaAttachmentFeature;

        private TextView _publishTimeTextView;
        private DateTimePickerLabelEditor _publishTimeDatePicker;

        private TextView _expireTimeTextView;
        private DateTimePickerLabelEditor _expireTimeDatePicker;
        private AulaSelectionEditor _expireTimePeriodSelectionEditor;

        /// <summary>
        /// Carries the view model from NewIntent to the next OnCreate. InitViewmodel clears it
        /// after reading, so a stale model cannot reach a later launch.
        /// </summary>
        private static EditPostViewModel ViewModelStatic;

        public static Intent NewIntent(Context context, PostViewModel postViewModel)
        {
            var intent = new Intent(context, typeof(EditPostActivity));

            // The new view model is built from the post being edited. If GroupManager has a chosen
            // group, it is bound to that group's info.
            var editPostViewModel = new EditPostViewModel(postViewModel);

            if (GroupManager.Instance.ChoosingGroup != null)
            {
                editPostViewModel.BindGroupInfo(GroupManager.Instance.ChoosingGroup);
            }

            // The view model is handed over through the static field, not the intent extras. When
            // the activity starts, it gets whatever the last NewIntent call stored.
            ViewModelStatic = editPostViewModel;

            return intent;
        }

        public static Intent NewIntent(Context context, string draftKey)
        {
            var intent = new Intent(context, typeof(EditPostActivity));

            // Only the key travels in the intent. InitViewmodel loads the draft itself and reads
            // the key back under the same extra name.
            intent.PutExtra("DraftPostSaveKey", draftKey);

            // This fallback model is marked as a draft post. InitViewmodel uses it only when the
            // draft cannot be loaded from PostDraftManager.
            ViewModelStatic = new EditPostViewModel();
            ViewModelStatic.EditPostActionType = EditPostViewModel.EditPostActionTypeEnum.DraftPost;

            if (GroupManager.Instance.ChoosingGroup != null)
            {
                ViewModelStatic.BindGroupInfo(GroupManager.Instance.ChoosingGroup);
            }

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // On an early return the controls are never bound and SendBtn stays null. OnDestroy
            // checks SendBtn for this reason.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            SetContentView(Resource.Layout.activity_create_post);

            // Order matters. InitViewmodel needs PostDraftManager, InitBindingControls reads
            // EditPostViewModel for recipient search and the minimum dates, validation needs the
            // bound controls, and LoadUiLogic runs after AttachEvents.
            InitServices();
            InitViewmodel();

            InitBindingControls();
            InitTexts();


            SetupValidationSubscription();

            AttachEvents();

            LoadUiLogic();
        }

        private void AttachEvents()
        {
            _markAsImportantSwitch.CheckedChange += OnMarkAsImportantCheckChanged;
            InstitutionEditor.OnSelectedItemChange += OnInstitutionChanged;
            _markAllowCommentSwitch.CheckedChange += OnMarkAllowCommentChanged;


            _publishTimeDatePicker.OnDateTimeChanged += OnPublishTimeChanged;
            _expireTimeDatePicker.OnDateTimeChanged += OnExpireTimeChanged;
            _expireTimePeriodSelectionEditor.OnSelectedItemChange += OnExpireTimePeriodSelectionEditorChanged;
            _expireTimePeriodSelectionEditor.SetCustomTextForSelectedItemHandler +=
                SetCustomTextForExpireTimePeriodSelectionEditorHandler;


            SendBtn.Click += OnSendBtnClick;
            RecipientAutoCompleteTextView.OnSelectionResultChanged += OnSelectionResultChanged;
            RecipientAutoCompleteTextView.OnClearSelectionList += OnClearRecipientsSelectionList;
        }

        /// <summary>
        /// Supplies the label for the selected expire period. Items that are not
        /// CommonTimePeriodViewModel get an empty string.
        /// </summary>
        private string SetCustomTextForExpireTimePeriodSelectionEditorHandler(ISelection item)
        {
            if (item is CommonTimePeriodViewModel commonTimePeriodViewModel)
            {
                return EditPostViewModel.GetCustomTextForTimePeriod(commonTimePeriodViewModel);
            }

            return string.Empty;
        }

        private Task OnExpireTimePeriodSelectionEditorChanged(ISelection selected)
        {
            // When a period other than None is chosen, the view model computes the expire time
            // from that period and it is pushed into the expire picker. With None, the picker
            // keeps its value so it can be set by hand.
            var selectedTimePeriod = selected as CommonTimePeriodViewModel;
            EditPostViewModel.SelectedTimePeriod = selectedTimePeriod;
            if (EditPostViewModel.SelectedTimePeriod.Period is not TimePeriod.None)
            {
                var expireDateTime = EditPostViewModel.GetEndDateTimeFromTimePeriod();
                _expireTimeDatePicker.DateTime = expireDateTime;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// async void is needed to match the Click event signature. The actual work is in
        /// SendCreatePost.
        /// </summary>
        private async void OnSendBtnClick(object sender, EventArgs e)
        {
            await SendCreatePost(sender, e);
        }

        protected override void OnDestroy()
        {
            // SendBtn is only set by InitBindingControls, so a null value means OnCreate returned
            // before any handler was attached.
            if (SendBtn != null) DetachEvents();
            base.OnDestroy();
        }

        private void DetachEvents()
        {
            _markAsImportantSwitch.CheckedChange -= OnMarkAsImportantCheckChanged;
            InstitutionEditor.OnSelectedItemChange -= OnInstitutionChanged;
            _markAllowCommentSwitch.CheckedChange -= OnMarkAllowCommentChanged;

            _publishTimeDatePicker.OnDateTimeChanged -= OnPublishTimeChanged;
            _expireTimeDatePicker.OnDateTimeChanged -= OnExpireTimeChanged;
            _expireTimePeriodSelectionEditor.OnSelectedItemChange -= OnExpireTimePeriodSelectionEditorChanged;
            _expireTimePeriodSelectionEditor.SetCustomTextForSelectedItemHandler -=
                SetCustomTextForExpireTimePeriodSelectionEditorHandler;

            SendBtn.Click -= OnSendBtnClick;
            RecipientAutoCompleteTextView.OnSelectionResultChanged -= OnSelectionResultChanged;
            RecipientAutoCompleteTextView.OnClearSelectionList -= OnClearRecipientsSelectionList;
        }

        /// <summary>
        /// Runs the reverse of the period handler. The publish and expire picker values are mapped
        /// back to a CommonTimePeriodViewModel, which is then shown in the period editor. The
        /// returned task is not awaited.
        /// </summary>
        private void OnExpireTimeChanged()
        {
            // Both pickers are read with .Value, so they are expected to hold a date at this
            // point. LoadUiLogic fills them from PublishAt and ExpireAt.
            var selectedTimePeriod =
                CommonTimePeriodViewModel.GetTimePeriodFromStartAndEndTime(_publishTimeDatePicker.DateTime.Value,
                    _expireTimeDatePicker.DateTime.Value);
            EditPostViewModel.SelectedTimePeriod = selectedTimePeriod;
            _expireTimePeriodSelectionEditor
                .SetSelectedItemAsync(EditPostViewModel.SelectedTimePeriod, false)
                .ConfigureAwait(false);
        }

        private void InitViewmodel()
        {
            DraftPostSaveKey = Intent.GetStringExtra("DraftPostSaveKey");
            EditPostViewModel editPostViewModel = null;

            if (!string.IsNullOrEmpty(DraftPostSaveKey))
            {
                // If the draft loads, its stored publish and expire times go through
                // PostsDomainService.GetCorrectPublishAndExpireTime. The tuple assignment replaces
                // both times at once.
                editPostViewModel = PostDraftManager.GetDraft(DraftPostSaveKey);
                if (editPostViewModel != null)
                {
                    (editPostViewModel.PublishAt, editPostViewModel.ExpireAt)
                        = PostsDomainService.GetCorrectPublishAndExpireTime(editPostViewModel.PublishAt,
                            editPostViewModel.ExpireAt, true);
                }
            }

            // Priority is the loaded draft, then the model left by NewIntent, then a new empty
            // model. A draft that loads replaces the draft-type fallback model set in NewIntent.
            EditPostViewModel = editPostViewModel ?? ViewModelStatic ?? new EditPostViewModel();
            ViewModelStatic = null;
        }

        private void InitServices()
        {
            PostDraftManager = ServiceLocator.Current.GetInstance<SQLitePostDraftManager>();
        }

        private void InitBindingControls()
        {
            RecipientPickerLayout = FindViewById<LinearLayout>(Resource.Id.recipient_picker_layout);
            SubjectLayout = FindViewById<LinearLayout>(Resource.Id.subject_layout);
            PageTitle = FindViewById<TextView>(Resource.Id.pageTitle);
            _markAllowCommentTextView = FindViewById<TextView>(Resource.Id.mark_comment_as_allow_textview);
            _markAllowCommentSwitch = FindViewById<AulaSwitch>(Resource.Id.mark_comment_as_allow_switch);
            _markAsImportantLinearLayout = FindViewById<LinearLayout>(Resource.Id.mark_as_important_linearlayout);
            _markAsImportantTextView = FindViewById<TextView>(Resource.Id.mark_as_important_textview);
            _markAsImportantSwitch = FindViewById<AulaSwitch>(Resource.Id.mark_as_important_switch);
            RecipientAutoCompleteTextView = FindViewById<AutoCompleteControlEditor>(Resource.Id.recipient_chooser);
            RecipientResultTable = FindViewById<RecyclerView>(Resource.Id.recipient_result_recyclerview);
            MediaResultTable = FindViewById<RecyclerView>(Resource.Id.media_result_recyclerview);
            SubjectEditor = FindViewById<AulaTextView>(Resource.Id.post_subject);
            SubjectEditor.ContentDescription = "PostSubjectField";
            SubjectEditor.InputType = InputTypes.TextFlagCapSentences;
            InstitutionLayout = FindViewById<ViewGroup>(Resource.Id.institution_layout);
            InstitutionEditor = FindViewById<AulaSelectionEditor>(Resource.Id.institution_editor);
            FromDate = FindViewById<TextView>(Resource.Id.from_date);
            ToDate = FindViewById<TextView>(Resource.Id.to_date);
            MarkImportantFromDate = FindViewById<DateTimePickerEditor>(Resource.Id.mark_important_from_picker);
            MarkImportantToDate = FindViewById<DateTimePickerEditor>(Resource.Id.mark_important_to_picker);

            MarkImportantFromDate.PickerType = DateTimePickerType.Date;
            MarkImportantToDate.PickerType = DateTimePickerType.Date;

            // Both important-date pickers take today's date at creation time as their lower bound,
            // so past days cannot be picked.
            MarkImportantFromDate.MinimumDate = DateTime.Now.Date;
            MarkImportantToDate.MinimumDate = DateTime.Now.Date;

            RecipientAutoCompleteTextView.Hint = "POSTS_SEARCH_PLACEHOLDER".Translate();
            RecipientAutoCompleteTextView.ContentDescription = EditPostViewModel.SEARCH_RECIPIENTS;

            SubjectEditor.Hint = "CALENDAR_ADD_SUBJECT".Translate();


            SubjectEditor.SetHintTextColor(Microsoft.Maui.ApplicationModel.Platform.AppContext.Resources.GetColor(Resource.Color.pink_press));

            _publishTimeTextView = FindViewById<TextView>(Resource.Id.mark_as_public_textview);
            _publishTimeDatePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.public_from_picker);

            _expireTimeTextView = FindViewById<TextView>(Resource.Id.access_to_textview);
            _expireTimeDatePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.access_to_picker);
            _expireTimePeriodSelectionEditor =
                FindViewById<AulaSelectionEditor>(Resource.Id.expire_time_period_selection_editor);
            _expireTimePeriodSelectionEditor.SetDefaultBackground(AulaSelectionEditor
                .NoBorderBackgroundResourceId);

            SendBtn = FindViewById<ImageView>(Resource.Id.sendBtn);

            SendBtn.ContentDescription = EditPostViewModel.AccessSaveButtonLabel;

            // The from picker is paired with the to picker as Smaller and the to picker with the
            // from picker as Greater. The picker controls use these pairs to keep the from date
            // before the to date.
            MarkImportantFromDate.RelatedDatePickerParams = new RelatedDatePickerParams[]
            {
                new()
                {
                    RelatedDatePicker = MarkImportantToDate,
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller
                }
            };

            MarkImportantToDate.RelatedDatePickerParams = new RelatedDatePickerParams[]
            {
                new()
                {
                    RelatedDatePicker = MarkImportantFromDate,
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater
                }
            };

            LoadingOverlay = FindViewById<LoadingOverlay>(Resource.Id.loadingOverlay);

            // Recipient search has to be set up before SetupValidationSubscription, which
            // subscribes RecipientAutoCompleteTextView, and before LoadUiLogic pushes the
            // recipients into it.
            SetupRecipientView();

            AndroidAulaEditor = FindViewById<AndroidAulaEditor>(Resource.Id.post_message_editor);
            _attachmentTableResults = FindViewById<RecyclerView>(Resource.Id.file_attachment_result_recyclerview);
            // The attachment feature owns the file and media result lists. BindControlToViewModel
            // later reads its Attachments to split existing files from files still to upload.
            AndroidAulaAttachmentFeature = new AndroidAulaAttachmentFeature(this);
            AndroidAulaAttachmentFeature.SetupSelectionLists(_attachmentTableResults,
                MediaResultTable);

            AndroidAulaEditor.SetFeatures(new List<IAndroidAulaEditorFeature> { AndroidAulaAttachmentFeature });
            AndroidAulaEditor.Hint = "MESSAGE_TYPING_PLACEHOLDER".Translate();

            InitPublishAndExpireTimeSection();
        }

        private void InitPublishAndExpireTimeSection()
        {
            // Publish and expire pickers both choose date and time, stepping in 15-minute
            // intervals.
            _publishTimeDatePicker.PickerType = _expireTimeDatePicker.PickerType = DateTimePickerType.DateTime;

            _publishTimeDatePicker.CustomMinuteInterval = _expireTimeDatePicker.CustomMinuteInterval = 15;

            // The lower bounds come from the view model. OnPublishTimeChanged recomputes the
            // expire bound after each publish change.
            _publishTimeDatePicker.MinimumDate = EditPostViewModel.PublishAtMinimumDate;
            _expireTimeDatePicker.MinimumDate = EditPostViewModel.ExpireAtMinimumDate;

            // The expire picker is tied to the publish picker as GreaterThanOrEqual with a
            // MinuteDifference of 15, matching the 15-minute interval used by both pickers.
            _expireTimeDatePicker.RelatedDatePickerParams = new RelatedDatePickerParams[]
            {
                new()
                {
                    RelatedDatePicker = _publishTimeDatePicker,
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.GreaterThanOrEqual,
                    MinuteDifference = 15
                },
            };
        }

        /// <summary>
        /// Any change in the recipient selection runs BindControlToViewModel, which copies every
        /// control into the view model, not just the recipients.
        /// </summary>
        public Task OnSelectionResultChanged(IEnumerable<IControlWithText> selectedData)
        {
            BindControlToViewModel();
            return Task.CompletedTask;
        }

        private void OnClearRecipientsSelectionList(object sender, EventArgs e)
        {
            // The view model's list is emptied and then pushed back, so the control and the view
            // model both end up with no recipients.
            EditPostViewModel.Recipients.Clear();
            RecipientAutoCompleteTextView.SetSelectedData(EditPostViewModel.Recipients);
        }

        private void OnMarkAsImportantCheckChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OnImportantSelectedChanged(e.IsChecked);
        }

        private void SetupValidationSubscription()
        {
            // Ties each control to the view-model property whose validation it reflects: Subject,
            // Content and IsAnyRecipientChosen. The calls below give each control the layout that
            // shows its error text.
            EditPostViewModel.ControlValidationManager.SubscribeValidation(
                SubjectEditor, nameof(EditPostViewModel.Subject));
            EditPostViewModel.ControlValidationManager.SubscribeValidation(
                AndroidAulaEditor, nameof(EditPostViewModel.Content));
            EditPostViewModel.ControlValidationManager.SubscribeValidation(
                RecipientAutoCompleteTextView, nameof(EditPostViewModel.IsAnyRecipientChosen));


            AndroidAulaEditor.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(
                Resource.Id.post_message_editor_validation));
            RecipientAutoCompleteTextView.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(
                Resource.Id.recipient_chooser_validation));
            SubjectEditor.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(
                Resource.Id.post_subject_validation));
        }

        private void SetupRecipientView()
        {
            // The search view model is built from EditPostViewModel's current state. This is why
            // OnInstitutionChanged calls this method again after it sets a new institution.
            var searchRecipientsAutoCompleteControlSelectionPageViewModel =
                EditPostViewModel.GetSearchRecipientSelectionPageViewModel();

            RecipientAutoCompleteTextView.SetupControl(
                searchRecipientsAutoCompleteControlSelectionPageViewModel,
                new SearchRecipientAutoCompleteControlSelectionDelegate(
                    searchRecipientsAutoCompleteControlSelectionPageViewModel),
                RecipientResultTable,
                new SearchRecipientAutoCompleteControlResultTableDelegate(this)
            );
        }

        private Task OnInstitutionChanged(ISelection selectedItem)
        {
            // oldInstitution holds the selection the editor now shows, and newInstitution holds
            // the view model's previous value. The method does nothing when the editor has no
            // InstitutionViewModel selected or the value is unchanged.
            var oldInstitution = InstitutionEditor.SelectedItem as InstitutionViewModel;
            var newInstitution = EditPostViewModel.Institution;

            if (oldInstitution == null || oldInstitution == newInstitution)
            {
                return Task.CompletedTask;
            }

            EditPostViewModel.Institution = oldInstitution;

            // Switching institution discards all attachments and points tagging at the chosen
            // institution's code.
            AndroidAulaAttachmentFeature.SetupData(new List<AulaFileResultViewModel>());
            AndroidAulaAttachmentFeature.SetInstitutionCodeForTagging(oldInstitution.InstitutionCode);

            // Recipients are reset only outside the group dashboard. There, the search is rebuilt
            // for the new institution and the selected recipients are cleared.
            if (!GroupManager.Instance.IsInGroupDashboard)
            {
                SetupRecipientView();

                EditPostViewModel.Recipients.Clear();
                RecipientAutoCompleteTextView.SetSelectedData(EditPostViewModel.Recipients);
            }

            return Task.CompletedTask;
        }


        private void InitTexts()
        {
            // A non-zero PostId means an existing post: a check icon and the edit heading. A null
            // or zero PostId shows the post icon and the create heading.
            if (EditPostViewModel != null && EditPostViewModel.PostId.GetValueOrDefault() != 0 &&
                EditPostViewModel.PostId != null)
            {
                SendBtn.SetImageResource(Resource.Drawable.ic_check_pink);
                PageTitle.Text = "POSTS_MENU_LABEL_EDIT_POST".Translate().ToUpper();
            }
            else
            {
                SendBtn.SetImageResource(Resource.Drawable.ic_post);
                PageTitle.Text = "POSTS_CREATE_LABEL_HEADING".Translate().ToUpper();
            }

            FindViewById<TextView>(Resource.Id.recipients_label).Text = "MESSAGE_LABEL_TO".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.subject_label).Text = "POSTS_CREATE_LABEL_TITLE".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.subject_label).ContentDescription =
                "POSTS_CREATE_LABEL_TITLE".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.attachment_label).Text = "MESSAGE_CONTENT".Translate().ToUpper();
            FindViewById<TextView>(Resource.Id.post_institutions_label).Text =
                "POSTS_CREATE_LABEL_INSTITUTION".Translate().ToUpper();
            FromDate.Text = "POSTS_CREATE_DATE_FROM".Translate();
            ToDate.Text = "POSTS_CREATE_DATE_TO".Translate();


            _markAsImportantTextView.Text = EditPostViewModel.MARK_AS_IMPORTANT_TEXT;
            _markAsImportantSwitch.ContentDescription = EditPostViewModel.POST_HIGH_PRIORITY;

            _markAllowCommentTextView.Text = EditPostViewModel.MARK_ALLOW_COMMENT_TEXT;
            _markAllowCommentSwitch.ContentDescription = EditPostViewModel.MARK_ALLOW_COMMENT_TEXT;


            _publishTimeTextView.Text = EditPostViewModel.PUBLISH_TIME_TEXT;
            _expireTimeTextView.Text = EditPostViewModel.EXPIRE_TIME_TEXT;

            _expireTimePeriodSelectionEditor.PageTitle = EditPostViewModel.SELECT_PERIOD_TEXT;
        }

        private async void OnMarkAllowCommentChanged(object sender, CompoundButton.CheckedChangeEventArgs checkedChangeEventArgs)
        {
            await EditPostViewModel.OnAllowCommentChanged(_markAllowCommentSwitch.Checked);
        }

        private void LoadUiLogic()
        {
            // If the profile's institution has a communication block, sending is disabled and the
            // draft key is dropped so OnPause saves nothing. None of the controls below are
            // filled.
            if (ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock)
            {
                SendBtn.Enabled = false;
                DraftPostSaveKey = null;
                return;
            }

            var institutionProfiles = EditPostViewModel.InstitutionProfilesThatCanCreatePosts;
            // The institution row is hidden when the view model says not to show it or there is at
            // most one institution profile. For example, a single profile hides it even when
            // ShouldShowInstitutionEditor is true. The source and selection are still set, so
            // BindControlToViewModel can read the institution.
            if (!EditPostViewModel.Utils.ShouldShowInstitutionEditor ||
                institutionProfiles.Count <= 1)
            {
                InstitutionLayout.Visibility = ViewStates.Gone;
            }

            InstitutionEditor.SetSource(institutionProfiles);
            InstitutionEditor.SetSelectedItemAsync(EditPostViewModel.Institution, false);

            // An existing post being modified keeps its institution.
            InstitutionEditor.Enabled = !EditPostViewModel.IsModifyingPost;
            RecipientAutoCompleteTextView.Visibility = EditPostViewModel.AllowToChooseRecipient
                ? ViewStates.Visible
                : ViewStates.Gone;

            SubjectEditor.Text = EditPostViewModel.Subject;


            if (!string.IsNullOrEmpty(EditPostViewModel.Content))
            {
                // The stored HTML content is stripped to plain text for the editor.
                // BindControlToViewModel converts newlines back with HtmlUtils.FormatNewLine.
                AndroidAulaEditor.EditText.Text = HtmlUtils.StripHtml(EditPostViewModel.Content, false);
            }


            _publishTimeDatePicker.DateTime = EditPostViewModel.PublishAt;
            _expireTimeDatePicker.DateTime = EditPostViewModel.ExpireAt;
            // Whether the publish time may still be changed is decided by the view model.
            _publishTimeDatePicker.Enabled = EditPostViewModel.ShouldEnablePublishAtDatePicker;

            _expireTimePeriodSelectionEditor.SetSource(EditPostViewModel.AvailableTimePeriods);
            _expireTimePeriodSelectionEditor.SetSelectedItemAsync(EditPostViewModel.SelectedTimePeriod, false)
                .ConfigureAwait(false);

            _markAsImportantSwitch.Checked = EditPostViewModel.IsImportant;

            // AttachEvents has already run, so if Checked changes here, Android raises
            // CheckedChange and OnMarkAllowCommentChanged passes the value on to the view model.
            _markAllowCommentSwitch.Checked = EditPostViewModel.AllowComment;

            // Called directly because CheckedChange fires only when the value changes, so the
            // important form's visibility is set even when the switch stays unchecked. The dates
            // are assigned afterwards, so the clearing inside it does not overwrite the stored
            // dates.
            OnImportantSelectedChanged(EditPostViewModel.IsImportant);
            MarkImportantFromDate.DateTime = EditPostViewModel.ImportantFromDate;
            MarkImportantToDate.DateTime = EditPostViewModel.ImportantToDate;

            AndroidAulaAttachmentFeature.SetupData(EditPostViewModel.Attachments);
            // Attachments are tagged with the view model's institution code, the same value
            // GetSelectedInstitutionCodeForFilter returns.
            AndroidAulaAttachmentFeature.SetInstitutionCodeForTagging(EditPostViewModel.InstitutionCode);

            RecipientAutoCompleteTextView.SetSelectedData(EditPostViewModel.Recipients);

            _markAsImportantLinearLayout.Visibility = EditPostViewModel.ShouldShowMarkAsImportantCheckBox
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        private void OnPublishTimeChanged()
        {
            // A new publish time updates the view model first, because ExpireAtMinimumDate and
            // GetEndDateTimeFromTimePeriod are read from it immediately after. If a period is
            // selected, the expire time moves with the publish time.
            EditPostViewModel.PublishAt = _publishTimeDatePicker.DateTime.Value;
            _expireTimeDatePicker.MinimumDate = EditPostViewModel.ExpireAtMinimumDate;

            if (EditPostViewModel.SelectedTimePeriod.Period is not TimePeriod.None)
            {
                var expireDateTime = EditPostViewModel.GetEndDateTimeFromTimePeriod();
                _expireTimeDatePicker.DateTime = expireDateTime;
            }
        }

        /// <summary>
        /// The overlay is shown while the controls are copied into the view model and the request
        /// runs, then hidden.
        /// </summary>
        private async Task SendCreatePost(object sender, EventArgs e)
        {
            StartLoading();
            BindControlToViewModel();
            await SendRequest();
            StopLoading();
        }

        private void StopLoading()
        {
            LoadingOverlay.StopLoading();
        }

        private void StartLoading()
        {
            LoadingOverlay.StartLoading();
        }

        private async Task SendRequest()
        {
            // The draft key goes with the request, and the processing delegate reports progress
            // through the same LoadingOverlay.
            var requestResult = await EditPostViewModel.SendRequest(DraftPostSaveKey,
                new AndroidCommonProcessingDelegate(LoadingOverlay));

            // If ServiceOperationUtils reports that the activity should not continue after the
            // await, the result is ignored.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            if (requestResult.Success)
            {
                // The key is cleared before Finish because finishing triggers OnPause. With the
                // key still set, SavePostAsDraft would store the post just sent as a draft again.
                DraftPostSaveKey = null;
                Finish();
            }
        }

        private void BindControlToViewModel()
        {
            // This is the one place where control values reach the view model, used before
            // sending, on recipient changes and before saving a draft.
            var editorFileResult = AndroidAulaAttachmentFeature.Attachments;
            EditPostViewModel.Subject = SubjectEditor.Text;
            // Only entries of type ISearchRecipientCellData are kept from the control's selection.
            EditPostViewModel.Recipients = RecipientAutoCompleteTextView.GetSelectedData().OfType<ISearchRecipientCellData>().ToList();
            var editorText = AndroidAulaEditor.EditText.Text;
            // Null editor text stays null. Otherwise newlines are converted with
            // HtmlUtils.FormatNewLine, the reverse of the stripping done in LoadUiLogic.
            EditPostViewModel.Content = editorText == null ? null : HtmlUtils.FormatNewLine(editorText);
            EditPostViewModel.ImportantFromDate = MarkImportantFromDate.DateTime;
            EditPostViewModel.ImportantToDate = MarkImportantToDate.DateTime;
            EditPostViewModel.Institution = InstitutionEditor.SelectedItem as InstitutionViewModel;
            EditPostViewModel.IsImportant = _markAsImportantSwitch.Checked;
            // Files are split: already stored attachments go to Attachments, and new ones go to
            // UploadFiles.
            EditPostViewModel.Attachments = editorFileResult.ExistingAttachments;
            EditPostViewModel.UploadFiles = editorFileResult.ToBeUploadedAttachments;
            EditPostViewModel.AllowComment = _markAllowCommentSwitch.Checked;
            EditPostViewModel.PublishAt = _publishTimeDatePicker.DateTime.Value;
            EditPostViewModel.ExpireAt = _expireTimeDatePicker.DateTime.Value;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Each time the screen leaves the foreground, the current form is stored as a draft,
            // but only when a draft key is set.
            SavePostAsDraft();
        }

        private void OnImportantSelectedChanged(bool isSelected)
        {
            // The important form is shown only while the switch is on. Turning it off resets both
            // dates to default, so BindControlToViewModel then copies default dates into the view
            // model.
            FindViewById<ViewGroup>(Resource.Id.mark_as_important_form).Visibility =
                isSelected ? ViewStates.Visible : ViewStates.Gone;

            if (!isSelected)
            {
                MarkImportantFromDate.DateTime = default;
                MarkImportantToDate.DateTime = default;
            }
        }

        private void SavePostAsDraft()
        {
            if (!string.IsNullOrEmpty(DraftPostSaveKey))
            {
                // Controls are copied into the view model first, so the saved draft holds what is
                // on screen.
                BindControlToViewModel();
                PostDraftManager.SaveDraft(DraftPostSaveKey, EditPostViewModel);
            }
        }


        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            // Since configuration changes do not recreate the activity, both attachment lists are
            // invalidated to redraw for the new configuration.
            base.OnConfigurationChanged(newConfig);
            _attachmentTableResults.Invalidate();
            MediaResultTable.Invalidate();
        }

        /// <summary>
        /// Serves IMustSelectInstitutionCodeForFilter with the institution code currently held by
        /// the view model.
        /// </summary>
        public string GetSelectedInstitutionCodeForFilter()
        {
            return EditPostViewModel.InstitutionCode;
        }
    }
}
