// ReSharper disable once RedundantUsingDirective

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using TellaRa.Configuration;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Droid.Activities.Calendar.Event.Overlapping;
using TellaRa.Droid.Activities.Calendar.MyCalendar;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.CustomViews.LinkRenderingView;
using TellaRa.Droid.CustomViews.MoreOptions;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using static TellaRa.Droid.Utils.ViewExtension;
using TellaRa.Droid.ViewModels.Calendar;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.MoreOptionsDropdown;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using Google.Android.Material.Button;
using I18NPortable;
using Newtonsoft.Json;
using DividerItemDecoration = AndroidX.RecyclerView.Widget.DividerItemDecoration;
using View = Android.Views.View;
using Environment = System.Environment;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Screen for one conversation meeting. It shows the meeting's details, participants and
    /// attachments, and lets the user pick, change or remove a time slot, delete or edit the
    /// meeting, and send reminders. It handles the listed configuration changes itself, so rotation
    /// and keyboard changes do not recreate it, and Exported = false keeps other apps from
    /// launching it. It passes itself to ViewAttachmentControl as the attachment delegate.
    /// </summary>
    [Activity(
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout,
    Theme = "@style/AulaDetailsPageMaterialTheme",
    WindowSoftInputMode = SoftInput.StateHidden,
    Exported = false)]
    public class RespondConversationMeetingActivity : AulaBaseAppCompatActivity, ViewAttachmentControl.IViewAttachmentDelegate
    {
        //toolbar
        private RelativeLayout _rlRootView;
        /// <summary>
        /// Support action bar. CreateToolbar installs it with the built-in title hidden, and
        /// _tvToolbarTitle shows the title instead.
        /// </summary>
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _tvToolbarTitle;
        private Button _toolbarMoreOptionsButton;
        /// <summary>
        /// Container for the more-options dropdown.
        /// ToggleToolbarMoreOptionDropdownAndGreyAreaVisibility opens and closes it together with
        /// _rvToolbarMoreOptionsDropdown and _toolbarGreyArea, so all three always share one
        /// visibility.
        /// </summary>
        private LinearLayout _llToolbarMoreOptionsDropdown;
        private RecyclerView _rvToolbarMoreOptionsDropdown;
        /// <summary>
        /// Created on the first BindToolbarMoreOptionsData call and refreshed with UpdateCellItems
        /// on every later fetch.
        /// </summary>
        private MoreOptionsDropdownAdapter _toolbarMoreOptionsDropdownAdapter;
        /// <summary>
        /// Overlay shown while the dropdown is open. Tapping it closes the dropdown, and it carries
        /// the close-menu accessibility text.
        /// </summary>
        private View _toolbarGreyArea;

        private LinearLayout _contentContainer;
        /// <summary>
        /// Hidden in CreateContainerScrollView and shown only after the first
        /// FetchDataAndBindToViews, so the screen never shows empty placeholder views.
        /// </summary>
        private NestedScrollView _scvMeetingContainer;
        //info section
        private TextView _tvMeetingTitle;
        private TextView _tvMeetingDate;
        private TextView _tvMeetingResponseDeadline;
        private TextView _tvMeetingLocation;
        private TextView _tvMeetingCreator;
        private TextView _tvMeetingCoCreator;
        private LinearLayout _llMeetingRegardingChild;
        private AulaImageAbbreviation _ivMeetingRegardingChild;
        private TextView _tvMeetingRegardingChild;
        //participant section
        private TextView _tvMeetingInvitees;
        private LinearLayout _sendReminderButtonContainer;
        private Button _sendReminderButton;
        private TooltipButton _sendReminderTooltip;
        private RecipientsGroupTextView _tvMeetingAcceptedInvitees;
        private RecipientsGroupTextView _tvMeetingNotRespondedInvitees;
        private WarningInfoView _lastTimeReminderWasSentWarningInfo;
        private WarningInfoView _notEnoughTimeSlotForAllWarningInfo;
        //description and attachment setion
        private CustomViews.AulaTextWebView.AulaTextWebView _tvMeetingDescription;
        private TextView _tvShowMoreAttachment;
        private TextView _tvAttachment;
        /// <summary>
        /// Its final visibility is set by BindDescriptionAndAttachmentsSectionData from whether any
        /// non-media attachments exist.
        /// </summary>
        private LinearLayout _attachmentLayout;
        /// <summary>
        /// Time slot list. It stays hidden until SetupBottomButtonsAndTimeslotsVisibility,
        /// OnChangeTimeClick or a rebind decides otherwise from the view model's timeslot-picker
        /// flag.
        /// </summary>
        public RecyclerView _rcvTimeSlot;
        private MediaThumbnailControl _mediaThumbnailControl;
        private LinkRenderingView _linkRenderingView;
        private ProgressBar _pbLoading;
        private ViewAttachmentControl _viewAttachmentControl;
        private RecyclerView _attachmentRecyclerView;
        private MaterialButton _changeTimeBtn;
        private MaterialButton _deleteBtn;

        /// <summary>
        /// Per-instance copy of the static _overlappingActivityStatic, taken in OnCreate.
        /// OnDeleteMeetingClick uses it to tell that screen to leave its overlapping details.
        /// </summary>
        OverlappingActivity _overlappingActivity;
        /// <summary>
        /// Static, so every instance of this activity shares the same half-second helper.
        /// OnBackButtonPressed runs its logic through this helper's Run.
        /// </summary>
        private static readonly HandlingStressClickHelper _backButtonStressHandler = new HandlingStressClickHelper(TimeSpan.FromSeconds(0.5));
        /// <summary>
        /// Declared as the single-participant type but may hold the multiple-participants subclass.
        /// The choice is made only once, when the adapter is first created.
        /// </summary>
        private SingleParticipantTimeSlotAdapter _responseTimeSlotAdapter;
        private OutOfBoundCatchingLinearLayoutManager _mLayoutManager;
        private ConversationMeetingUpdateInput _conversationMeetingUpdateInput;
        /// <summary>
        /// Starts as an empty view model so IsEditTimesMode and the other flags can be read before
        /// the first fetch. Each fetch replaces it and carries IsEditTimesMode over.
        /// </summary>
        private RespondConversationMeetingViewModel _respondConversationMeetingViewModel = new RespondConversationMeetingViewModel();
        private BackButtonPressedHandler _backHandler;

        /// <summary>
        /// Intent extra key. Its value is the JSON form of the ConversationMeetingUpdateInput.
        /// </summary>
        private const string KEY_OBJECT_COMMUNICATION_EVENT_REQUEST = "KEY_OBJECT_COMMUNICATION_EVENT_REQUEST";
        /// <summary>
        /// Static handoff slot. NewIntent writes the OverlappingActivity here because an activity
        /// object cannot travel in an Intent, and OnCreate reads it back. The slot is shared, so
        /// the most recent NewIntent call decides what the next created instance receives.
        /// </summary>
        private static OverlappingActivity _overlappingActivityStatic;

        /// <summary>
        /// Co-creator icon size in dp. Every other info icon uses 24 dp with 8 dp padding, so the
        /// co-creator row is drawn slightly larger with tighter spacing.
        /// </summary>
        private const int CoCreatorIconDimensions = 28;
        private const int CoCreatorIconAndTextSpacing = 6;

        /// <summary>
        /// Builds the launch intent by serializing the update input with Newtonsoft.Json. A null
        /// input becomes the JSON literal null, and OnCreate deserializes that back to null.
        /// Calling this also overwrites the static overlapping-activity slot.
        /// </summary>
        public static Intent NewIntent(Context context,
        ConversationMeetingUpdateInput conversationMeetingUpdateInput = null,
        OverlappingActivity overlappingActivity = null)
        {
            _overlappingActivityStatic = overlappingActivity;

            var retIntent = new Intent(context, typeof(RespondConversationMeetingActivity));

            retIntent.PutExtra(KEY_OBJECT_COMMUNICATION_EVENT_REQUEST, JsonConvert.SerializeObject(conversationMeetingUpdateInput));

            return retIntent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the base class's State check reports the app as destroyed, setup stops before
            // the layout, views and listeners exist. This is why OnDestroy and UnregisterListeners
            // check for null.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.Calendar_MeetingResponse_Activity);

            // Sends system back presses to OnBackButtonPressed so a back press can first leave
            // edit-times mode.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);

            // Views must be found before RegisterListeners attaches handlers to them. Data is not
            // loaded here; OnResume starts the first fetch.
            CreateViews();
            // Restores the input written by NewIntent. Its EventId is what FetchDataAndBindToViews
            // loads.
            _conversationMeetingUpdateInput = JsonConvert.DeserializeObject<ConversationMeetingUpdateInput>(Intent.GetStringExtra(KEY_OBJECT_COMMUNICATION_EVENT_REQUEST));

            RegisterListeners();

            _overlappingActivity = _overlappingActivityStatic;
        }

        protected override void OnDestroy()
        {
            // Removes the back callback and detaches all click handlers before the base teardown.
            // Each step is null-tolerant in case OnCreate returned early.
            _backHandler?.Remove();
            UnregisterListeners();
            base.OnDestroy();
        }

        /// <summary>
        /// Finds and styles every view once. The participants section must be created before
        /// CreateIconsForTextViews, because that method also puts an icon on _tvMeetingInvitees.
        /// </summary>
        private void CreateViews()
        {
            _rlRootView = FindViewById<RelativeLayout>(Resource.Id.Calendar_MeetingResponse_RootView);
            _pbLoading = FindViewById<ProgressBar>(Resource.Id.CalendarMeeting_ProgressBar);


            CreateToolbar();
            CreateContainerScrollView();
            CreateInfoSectionViews();
            CreateParticipantsSectionViews();
            CreateIconsForTextViews();
            CreateIconsForRecipientGroupTextViews();
            CreateDescriptionAndAttachmentsSectionViews();
            CreateTimeSlotsSectionViews();

            _deleteBtn = FindViewById<MaterialButton>(Resource.Id.Calendar_Meeting_DeleteBtn);
            _changeTimeBtn = FindViewById<MaterialButton>(Resource.Id.Calendar_Meeting_ChangeTimeBtn);
            // Uses a static label text, so it can be set before any meeting data exists.
            _changeTimeBtn.Text = RespondConversationMeetingViewModel.ChangeTimeText;
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.Calendar_MeetingResponse_Toolbar);
            // Gives the toolbar the blue background, makes it the support action bar and hides the
            // built-in title in favour of the custom title TextView.
            _toolbar.SetBackgroundResource(Resource.Color.Aula_Blue);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _tvToolbarTitle = (TextView)_toolbar.FindViewById(Resource.Id.Calendar_MeetingResponse_Toolbar_Title);
            _toolbarMoreOptionsButton = _toolbar.FindViewById<Button>(Resource.Id.Toolbar_MoreOptionsButton);

            _llToolbarMoreOptionsDropdown = FindViewById<LinearLayout>(Resource.Id.Calendar_MeetingResponse_MoreOptionsDropdown_Container);
            _rvToolbarMoreOptionsDropdown = _llToolbarMoreOptionsDropdown.FindViewById<RecyclerView>(Resource.Id.MoreOptionsDropdownRecyclerView);

            _toolbarGreyArea = FindViewById<View>(Resource.Id.Calendar_MeetingResponse_GreyArea);

            _tvToolbarTitle.Text = RespondConversationMeetingViewModel.AccessToolbarTitleText;
            // The same static text is used as the content description, so screen readers read the
            // title.
            _tvToolbarTitle.ContentDescription = RespondConversationMeetingViewModel.AccessToolbarTitleText;
        }

        private void CreateContainerScrollView()
        {
            _scvMeetingContainer = FindViewById<NestedScrollView>(Resource.Id.Calendar_RespondMeeting_Content_ScrollView);
            // Stays hidden until data has been bound at least once.
            Utils.Utils.SetVisibility(_scvMeetingContainer, false);
        }

        private void CreateInfoSectionViews()
        {
            _tvMeetingTitle = FindViewById<TextView>(Resource.Id.Calendar_tvMeetingTitle);
            _tvMeetingDate = FindViewById<TextView>(Resource.Id.Calendar_tvMeetingDate);
            _tvMeetingResponseDeadline = FindViewById<TextView>(Resource.Id.Calendar_tvMeetingResponseDeadline);
            _tvMeetingLocation = FindViewById<TextView>(Resource.Id.Calendar_tvMeetingLocation);
            _tvMeetingCreator = FindViewById<TextView>(Resource.Id.Calendar_tvMeetingCreator);
            _tvMeetingCoCreator = FindViewById<TextView>(Resource.Id.Calendar_tvMeetingCoCreator);
            _llMeetingRegardingChild = FindViewById<LinearLayout>(Resource.Id.Calendar_MeetingDetail_MeetingRegardings_Container);
            _ivMeetingRegardingChild = FindViewById<AulaImageAbbreviation>(Resource.Id.Calendar_MeetingDetail_MeetingChildrenAbbreviation);
            _tvMeetingRegardingChild = FindViewById<TextView>(Resource.Id.Calendar_MeetingDetail_MeetingChildren);
        }

        private void CreateParticipantsSectionViews()
        {
            _tvMeetingInvitees = FindViewById<TextView>(Resource.Id.Calendar_MeetingResponse_Invitees_Label);
            _sendReminderButtonContainer = FindViewById<LinearLayout>(Resource.Id.Calendar_MeetingResponse_SendReminderButtonContainer);
            _sendReminderButton = FindViewById<Button>(Resource.Id.Calendar_MeetingResponse_SendReminderButton);

            // Styles the reminder button like a link: bold, underlined, teal text and a
            // teal-tinted megaphone icon on its left.
            _sendReminderButton.SetTypeface(null, TypefaceStyle.Bold);
            _sendReminderButton.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_megaphone, 0, 0, 0);
            _sendReminderButton.CompoundDrawableTintList = ColorStateList.ValueOf(new Color(ContextCompat.GetColor(this, Resource.Color.AttachmentTeal)));
            _sendReminderButton.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.AttachmentTeal)));
            _sendReminderButton.PaintFlags = PaintFlags.UnderlineText | PaintFlags.AntiAlias;
            _sendReminderButton.Text = RespondConversationMeetingViewModel.SendReminderButtonText;
            _sendReminderTooltip = FindViewById<TooltipButton>(Resource.Id.Calendar_MeetingResponse_SendReminderButton_TooltipButton);
            // The tooltip next to the reminder button opens the calendar location and
            // send-reminder help URL.
            _sendReminderTooltip.Setup(AulaInfoUrls.AulaInfoCalendarLocationAndSendReminderUrl);

            _tvMeetingAcceptedInvitees = FindViewById<RecipientsGroupTextView>(Resource.Id.Calendar_MeetingResponse_AcceptedInvitees_Label);
            _tvMeetingNotRespondedInvitees = FindViewById<RecipientsGroupTextView>(Resource.Id.Calendar_MeetingResponse_NotRespondedInvitees_Label);
            _lastTimeReminderWasSentWarningInfo = FindViewById<WarningInfoView>(Resource.Id.Calendar_MeetingResponse_LastTimeReminderWasSentWarningInfo);
            // Only the last-reminder warning gets this rounded background (radius 6 in
            // ViewStyleConfig units). The not-enough-time-slots warning keeps its default style.
            _lastTimeReminderWasSentWarningInfo.StyleBackground(new ViewStyleConfig { BackgroundColorId = Resource.Color.Notification_Group_Background, CornerRadius = 6 });
            _notEnoughTimeSlotForAllWarningInfo = FindViewById<WarningInfoView>(Resource.Id.Calendar_MeetingResponse_NotEnoughTimeSlotForAllWarningInfo);
        }

        /// <summary>
        /// Gives the plain info rows their left icons at 24 by 24 dp with 8 dp padding. The
        /// co-creator row uses its own constants.
        /// </summary>
        private void CreateIconsForTextViews()
        {
            // Plain text items
            var infoTextViewList = new List<Tuple<TextView, Drawable>>
                {
                    Tuple.Create(_tvMeetingDate, GetDrawable(Resource.Drawable.widgetcalender_popup_date)),
                    Tuple.Create(_tvMeetingResponseDeadline, GetDrawable(Resource.Drawable.painting_meeting_reply_deadline_icon)),
                    Tuple.Create(_tvMeetingLocation, GetDrawable(Resource.Drawable.widgetcalender_popup_location)),
                    Tuple.Create(_tvMeetingCreator, GetDrawable(Resource.Drawable.widgetcalender_vc_pen)),
                    Tuple.Create(_tvMeetingInvitees, GetDrawable(Resource.Drawable.widgetcalender_popup_coin)),
                };

            // Each tuple pairs a TextView with the drawable that SetStyleOnInfoTextView scales and
            // attaches to it.
            infoTextViewList.ForEach(x => EventAndLessonStyleUtil.SetStyleOnInfoTextView(x, this, targetWidthInDp: 24, targetHeightInDp: 24, paddingRight: 8));
            EventAndLessonStyleUtil.SetStyleOnInfoTextView(
                Tuple.Create(_tvMeetingCoCreator, GetDrawable(Resource.Drawable.widgetcalender_popup_edit)),
                this,
                targetHeightInDp: CoCreatorIconDimensions,
                targetWidthInDp: CoCreatorIconDimensions,
                paddingRight: CoCreatorIconAndTextSpacing);
        }

        /// <summary>
        /// Gives the accepted and not-responded recipient rows their start icons (checkmarks and
        /// cancel) and calls SetArrowPlacement(false) on each.
        /// </summary>
        private void CreateIconsForRecipientGroupTextViews()
        {
            // More advanced text items
            var infoRecipientsGroupTextViewList = new List<Tuple<RecipientsGroupTextView, Drawable>>
                {
                    Tuple.Create(_tvMeetingAcceptedInvitees, GetDrawable(Resource.Drawable.widgetcalender_popup_checkmarks)),
                    Tuple.Create(_tvMeetingNotRespondedInvitees, GetDrawable(Resource.Drawable.widgetcalender_popup_cancel)),
                };

            infoRecipientsGroupTextViewList.ForEach(x =>
            {
                // Deconstructs the System.Tuple into its view and drawable.
                var (view, drawable) = x;
                view.SetStartIcon(drawable);
                view.SetArrowPlacement(false);
            });
        }
        /// <summary>
        /// Finds the description web view, link preview, attachment list and media thumbnails. It
        /// also wires the ViewAttachmentControl to the attachment RecyclerView with this activity
        /// as its delegate.
        /// </summary>
        private void CreateDescriptionAndAttachmentsSectionViews()
        {
            _tvMeetingDescription = FindViewById<CustomViews.AulaTextWebView.AulaTextWebView>(Resource.Id.Calendar_MeetingResponse_Description_AulaTextWebView);
            // Sets the web view's background to white.
            _tvMeetingDescription.SetWebBackgroundColor(ColorUtils.GetColor(this, Resource.Color.White));
            _attachmentLayout = FindViewById<LinearLayout>(Resource.Id.attachment_layout);
            _tvAttachment = FindViewById<TextView>(Resource.Id.tvEventAttachment);
            _tvShowMoreAttachment = FindViewById<TextView>(Resource.Id.tvShowMoreAttachment);
            _attachmentRecyclerView = FindViewById<RecyclerView>(Resource.Id.recycleview_view_attachment);
            _mediaThumbnailControl = FindViewById<MediaThumbnailControl>(Resource.Id.mtc_MediaThumbnail);
            _linkRenderingView = FindViewById<LinkRenderingView>(Resource.Id.LinkRenderingView);

            _viewAttachmentControl = new ViewAttachmentControl(context: this, delegateView: this);
            _viewAttachmentControl.SetupRecycleView(this._attachmentRecyclerView);

            _tvAttachment.Text = RespondConversationMeetingViewModel.FileAttachmentLabelText;
        }

        /// <summary>
        /// Sets up the time slot list with a vertical layout manager and a custom divider drawable
        /// between rows. The list starts hidden.
        /// </summary>
        private void CreateTimeSlotsSectionViews()
        {
            _rcvTimeSlot = FindViewById<RecyclerView>(Resource.Id.rcv_response_time_slot);
            _mLayoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
            _rcvTimeSlot.SetLayoutManager(_mLayoutManager);
            var dividerItemDecoration = new DividerItemDecoration(this, DividerItemDecoration.Vertical);
            var dividerDrawable = Resources.GetDrawable(Resource.Drawable.time_slot_divider);
            dividerItemDecoration.Drawable = dividerDrawable;
            _rcvTimeSlot.AddItemDecoration(dividerItemDecoration);
            Utils.Utils.SetVisibility(_rcvTimeSlot, false);
        }

        /// <summary>
        /// Loads the meeting by EventId and rebinds every section. It runs on each OnResume and
        /// after a successful time slot deletion. The finally block hides the spinner even when the
        /// fetch or a bind step throws; the exception is still passed on to the caller.
        /// </summary>
        public async Task FetchDataAndBindToViews()
        {
            try
            {
                StartLoading();

                // Every call fetches again, so a resume after editing or sending a reminder shows
                // fresh server data.
                var conversationMeetingViewModel = await ConversationMeetingViewModel.GetById(_conversationMeetingUpdateInput.EventId);

                // When no meeting comes back, every bind step is skipped, but the content
                // container is still made visible below.
                if (conversationMeetingViewModel is not null)
                {
                    // Picks the profile to check responses for. It prefers the explicit
                    // InstitutionProfileToCheckOn, then falls back to the related child profile of
                    // the notification that opened the screen. When neither is set, it is null.
                    var institutionProfileToCheckOn = _conversationMeetingUpdateInput.InstitutionProfileToCheckOn
                                                      ?? _conversationMeetingUpdateInput.NotificationCalendarViewModel?.RelatedChildInstitutionProfileId
                                                      ?? null;
                    // Replaces the view model on every fetch. IsEditTimesMode is copied from the
                    // previous instance, so a reload during a time change (for example after
                    // deleting a slot) keeps the edit layout instead of jumping back.
                    _respondConversationMeetingViewModel = new RespondConversationMeetingViewModel(conversationMeetingViewModel, institutionProfileToCheckOn, _conversationMeetingUpdateInput.IsFromResourceCalendar)
                    {
                        IsEditTimesMode = _respondConversationMeetingViewModel.IsEditTimesMode
                    };

                    // Binding order matters only at the end:
                    // SetupBottomButtonsAndTimeslotsVisibility runs last and decides the final
                    // visibility of the time slot list, overriding anything set earlier.
                    BindToolbarMoreOptionsData();
                    BindInfoSectionData();
                    BindParticipantsSectionData();
                    BindLastTimeReminderWasSentWarningInfo();
                    BindNotEnoughTimeSlotsForAllWarningInfo();
                    BindDescriptionAndAttachmentsSectionData();
                    BindResponseTimeSlotLists();
                    SetupBottomButtonsAndTimeslotsVisibility();
                }

                // Shown on every completed fetch, including when the meeting could not be loaded.
                Utils.Utils.SetVisibility(_scvMeetingContainer, true);
            }
            finally
            {
                StopLoading();
            }
        }

        /// <summary>
        /// The adapter class is chosen only when the adapter is first created. Later fetches keep
        /// the same adapter and only give it the new view model, so a later change in
        /// ShouldShowMultipleParticipantsPerTimeSlotItem does not switch the adapter.
        /// </summary>
        private void BindResponseTimeSlotLists()
        {
            if (_responseTimeSlotAdapter == null)
            {
                _responseTimeSlotAdapter = _respondConversationMeetingViewModel.ShouldShowMultipleParticipantsPerTimeSlotItem
                    ? new ResponseTimeSlotAsEmployeeWithMultipleParticipantsAdapter(this, _respondConversationMeetingViewModel)
                    : new SingleParticipantTimeSlotAdapter(this);

                _rcvTimeSlot.SetAdapter(_responseTimeSlotAdapter);
            }

            // After this assignment the adapter's view model is the same instance as
            // _respondConversationMeetingViewModel, so the next line writes the sorted slots into
            // that model's own conversation meeting.
            _responseTimeSlotAdapter.RespondConversationMeetingViewModel = _respondConversationMeetingViewModel;

            // We need to use this viewmodel, because it depend on if IsEditTimesMode, in order to
            // show the correct data in the schedule picker
            _responseTimeSlotAdapter.RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots = _respondConversationMeetingViewModel.OrderedTimeSlotsListByStartDate;
            // Redraws every row, because both the view model and the slot list may have changed.
            _responseTimeSlotAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Shows the more-options button only when edit and delete are allowed. It then turns the
        /// view model's options into dropdown rows with a title and a tinted icon.
        /// </summary>
        private void BindToolbarMoreOptionsData()
        {
            Utils.Utils.SetVisibility(_toolbarMoreOptionsButton, _respondConversationMeetingViewModel.ShouldShowEditAndDeleteButtons);

            var moreOptionsList = _respondConversationMeetingViewModel.GetMoreOptions().Select(x => new MoreOptionsDropDownItemViewModel()
            {
                Title = x.Text,
                ImageResource = GetMoreOptionsImageResource(x)
            }).ToList();

            // The first bind creates the adapter and its vertical layout manager. Later binds only
            // swap the items, so the selection callback stays in place.
            if (_toolbarMoreOptionsDropdownAdapter is null)
            {
                _toolbarMoreOptionsDropdownAdapter = new MoreOptionsDropdownAdapter(OnToolbarMoreOptionSelected, moreOptionsList, true);
                _rvToolbarMoreOptionsDropdown.SetAdapter(_toolbarMoreOptionsDropdownAdapter);

                var mDropdownLayoutManager = new OutOfBoundCatchingLinearLayoutManager(context: this, LinearLayoutManager.Vertical, false);
                _rvToolbarMoreOptionsDropdown.SetLayoutManager(mDropdownLayoutManager);
            }
            else
            {
                _toolbarMoreOptionsDropdownAdapter.UpdateCellItems(moreOptionsList);
            }
        }

        /// <summary>
        /// Maps Edit to the pencil icon and Delete to the trash icon, and any other option to
        /// resource id 0. The drawable found is tinted Aula blue; the ?. returns null without
        /// tinting when no drawable comes back.
        /// </summary>
        private Drawable GetMoreOptionsImageResource(SimpleDropdownPickerModel<SimpleDropdownOption> option)
        {
            var imageResourceId = option.Data switch
            {
                SimpleDropdownOption.Edit => Resource.Drawable.ic_create,
                SimpleDropdownOption.Delete => Resource.Drawable.widgetcalender_trash,
                _ => 0
            };

            var drawable = ContextCompat.GetDrawable(this, imageResourceId);

            return drawable?.WithTintColor(Resource.Color.Aula_Blue, this);
        }

        /// <summary>
        /// Closes the dropdown first, then looks up the tapped option by position. It calls
        /// GetMoreOptions again, so it expects that list to have the same order as when the
        /// dropdown was bound.
        /// </summary>
        private void OnToolbarMoreOptionSelected(int index)
        {
            ToggleToolbarMoreOptionDropdownAndGreyAreaVisibility();

            switch (_respondConversationMeetingViewModel.GetMoreOptions()[index].Data)
            {
                case SimpleDropdownOption.Edit:
                    EditOptionSelectedHandler();
                    break;
                case SimpleDropdownOption.Delete:
                    DeleteOptionSelectedHandler();
                    break;
            }
        }
        /// <summary>
        /// When the description holds HTML, a warning dialog is shown first (its text is built from
        /// translated keys), and only its confirm button's Click goes on to the edit flow. A
        /// plain-text description goes straight to editing.
        /// </summary>
        private void EditOptionSelectedHandler()
        {
            if (_respondConversationMeetingViewModel.ConversationMeetingViewModel.Description.IsContainingHtml())
            {
                var customDialog = new CustomDialog(this, "WARNING_MODAL".Translate(), $"{"CONFIRM_MESSAGE_REMOVED_STYLE_MEETING".Translate()}{Environment.NewLine}{"CONFIRM_MESSAGE_REMOVED_STYLE_QUESTION".Translate()}", "YES".Translate(), null, "CANCEL".Translate());
                customDialog.Show();
                // The handler is attached after Show and calls GotoEditCommunicationEvent, which
                // checks again whether the meeting is editable.
                customDialog.ConfirmBtn.Click += (_, _) => GotoEditCommunicationEvent();
            }
            else
            {
                GotoEditCommunicationEvent();
            }
        }

        /// <summary>
        /// Full update rights get a confirmation dialog whose confirm button deletes the meeting.
        /// Partial rights ask the view model's ShouldContinueDeletingIfUpdatingPartially instead
        /// and, if it returns true, delete directly without that dialog. With neither right,
        /// nothing happens.
        /// </summary>
        private async void DeleteOptionSelectedHandler()
        {
            if (_respondConversationMeetingViewModel.AllowToUpdate)
            {
                var customDialog = new CustomDialog(this, _respondConversationMeetingViewModel.GetDeleteMeetingConfirmBoxText());
                customDialog.Show();

                customDialog.ConfirmBtn.Click += OnDeleteMeetingClick;
            }
            else if (_respondConversationMeetingViewModel.AllowToPartialUpdate)
            {
                var shouldContinueDeleting = await _respondConversationMeetingViewModel.ShouldContinueDeletingIfUpdatingPartially();

                if (!shouldContinueDeleting)
                {
                    return;
                }

                // Called directly with a null sender, because OnDeleteMeetingClick does not use
                // its arguments.
                OnDeleteMeetingClick(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Builds an edit view model from the current meeting and opens the edit screen only when
        /// CheckIfEditable returns true. When this screen resumes afterwards, it reloads through
        /// OnResume.
        /// </summary>
        private async void GotoEditCommunicationEvent()
        {
            var editVm = new EditConversationMeetingViewModel(_respondConversationMeetingViewModel.ConversationMeetingViewModel);
            var shouldContinue = await editVm.CheckIfEditable();

            if (!shouldContinue)
            {
                return;
            }

            StartActivity(EditMeetingActivity.NewIntent(this, editVm));
        }

        /// <summary>
        /// Fills the title, date, deadline, location, creator, co-creator and regarding-child rows.
        /// Each row's visibility comes from its own view model flag.
        /// </summary>
        private void BindInfoSectionData()
        {
            _tvMeetingTitle.Text = _respondConversationMeetingViewModel.MeetingTitle;
            Utils.Utils.SetVisibility(_tvMeetingDate, _respondConversationMeetingViewModel.AllowShowEventDateOccur);
            _tvMeetingDate.Text = _respondConversationMeetingViewModel.MeetingDateTimeString;
            Utils.Utils.SetVisibility(_tvMeetingResponseDeadline, _respondConversationMeetingViewModel.ShouldShowResponseDeadline);
            _tvMeetingResponseDeadline.Text = _respondConversationMeetingViewModel.DeadlineDateString;
            // The deadline is shown in Aula_Red for administrators and in the HexFF993333 colour
            // for others. Despite its name, redAulaColor holds whichever of the two was chosen.
            var deadlineColorId = _respondConversationMeetingViewModel.ViewAsAdministrator ? Resource.Color.Aula_Red : Resource.Color.HexFF993333;
            var redAulaColor = ColorUtils.GetColor(this, deadlineColorId);
            // GetCompoundDrawables returns four entries in left, top, right, bottom order, so
            // indices 0 to 3 below keep each icon in its place. Empty entries stay null through
            // the ?. tint call.
            var currentDrawables = _tvMeetingResponseDeadline.GetCompoundDrawables().ToList();
            currentDrawables = currentDrawables.Select(x => x?.WithTintColor(deadlineColorId, this)).ToList();
            _tvMeetingResponseDeadline.SetCompoundDrawables(currentDrawables[0], currentDrawables[1], currentDrawables[2], currentDrawables[3]);
            _tvMeetingResponseDeadline.SetTextColor(redAulaColor);

            Utils.Utils.SetVisibility(_tvMeetingLocation, _respondConversationMeetingViewModel.ShouldShowMeetingLocation);
            _tvMeetingLocation.Text = _respondConversationMeetingViewModel.MeetingLocationString;
            _tvMeetingLocation.ContentDescription = _respondConversationMeetingViewModel.MeetingLocationStringAccessibility;

            _tvMeetingCreator.Text = _respondConversationMeetingViewModel.CreatorText;
            Utils.Utils.SetVisibility(_tvMeetingCoCreator, _respondConversationMeetingViewModel.ShouldShowCoCreators);
            _tvMeetingCoCreator.Text = _respondConversationMeetingViewModel.CoCreatorText;

            // The regarding-child row shows a profile image or initials plus the children text
            // only when the view model allows it; otherwise the whole container is hidden.
            if (_respondConversationMeetingViewModel.AllowShowRegarding)
            {
                Utils.Utils.SetVisibility(_llMeetingRegardingChild, true);
                _ivMeetingRegardingChild.SetProfileImageOrInitials(_respondConversationMeetingViewModel.RegardingChildrenImageViewModel, false);
                _tvMeetingRegardingChild.Text = _respondConversationMeetingViewModel.RegardingChildrenText;
            }
            else
            {
                Utils.Utils.SetVisibility(_llMeetingRegardingChild, false);
            }
        }

        /// <summary>
        /// Binds the send-reminder section, the invitee label and both recipient groups. Each
        /// recipient group is set up in double height and then shown or hidden by its own flag.
        /// </summary>
        private void BindParticipantsSectionData()
        {
            Utils.Utils.SetVisibility(_sendReminderButtonContainer, _respondConversationMeetingViewModel.ShouldShowSendReminderSection);
            _tvMeetingInvitees.Text = _respondConversationMeetingViewModel.InviteeText;
            _tvMeetingAcceptedInvitees.Setup(_respondConversationMeetingViewModel.RecipientLabelViewModelForAcceptedResponse, doubleHeight: true);
            Utils.Utils.SetVisibility(_tvMeetingAcceptedInvitees, _respondConversationMeetingViewModel.ShouldShowAcceptedParticipantsSection);
            _tvMeetingNotRespondedInvitees.Setup(_respondConversationMeetingViewModel.RecipientLabelViewModelForMissingResponse, doubleHeight: true);
            Utils.Utils.SetVisibility(_tvMeetingNotRespondedInvitees, _respondConversationMeetingViewModel.ShouldShowUnansweredParticipantsSection);
        }

        /// <summary>
        /// Binds the last-reminder warning. OnEventReminderSent calls this again so the warning
        /// updates right after a reminder goes out.
        /// </summary>
        private void BindLastTimeReminderWasSentWarningInfo()
        {
            Utils.Utils.SetVisibility(_lastTimeReminderWasSentWarningInfo, _respondConversationMeetingViewModel.ShouldShowLastTimeReminderWasSentWarningInfo);
            _lastTimeReminderWasSentWarningInfo.SetWarningInfoText(_respondConversationMeetingViewModel.LastTimeReminderWasSentWaringInfoText);
        }

        private void BindNotEnoughTimeSlotsForAllWarningInfo()
        {
            Utils.Utils.SetVisibility(_notEnoughTimeSlotForAllWarningInfo, _respondConversationMeetingViewModel.ShouldShowNotEnoughTimeSlotsForAllWarningInfo);
            // Unlike the other warnings, this text is static; only its visibility depends on the
            // meeting.
            _notEnoughTimeSlotForAllWarningInfo.SetWarningInfoText(RespondConversationMeetingViewModel.NotEnoughTimeSlotsForAllParticipantsWarningInfoText);
        }

        /// <summary>
        /// The web view gets the full description text, and the link preview gets the raw
        /// Description. Attachments are split into a non-media file list and media thumbnails, and
        /// the thumbnails are shown only when at least one media file exists.
        /// </summary>
        private void BindDescriptionAndAttachmentsSectionData()
        {
            _tvMeetingDescription.SetContent(_respondConversationMeetingViewModel.FullDescriptionText);
            _linkRenderingView.SetContent(_respondConversationMeetingViewModel.ConversationMeetingViewModel.Description);
            _viewAttachmentControl.SetupData(_respondConversationMeetingViewModel.ConversationMeetingViewModel.AttachmentsWithoutMediaFiles);
            _mediaThumbnailControl.SetupData(_respondConversationMeetingViewModel.ConversationMeetingViewModel.AttachmentsWithOnlyMediaFiles, _respondConversationMeetingViewModel.ShouldShowEditAndDeleteButtons);
            Utils.Utils.SetVisibility(_mediaThumbnailControl, _respondConversationMeetingViewModel.ConversationMeetingViewModel.AttachmentsWithOnlyMediaFiles.Any());
            // This visibility is replaced below by the branch on non-media attachments, so the
            // layout's final state follows that branch.
            Utils.Utils.SetVisibility(_attachmentLayout, _respondConversationMeetingViewModel.ShouldShowFileAttachment);

            // Every bind collapses the file list. With at least one non-media attachment, the
            // layout is shown and the toggle is reset to its collapsed state.
            Utils.Utils.SetVisibility(_attachmentRecyclerView, false);
            if (_respondConversationMeetingViewModel.ConversationMeetingViewModel.AttachmentsWithoutMediaFiles.Any())
            {
                _attachmentLayout.Visibility = ViewStates.Visible;
                // Tag holds the toggle state read by OnClickShowAttachments: 0 is collapsed with a
                // right arrow, 1 is expanded with a down arrow.
                _tvShowMoreAttachment.Tag = 0;
                _tvShowMoreAttachment.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.ic_arrow_drop_right, 0);
            }
            else
            {
                _attachmentLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Runs on the main thread and chooses between the change-time button, the
        /// delete-registration button and the slot list. When a participant may opt out, edit mode
        /// shows delete plus the picker, and normal mode shows only change-time. Otherwise
        /// change-time appears only when ShouldShowEditTimes and
        /// ShouldChangeTimeLayoutBeHiddenForNotEditTimesMode are both false, and delete is always
        /// hidden.
        /// </summary>
        private void SetupBottomButtonsAndTimeslotsVisibility()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_respondConversationMeetingViewModel.AllowToChooseDoNotParticipate)
                {
                    if (_respondConversationMeetingViewModel.IsEditTimesMode)
                    {
                        Utils.Utils.SetVisibility(_deleteBtn, true);
                        Utils.Utils.SetVisibility(_changeTimeBtn, false);
                        Utils.Utils.SetVisibility(_rcvTimeSlot, _respondConversationMeetingViewModel.AllowToShowTimeslotPicker);
                    }
                    else
                    {
                        Utils.Utils.SetVisibility(_deleteBtn, false);
                        Utils.Utils.SetVisibility(_changeTimeBtn, true);
                        Utils.Utils.SetVisibility(_rcvTimeSlot, false);
                    }
                }
                else
                {
                    Utils.Utils.SetVisibility(_changeTimeBtn, _respondConversationMeetingViewModel is {ShouldShowEditTimes: false, ShouldChangeTimeLayoutBeHiddenForNotEditTimesMode: false});
                    Utils.Utils.SetVisibility(_rcvTimeSlot, _respondConversationMeetingViewModel.AllowToShowTimeslotPicker);
                    Utils.Utils.SetVisibility(_deleteBtn, false);
                }

                // The delete button's text is set in every case, even when it is hidden.
                _deleteBtn.Text = _respondConversationMeetingViewModel.RemoveTimeSlotRegistrationButtonText;
            });
        }

        /// <summary>
        /// Attaches all click handlers. UnregisterListeners detaches the same six handlers, so a
        /// handler added here must also be removed there.
        /// </summary>
        private void RegisterListeners()
        {
            _tvShowMoreAttachment.Click += OnClickShowAttachments;
            _deleteBtn.Click += OnRemoveTimeslotRegistrationButtonClick;
            _changeTimeBtn.Click += OnChangeTimeClick;
            _sendReminderButton.Click += OnSendReminderButtonClick;
            _toolbarMoreOptionsButton.Click += OnToolbarMoreOptionButtonClick;
            _toolbarGreyArea.Click += OnToolbarGreyAreaDropDownClick;
        }

        private void UnregisterListeners()
        {
            // Each view is null-checked because OnCreate can return before CreateViews runs.
            if (_toolbarMoreOptionsButton is not null) _toolbarMoreOptionsButton.Click -= OnToolbarMoreOptionButtonClick;
            if (_toolbarGreyArea is not null) _toolbarGreyArea.Click -= OnToolbarGreyAreaDropDownClick;
            if (_tvShowMoreAttachment is not null) _tvShowMoreAttachment.Click -= OnClickShowAttachments;
            if (_deleteBtn is not null) _deleteBtn.Click -= OnRemoveTimeslotRegistrationButtonClick;
            if (_changeTimeBtn is not null) _changeTimeBtn.Click -= OnChangeTimeClick;
            if (_sendReminderButton is not null) _sendReminderButton.Click -= OnSendReminderButtonClick;
        }

        private void OnToolbarMoreOptionButtonClick(object sender, EventArgs e)
        {
            ToggleToolbarMoreOptionDropdownAndGreyAreaVisibility();
        }
        private void OnToolbarGreyAreaDropDownClick(object sender, EventArgs e)
        {
            ToggleToolbarMoreOptionDropdownAndGreyAreaVisibility();
        }

        /// <summary>
        /// Flips the dropdown container between shown and not shown. The list and the grey overlay
        /// then copy the container's exact Visibility value, so all three change together.
        /// </summary>
        private void ToggleToolbarMoreOptionDropdownAndGreyAreaVisibility()
        {
            Utils.Utils.SetVisibility(_llToolbarMoreOptionsDropdown, _llToolbarMoreOptionsDropdown.Visibility != ViewStates.Visible);
            _rvToolbarMoreOptionsDropdown.Visibility = _llToolbarMoreOptionsDropdown.Visibility;
            _toolbarGreyArea.Visibility = _llToolbarMoreOptionsDropdown.Visibility;

            UpdateAccessibility();
        }

        /// <summary>
        /// With TalkBack on, focus moves to the more-options button. While the dropdown is open,
        /// the scroll content and both bottom buttons are hidden from accessibility services so
        /// only the menu can be reached.
        /// </summary>
        private void UpdateAccessibility()
        {
            if (AccessibilityUtils.IsTalkBackOn(this))
            {
                _toolbarMoreOptionsButton.PerformAccessibilityAction(Android.Views.Accessibility.Action.Focus, null);
            }

            _scvMeetingContainer.ImportantForAccessibility = _llToolbarMoreOptionsDropdown.IsVisible() ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Auto;
            _changeTimeBtn.ImportantForAccessibility = _llToolbarMoreOptionsDropdown.IsVisible() ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Auto;
            _deleteBtn.ImportantForAccessibility = _llToolbarMoreOptionsDropdown.IsVisible() ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Auto;

            _toolbarGreyArea.ContentDescription = RespondConversationMeetingViewModel.CloseMoreMenuAccessibility;
        }

        /// <summary>
        /// Opens the reminder screen for this event with the number of recipients still awaiting a
        /// response and the event type. It subscribes OnEventReminderSent so this screen can show
        /// the new reminder time.
        /// </summary>
        private void OnSendReminderButtonClick(object sender, EventArgs e)
        {
            var sendEventReminderPageViewModel = new SendEventReminderPageViewModel(_respondConversationMeetingViewModel.ConversationMeetingViewModel.EventId, _respondConversationMeetingViewModel.GetNumberOfAwaitingRecipientsWhenPickingTimeSlotAsAdmin, _respondConversationMeetingViewModel.ConversationMeetingViewModel.Type);
            sendEventReminderPageViewModel.OnReminderSent += OnEventReminderSent;
            var intent = AulaBaseAppCompatActivity<SendEventReminderPageViewModel>.NewIntent<SendEventReminderActivity>(this, sendEventReminderPageViewModel);
            StartActivity(intent);
        }

        /// <summary>
        /// Records the reminder time locally as DateTime.Now and rebinds only the warning, without
        /// a network fetch. The next OnResume fetch replaces this view model anyway.
        /// </summary>
        private void OnEventReminderSent()
        {
            _respondConversationMeetingViewModel.LastReminderDateTime = DateTime.Now;
            BindLastTimeReminderWasSentWarningInfo();
        }

        /// <summary>
        /// Enters edit-times mode. The location row and slot list are checked again because their
        /// flags are read after the mode change, and then the bottom buttons are laid out for edit
        /// mode.
        /// </summary>
        private void OnChangeTimeClick(object sender, EventArgs args)
        {
            _respondConversationMeetingViewModel.IsEditTimesMode = true;
            Utils.Utils.SetVisibility(_tvMeetingLocation, _respondConversationMeetingViewModel.ShouldShowMeetingLocation);
            Utils.Utils.SetVisibility(_rcvTimeSlot, _respondConversationMeetingViewModel.AllowToShowTimeslotPicker);
            SetupBottomButtonsAndTimeslotsVisibility();
        }

        /// <summary>
        /// Inside the shared half-second helper, a back press in edit-times mode only leaves that
        /// mode and restores the normal layout. Outside it, this callback removes itself first and
        /// then dispatches back again, so the press reaches the default handling instead of coming
        /// back here.
        /// </summary>
        public void OnBackButtonPressed()
        {
            _backButtonStressHandler.Run(() =>
            {
                if (_respondConversationMeetingViewModel.IsEditTimesMode)
                {
                    _respondConversationMeetingViewModel.IsEditTimesMode = false;
                    Utils.Utils.SetVisibility(_tvMeetingLocation, _respondConversationMeetingViewModel.ShouldShowMeetingLocation);
                    SetupBottomButtonsAndTimeslotsVisibility();
                }
                else
                {
                    _backHandler?.Remove();
                    OnBackPressedDispatcher.OnBackPressed();
                }
            });
        }

        /// <summary>
        /// Only a user who cannot update the meeting but has already responded gets the
        /// do-not-participate confirmation. For anyone else this click does nothing.
        /// </summary>
        private void OnRemoveTimeslotRegistrationButtonClick(object sender, EventArgs eventArgs)
        {
            if (_respondConversationMeetingViewModel is { AllowToUpdate: false, HasResponded: true })
            {
                var customDialog = new CustomDialog(this, RespondConversationMeetingViewModel.DoNotParticipateConfirmBox);
                customDialog.Show();
                customDialog.ConfirmBtn.Click += OnDeleteResponseForMeetingClick;
            }
        }

        /// <summary>
        /// Removes the user's time slot registration with the spinner shown, and closes the screen
        /// only when the deletion succeeded.
        /// </summary>
        private async void OnDeleteResponseForMeetingClick(object sender, EventArgs eventArgs)
        {
            StartLoading();
            var deleted = await _respondConversationMeetingViewModel.DeleteTimeSlotOfMeeting();
            StopLoading();
            if (deleted)
            {
                Finish();
            }
        }
        /// <summary>
        /// Deletes the whole meeting. The overlapping screen, if any, is flagged to leave its
        /// details whether or not the delete succeeded. When
        /// ServiceOperationUtils.CheckIfShouldContinue returns false, the method returns before
        /// StopLoading and before the finish check.
        /// </summary>
        private async void OnDeleteMeetingClick(object sender, EventArgs eventArgs)
        {
            StartLoading();

            var deleted = await _respondConversationMeetingViewModel.DeleteMeeting();

            if (_overlappingActivity != null)
            {
                _overlappingActivity.ShouldLeaveOverlappingDetails = true;
            }

            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            StopLoading();

            if (deleted)
            {
                Finish();
            }
        }

        /// <summary>
        /// Expands or collapses the file attachment list. It reads the boxed int Tag set by
        /// BindDescriptionAndAttachmentsSectionData, so it expects that bind to have run first.
        /// </summary>
        private void OnClickShowAttachments(object sender, EventArgs e)
        {
            var state = (int)_tvShowMoreAttachment.Tag;
            if (state == 0)
            {
                _tvShowMoreAttachment.Tag = 1;
                _tvShowMoreAttachment.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.ic_arrow_drop_down, 0);
                _attachmentRecyclerView.Visibility = ViewStates.Visible;
            }
            else
            {
                _tvShowMoreAttachment.Tag = 0;
                _tvShowMoreAttachment.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.ic_arrow_drop_right, 0);
                _attachmentRecyclerView.Visibility = ViewStates.Gone;
            }
        }


        /// <summary>
        /// Public entry for removing a blocking or a response on one time slot, optionally for a
        /// given institution profile. After ServiceOperationUtils.CheckIfShouldContinue allows it,
        /// a successful delete reloads the whole screen through FetchDataAndBindToViews, which
        /// keeps edit-times mode.
        /// </summary>
        public async Task OnDeleteClicked(long timeslotId, int timeSlotIndexId, int? concerningInstProfileId = null)
        {
            // Delete timeslot if possible
            var timeSlotDeleted = await _respondConversationMeetingViewModel.DeleteBlockingOrResponseToTimeSlot(timeslotId, timeSlotIndexId, concerningInstProfileId);
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            if (timeSlotDeleted)
            {
                await FetchDataAndBindToViews();
            }
        }

        /// <summary>
        /// Every resume, including the first one after OnCreate, starts a new fetch. The returned
        /// task is discarded, so OnResume does not wait for it.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _ = FetchDataAndBindToViews();
        }

        /// <summary>
        /// The spinner is a single ProgressBar, so overlapping loads share it and the first
        /// StopLoading hides it.
        /// </summary>
        private void ShowLoading(bool isShow)
        {
            Utils.Utils.SetVisibility(_pbLoading, isShow);
        }

        public void StartLoading()
        {
            ShowLoading(true);
        }

        public void StopLoading()
        {
            ShowLoading(false);
        }
    }
}
