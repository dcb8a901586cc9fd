/*
 * Shows one calendar event in read-only detail and lets the user answer it, give adult and child
 * participant counts, send a reminder, or edit or delete it. OnCreate reads a JSON ViewEventInput
 * from the intent, finds the views, sets fixed text, styles and listeners, and lays out the
 * response buttons. It loads no event data. OnResume calls LoadData, which replaces the shared
 * _eventDetail view model and rebinds every section on the main thread. User actions go through
 * _eventDetail and then either close the activity or wait for the next load. Repeating events
 * first ask, through a bottom sheet, whether the action applies to one occurrence or to the whole
 * series.
 */
using Google.Android.Material.Button;
using Newtonsoft.Json;
using System.Collections.Generic;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Droid.Activities.Common.BaseActivities;
using static TellaRa.Droid.Utils.ViewExtension;
using TellaRa.Configuration;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.Services.CrossPlatform;
using TellaRa.ViewModels.Calendar.Details;
using Google.Android.Material.Button;
using static Android.Widget.AdapterView;
using Unity;
using System;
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
using AndroidX.Core.View;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.CustomViews.LinkRenderingView;
using TellaRa.Droid.CustomViews.MoreOptions;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Calendar;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Extensions;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.BlockedCommunication;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Details;
using TellaRa.ViewModels.Calendar.EventEditForm;
using TellaRa.ViewModels.Calendar.Repeat;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.MoreOptionsDropdown;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using CommonServiceLocator;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Orientation, screen size and keyboard changes are listed as handled, so Android does not
    /// recreate the activity on rotation. It calls OnConfigurationChanged instead, and that relays
    /// the response buttons. Exported = false means only this app can start the activity.
    /// StateHidden keeps the soft keyboard closed when the page opens.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize | ConfigChanges.Orientation, Theme = "@style/AulaDetailsPageMaterialTheme", WindowSoftInputMode = SoftInput.StateHidden, Exported = false)]
    public class EventDetailsActivity : AulaBaseAppCompatActivity, ViewAttachmentControl.IViewAttachmentDelegate
    {
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private WarningInfoView _lastTimeReminderWasSentWarningInfo;
        private LinearLayout _sendReminderButtonContainer;
        private Button _sendReminderButton;
        private TooltipButton _sendReminderTooltip;
        private TextView _tvTitleToolbar;
        private Button _moreOptionsButton;
        private LinearLayout _moreOptionsDropdown;
        private RecyclerView _rvMoreOptions;
        private View _greyAreaDropDown;
        /// <summary>
        /// Starts as an empty view model, so code that runs before the first load, such as
        /// SetupDynamicAccessibility from OnCreate, has an object to read. LoadData overwrites it.
        /// If the lookup returns null, the field becomes null and the activity finishes.
        /// </summary>
        private EventDetailsViewModel _eventDetail = new EventDetailsViewModel();
        /// <summary>
        /// Created on the first BindEditAndDeleteSection. Later loads only replace its items, so
        /// the RecyclerView keeps one adapter and one layout manager.
        /// </summary>
        private MoreOptionsDropdownAdapter _moreOptionsDropdownAdapter;
        private RelativeLayout _rootView;
        private FrameLayout _mainContentView;

        // group of info widgets
        private TextView _tvEventTitle;
        private TextView _tvDateTime;
        private TextView _tvLocation;
        private TextView _tvCreator;
        private TextView _tvDeadline;
        private TextView _tvResource;

        // participant's group of widget
        private TextView _participantsTitleTv;
        private RecipientsGroupTextView _acceptedRecipientsGroupTextView;
        private RecipientsGroupTextView _tentativeRecipientsGroupTextView;
        private RecipientsGroupTextView _notYetAnswerRecipientsGroupTextView;
        private RecipientsGroupTextView _declineRecipientsGroupTextView;
        private TextView _tvCoCreator;
        private TextView _tvAvailableSlots;
        private TextView _tvRepeating;
        private TextView _tvFreeTextLocation;
        private TextView _tvPrivate;

        // group of content widgets
        private CustomViews.AulaTextWebView.AulaTextWebView _edtMessage;
        private MediaThumbnailControl _mediaThumbnailControl;
        private ProgressBar _pbLoading;

        /// <summary>
        /// Extra key under which NewIntent stores the serialized ViewEventInput and OnCreate reads
        /// it back.
        /// </summary>
        private const string KEY_EVENT_INPUT = "KEY_EVENT_INPUT";
        /// <summary>
        /// Value in dp. It is converted to pixels and rounded up each time the compact landscape
        /// layout is applied.
        /// </summary>
        private const float ResponseButtonHorizontalMarginInCompactHeight = 16;

        /// <summary>
        /// Holds the event id and the selected date for the whole life of the activity. The edit
        /// form can change SelectedDateTime through OnUpdateCurrentSelectedDate, and the next
        /// LoadData then fetches that date.
        /// </summary>
        private ViewEventInput _viewEventInput;
        /// <summary>
        /// Renders the attachments that are not media into _attachmentRecyclerView. Media files go
        /// to _mediaThumbnailControl instead.
        /// </summary>
        private ViewAttachmentControl _viewAttachmentControl;
        private RecyclerView _attachmentRecyclerView;
        private LinkRenderingView _linkRenderingView;
        private ViewGroup _llNoAvailableSpotsWarningContainer;
        private TextView _tvNoAvailableSpotsWarning;
        private LinearLayout _eventRecipientLinearLayout;
        private LinearLayout _eventDescriptionLinearLayout;

        private LinearLayout _responseAndSpecifyingParticipantNumberContainer;
        private LinearLayout _llSpecifyingParticipantNumberContainer;
        private TextView _tvSpecifyingParticipantNumberAdults;
        private Spinner _spSpecifyingParticipantNumberAdults;
        private TextView _tvSpecifyingParticipantNumberChildren;
        private Spinner _spSpecifyingParticipantNumberChildren;
        private AulaValidationErrorTextLayout _specifyingParticipantNumberValidationText;

        private LinearLayout _responseContainer;
        private MaterialButton _firstTimeResponseSingleEventButton;
        private LinearLayout _firstTimeResponseRepeatingEventContainer;
        private MaterialButton _firstTimeReponseRepeatingEventForOccurrenceButton;
        private MaterialButton _firstTimeResponseRepeatingEventForSeriesButton;
        private LinearLayout _updateResponseContainer;
        private MaterialButton _updateResponseAcceptButton;
        private MaterialButton _updateResponseTentativeButton;
        private MaterialButton _updateResponseDeclineButton;


        /// <summary>
        /// The first ItemSelected event from the adult spinner after each rebind is treated as
        /// coming from the binding itself and is ignored. The flag is set back to true in OnPause
        /// so the rebind on the next resume is ignored too.
        /// </summary>
        private bool _isAdultPickerInit = true;
        /// <summary>
        /// Same one-shot skip as the adult flag, but for the children spinner.
        /// </summary>
        private bool _isChildPickerInit = true;
        /// <summary>
        /// Created again by each SetupValidation call and unsubscribed in DetachValidations when
        /// the activity is destroyed.
        /// </summary>
        private AulaValidationViewWrapper _specifyingParticipantNumberAdultsValidationWrapper;
        private AulaValidationViewWrapper _specifyingParticipantNumberChildrenValidationWrapper;
        /// <summary>
        /// Overlay that stays visible until the first successful bind inside LoadData sets it to
        /// Gone.
        /// </summary>
        private View _unfinishedLoadingLayer;
        /// <summary>
        /// Expression-bodied, so the service locator is asked for the instance on every access, not
        /// once.
        /// </summary>
        private static ICrossPlatformOptionListBottomSheetService CrossPlatformOptionListBottomSheetService => ServiceLocator.Current.GetInstance<ICrossPlatformOptionListBottomSheetService>();

        /// <summary>
        /// Stores the input as a JSON string. Anything that ViewEventInput carries, including its
        /// NotificationViewModel, must therefore survive a Newtonsoft round trip to reach OnCreate.
        /// </summary>
        public static Intent NewIntent(Context context, ViewEventInput viewEventInput)
        {
            var intent = new Intent(context, typeof(EventDetailsActivity));
            intent.PutExtra(KEY_EVENT_INPUT, JsonConvert.SerializeObject(viewEventInput));
            return intent;
        }

        /// <summary>
        /// The calls run in order because each relies on the one before. CreateView must fill the
        /// fields before SetStaticText, SetStyle and RegisterListener touch them. The initial
        /// layout pass uses the current orientation. Event data is only fetched later, in OnResume.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the base class reports the app state as destroyed, the method stops after
            // base.OnCreate. It does not inflate the layout or read the intent, so every view
            // field is left null.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)	
            {	
                return;	
            }	

            SetContentView(Resource.Layout.ActivityEventDetails);

            // Reads back the JSON that NewIntent wrote under KEY_EVENT_INPUT.
            _viewEventInput = JsonConvert.DeserializeObject<ViewEventInput>(Intent.GetStringExtra(KEY_EVENT_INPUT));

            CreateToolbar();
            CreateView();
            SetStaticText();
            SetStyle();
            RegisterListener();
            UpdateResponseSectionLayout(Resources.Configuration.Orientation);
        }

        /// <summary>
        /// Makes the toolbar the support action bar but turns off its built-in title. The custom
        /// TextView inside the toolbar shows the static page title and also uses it as its
        /// screen-reader description.
        /// </summary>
        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.tbCalendarDetailPage);
            _toolbar.SetBackgroundResource(Resource.Color.white);

            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _tvTitleToolbar = (TextView) _toolbar.FindViewById(Resource.Id.tvCalendarDetailPageTitle);
            _moreOptionsButton = _toolbar.FindViewById<Button>(Resource.Id.btnMoreOptions);

            _tvTitleToolbar.Text = EventDetailsViewModel.PageTitle;
            _tvTitleToolbar.ContentDescription = EventDetailsViewModel.PageTitle;
        }

        /// <summary>
        /// Only looks up views and builds the attachment control. It binds no event data, because
        /// _eventDetail is still empty at this point.
        /// </summary>
        private void CreateView()
        {
            _rootView = FindViewById<RelativeLayout>(Resource.Id.calendarDetailsRootView);
            _mainContentView = FindViewById<FrameLayout>(Resource.Id.flDetailPageRootView);
            _moreOptionsDropdown = FindViewById<LinearLayout>(Resource.Id.llMoreOptions);
            _rvMoreOptions = _moreOptionsDropdown.FindViewById<RecyclerView>(Resource.Id.rvMoreOptions);
            _greyAreaDropDown = FindViewById<View>(Resource.Id.viewGreyArea);
            _lastTimeReminderWasSentWarningInfo = FindViewById<WarningInfoView>(Resource.Id.warningInfoText);
            _sendReminderButtonContainer = FindViewById<LinearLayout>(Resource.Id.llSendReminder);
            _sendReminderButton = FindViewById<Button>(Resource.Id.btnCalendarSendReminder);
            _sendReminderTooltip = FindViewById<TooltipButton>(Resource.Id.tbSendReminderTooltip);
            // Points the tooltip button at a fixed info URL constant for location and
            // send-reminder help.
            _sendReminderTooltip.Setup(AulaInfoUrls.AulaInfoCalendarLocationAndSendReminderUrl);

            
            // group of basic info widgets
            _tvEventTitle = FindViewById<TextView>(Resource.Id.tvEventTitle);
            _tvRepeating = FindViewById<TextView>(Resource.Id.tvCalendarDetailPageRepeating);
            _tvDateTime = FindViewById<TextView>(Resource.Id.tvCalendarDetailPageDate);
            _tvLocation = FindViewById<TextView>(Resource.Id.tvCalendarDetailPageLocation);
            _tvFreeTextLocation = FindViewById<TextView>(Resource.Id.tvCalendarDetailPageFreeTextLocation);
            _tvCreator = FindViewById<TextView>(Resource.Id.tvCreator);

            _eventRecipientLinearLayout = FindViewById<LinearLayout>(Resource.Id.llEventRecipient);

            _participantsTitleTv= FindViewById<TextView>(Resource.Id.tvParticipantsTitle);
            _acceptedRecipientsGroupTextView = FindViewById<RecipientsGroupTextView>(Resource.Id.recipientGroupTextViewAccepted);
            _notYetAnswerRecipientsGroupTextView = FindViewById<RecipientsGroupTextView>(Resource.Id.recipientGroupTextViewNotYetAnswer);
            _declineRecipientsGroupTextView = FindViewById<RecipientsGroupTextView>(Resource.Id.recipientGroupTextViewDecline);
            _tvCoCreator = FindViewById<TextView>(Resource.Id.tvCoCreator);
            _tvAvailableSlots = FindViewById<TextView>(Resource.Id.tvAvailableSlots);
            _tvResource = FindViewById<TextView>(Resource.Id.tvResource);
            _tvDeadline = FindViewById<TextView>(Resource.Id.tvCalendarDetailPageDeadline);
            _tvPrivate = FindViewById<TextView>(Resource.Id.tvPrivate);
            _tentativeRecipientsGroupTextView = FindViewById<RecipientsGroupTextView>(Resource.Id.recipientGroupTextViewTentative);

            

            // group of content widget
            _edtMessage = FindViewById<CustomViews.AulaTextWebView.AulaTextWebView>(Resource.Id.edtCalendarDetailPageMessage);
            _mediaThumbnailControl = FindViewById<MediaThumbnailControl>(Resource.Id.mediaThumbnailControlEventView);
            _linkRenderingView = FindViewById<LinkRenderingView>(Resource.Id.linkRenderingViewEventDetails);
            _llNoAvailableSpotsWarningContainer = FindViewById<ViewGroup>(Resource.Id.llNoAvailableSpotsWarning);
            _tvNoAvailableSpotsWarning = FindViewById<TextView>(Resource.Id.tvNoAvailableSpotsWarning);
            _eventDescriptionLinearLayout = FindViewById<LinearLayout>(Resource.Id.llEventDescriptionSectionLayout);
            _attachmentRecyclerView = FindViewById<RecyclerView>(Resource.Id.rvAttachments);
            _llSpecifyingParticipantNumberContainer = FindViewById<LinearLayout>(Resource.Id.llSpecifyingParticipantNumberContainer);
            _tvSpecifyingParticipantNumberAdults = FindViewById<TextView>(Resource.Id.tvSpecifyingParticipantNumberAdults);
            _spSpecifyingParticipantNumberAdults = FindViewById<Spinner>(Resource.Id.spSpecifyingParticipantNumberAdults);
            _tvSpecifyingParticipantNumberChildren = FindViewById<TextView>(Resource.Id.tvSpecifyingParticipantNumberChildren);
            _spSpecifyingParticipantNumberChildren = FindViewById<Spinner>(Resource.Id.spSpecifyingParticipantNumberChildren);
            _specifyingParticipantNumberValidationText = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.atvParticipantNumberWarning);
            _responseAndSpecifyingParticipantNumberContainer = FindViewById<LinearLayout>(Resource.Id.llResponseAndSpecifyingParticipantNumberSection);
            _responseContainer = FindViewById<LinearLayout>(Resource.Id.llResponseContainer);
            _firstTimeResponseSingleEventButton = FindViewById<MaterialButton>(Resource.Id.firstTimeResponseSingleEventButton);
            _firstTimeResponseRepeatingEventContainer = FindViewById<LinearLayout>(Resource.Id.firstTimeResponseRepeatingEventContainer);
            _firstTimeReponseRepeatingEventForOccurrenceButton = FindViewById<MaterialButton>(Resource.Id.firstTimeResponseRepeatingEventForOccurrenceButton);
            _firstTimeResponseRepeatingEventForSeriesButton = FindViewById<MaterialButton>(Resource.Id.firstTimeResponseRepeatingEventForSeriesButton);
            _updateResponseContainer = FindViewById<LinearLayout>(Resource.Id.updateResponseContainer);
            _updateResponseAcceptButton = FindViewById<MaterialButton>(Resource.Id.updateResponseAcceptButton);
            _updateResponseTentativeButton = FindViewById<MaterialButton>(Resource.Id.updateResponseTentativeButton);
            _updateResponseDeclineButton = FindViewById<MaterialButton>(Resource.Id.updateResponseDeclineButton);

            _pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);

            // The activity is both the context and the delegate of the attachment control. The
            // control is bound once to the attachments RecyclerView, and LoadData later feeds it
            // data through BindContentSection.
            _viewAttachmentControl = new ViewAttachmentControl(this, this);
            _viewAttachmentControl.SetupRecycleView(_attachmentRecyclerView);

            _unfinishedLoadingLayer = FindViewById<View>(Resource.Id.unfinishedLoadingLayer);
        }

        /// <summary>
        /// Each spinner gets its own adapter, but both are built from the same option list. The
        /// stored count is used directly as the spinner position. A null count selects position 0,
        /// and 2 adults selects the row at index 2. Passing false to SetSelection sets the row
        /// without animation.
        /// </summary>
        private void BindSpecifyingParticipantNumberSpinners()
        {
            var adultsPickerAdapter = new SimpleSpinnerAdapter<int>(DropdownDataHelpers.ConvertToSimplePickerViewModels(_eventDetail.GetSpecifyingParticipantNumberOptions));
            _spSpecifyingParticipantNumberAdults.Adapter = adultsPickerAdapter;

            var childrenPickerAdapter = new SimpleSpinnerAdapter<int>(DropdownDataHelpers.ConvertToSimplePickerViewModels(_eventDetail.GetSpecifyingParticipantNumberOptions));
            _spSpecifyingParticipantNumberChildren.Adapter = childrenPickerAdapter;

            _spSpecifyingParticipantNumberAdults.SetSelection(_eventDetail.NumberOfAdultParticipants ?? default, false);
            _spSpecifyingParticipantNumberChildren.SetSelection(_eventDetail.NumberOfChildParticipants ?? default, false);

            // Whether the section is shown and whether the spinners accept input are two separate
            // view-model flags. The section can therefore be visible but read-only.
            Utils.Utils.SetVisibility(_llSpecifyingParticipantNumberContainer, _eventDetail.ShouldShowSpecifyingParticipantNumberSection);
            (_spSpecifyingParticipantNumberAdults).Enabled = _eventDetail.AllowToSpecifyParticipantNumber;
            (_spSpecifyingParticipantNumberChildren).Enabled = _eventDetail.AllowToSpecifyParticipantNumber;
        }

        /// <summary>
        /// Runs at the end of every bind in LoadData. It makes new wrappers for both spinners and
        /// subscribes them to the current _eventDetail's validation manager. Both wrappers point at
        /// one shared error label. Each wrapper is subscribed to two rules named by view-model
        /// property names, so renaming those properties changes the keys used here.
        /// </summary>
        private void SetupValidation()
        {
            _specifyingParticipantNumberAdultsValidationWrapper = new AulaValidationViewWrapper(_spSpecifyingParticipantNumberAdults);
            _specifyingParticipantNumberChildrenValidationWrapper = new AulaValidationViewWrapper(_spSpecifyingParticipantNumberChildren);
            
            _specifyingParticipantNumberAdultsValidationWrapper.SetupValidationLabel(_specifyingParticipantNumberValidationText);
            _specifyingParticipantNumberChildrenValidationWrapper.SetupValidationLabel(_specifyingParticipantNumberValidationText);
            
            _eventDetail.ControlValidationManager.SubscribeValidation(_specifyingParticipantNumberAdultsValidationWrapper,
                nameof(EventDetailsViewModel.IsParticipantNumberAlreadySpecifiedValidation));
            
            _eventDetail.ControlValidationManager.SubscribeValidation(_specifyingParticipantNumberAdultsValidationWrapper,
                nameof(EventDetailsViewModel.IsParticipantNumberSpecifiedHigherThanAvailableSpotsValidation));
            
            _eventDetail.ControlValidationManager.SubscribeValidation(_specifyingParticipantNumberChildrenValidationWrapper,
                nameof(EventDetailsViewModel.IsParticipantNumberAlreadySpecifiedValidation));
            
            _eventDetail.ControlValidationManager.SubscribeValidation(_specifyingParticipantNumberChildrenValidationWrapper,
                nameof(EventDetailsViewModel.IsParticipantNumberSpecifiedHigherThanAvailableSpotsValidation));
        }

        /// <summary>
        /// Every text here is a static view-model member and does not depend on the loaded event,
        /// so it is set once from OnCreate.
        /// </summary>
        private void SetStaticText()
        {
            _tvNoAvailableSpotsWarning.Text = EventDetailsViewModel.NO_AVAILABLE_WARNING_TEXT;
            _tvSpecifyingParticipantNumberAdults.Text = EventDetailsViewModel.SPECIFYING_ADULTS_PARTICIPANT_NUMBER_TITLE;
            _tvSpecifyingParticipantNumberChildren.Text = EventDetailsViewModel.SPECIFYING_CHILDREN_PARTICIPANT_NUMBER_TITLE;
            _sendReminderButton.Text = EventDetailsViewModel.SendReminderButtonText;
            _firstTimeResponseSingleEventButton.Text = EventDetailsViewModel.ResponseText;
            _firstTimeReponseRepeatingEventForOccurrenceButton.Text = EventDetailsViewModel.ResponseToOccurrenceText;
            _firstTimeResponseRepeatingEventForSeriesButton.Text = EventDetailsViewModel.ResponseToSeriesText;
            _updateResponseAcceptButton.Text = EventDetailsViewModel.AcceptButtonText;
            _updateResponseTentativeButton.Text = EventDetailsViewModel.TentativeButtonText;
            _updateResponseDeclineButton.Text = EventDetailsViewModel.DeclineButtonText;
            
            SetupAccessibility();
        }
        
        /// <summary>
        /// The two count labels are hidden from accessibility services. The spinners carry
        /// descriptions of their own, set in SetupDynamicAccessibility.
        /// </summary>
        private void SetupAccessibility()
        {
            _tvSpecifyingParticipantNumberAdults.ImportantForAccessibility = ImportantForAccessibility.No;
            _tvSpecifyingParticipantNumberChildren.ImportantForAccessibility = ImportantForAccessibility.No;
            
            SetupDynamicAccessibility();
        }

        /// <summary>
        /// Reads instance strings from the current _eventDetail. It runs again after each spinner
        /// selection, so the spoken description follows the value the user picked.
        /// </summary>
        private void SetupDynamicAccessibility()
        {
            _spSpecifyingParticipantNumberAdults.ContentDescription = _eventDetail.SelectParentsAccessibilityString;
            _spSpecifyingParticipantNumberChildren.ContentDescription = _eventDetail.SelectChildrenAccessibilityString;
        }

        /// <summary>
        /// Applies fixed colors, icons and paint flags once. SetIconsForTextViews must run here,
        /// before any BindDeadline, because BindDeadline retints the compound drawables that this
        /// step attaches.
        /// </summary>
        private void SetStyle()
        {
            // customized toolbar
            _tvTitleToolbar.SetTextColor(ColorUtils.GetColor(this, Android.Resource.Color.White));

            // last time sent a reminder container
            _lastTimeReminderWasSentWarningInfo.StyleBackground(new ViewStyleConfig()
            {
                BackgroundColorId = Resource.Color.warningSystemAreaBackgroundColor
            });

            // send remind button
            _sendReminderButton.SetTypeface(null, TypefaceStyle.Bold);
            // Places the plus icon at the start only; passing 0 for the other three sides gives no
            // drawable there.
            _sendReminderButton.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.icon_aulaicons_plus, 0,0,0);
            // Tints the icon with the same blue as the text, which is set on the next line.
            _sendReminderButton.CompoundDrawableTintList = ColorStateList.ValueOf(new Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.blueAula)));
            _sendReminderButton.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.blueAula)));
            // Assigns the flags outright, so the text is drawn underlined and anti-aliased and any
            // flags set before are replaced.
            _sendReminderButton.PaintFlags = PaintFlags.UnderlineText | PaintFlags.AntiAlias;

            _edtMessage.SetWebBackgroundColor(this.Resources.GetColor(Resource.Color.dayTimeLineColour));

            SetIconsForTextViews();
            SetStartIconsForRecipientGroupTextViews();
            
            // The accept button gets a color state list built from blue and gray, so its text
            // color follows the button's state instead of staying fixed. The Enabled changes made
            // in BindResponseSection and in the spinner handlers rely on this.
            var colorForAccepted = ColorUtils.GetColor(this,Resource.Color.blueLinkColour);
            var colorForDefault = ColorUtils.GetColor(this,Resource.Color.gray_level3);
            _updateResponseAcceptButton.SetTextColor(ColorUtils.GetColorList(colorForAccepted, colorForDefault));
        }
        
        /// <summary>
        /// Gives each answer group (accepted, tentative, declined, not yet answered) its own start
        /// icon and calls SetArrowPlacement(false) on every group.
        /// </summary>
        private void SetStartIconsForRecipientGroupTextViews()
        {
            new List<Tuple<RecipientsGroupTextView, Drawable>>
            {
                Tuple.Create(_acceptedRecipientsGroupTextView, GetDrawable(Resource.Drawable.icon_calendar_recipient_accepted)),
                Tuple.Create(_tentativeRecipientsGroupTextView, GetDrawable(Resource.Drawable.icon_calendar_recipient_tentative)),
                Tuple.Create(_declineRecipientsGroupTextView, GetDrawable(Resource.Drawable.icon_calendar_recipient_declines)),
                Tuple.Create(_notYetAnswerRecipientsGroupTextView, GetDrawable(Resource.Drawable.icon_calendar_recipient_not_yet_answer)),
            }.ForEach(x =>
            {
                // Splits the tuple into the group view and its icon drawable.
                var (recipientGroupTextView, drawable) = x;
                recipientGroupTextView.SetStartIcon(drawable);
                recipientGroupTextView.SetArrowPlacement(false);
            });
        }

        /// <summary>
        /// Pairs each info TextView with its icon and leaves all styling of the pair to
        /// EventAndLessonStyleUtil.
        /// </summary>
        private void SetIconsForTextViews()
        {
            new List<Tuple<TextView, Drawable>>
            {
                Tuple.Create(_tvDateTime, GetDrawable(Resource.Drawable.icon_calendar_time_icon)),
                Tuple.Create(_tvRepeating, GetDrawable(Resource.Drawable.icon_repeating)),
                Tuple.Create(_tvDeadline, GetDrawable(Resource.Drawable.icon_calendar_deadline)),
                Tuple.Create(_tvLocation, GetDrawable(Resource.Drawable.icon_calendar_locattion_icon)),
                Tuple.Create(_tvFreeTextLocation, GetDrawable(Resource.Drawable.icon_calendar_free_text_location_icon)),
                Tuple.Create(_tvCreator, GetDrawable(Resource.Drawable.icon_calendar_creator)),
                Tuple.Create(_tvCoCreator, GetDrawable(Resource.Drawable.icon_calendar_cocreator)),
                Tuple.Create(_tvAvailableSlots, GetDrawable(Resource.Drawable.icon_calendar_available_slots)),
                Tuple.Create(_tvResource, GetDrawable(Resource.Drawable.icon_calendar_resource)),
                Tuple.Create(_tvPrivate, GetDrawable(Resource.Drawable.icon_calendar_private)),
                Tuple.Create(_participantsTitleTv, GetDrawable(Resource.Drawable.icon_group))
            }.ForEach(x => 
            {
                EventAndLessonStyleUtil.SetStyleOnInfoTextView(x, this);
            });
        }

        /// <summary>
        /// Attached once in OnCreate and not detached in this class. A tap on the grey area and a
        /// tap on the more-options button both run the same toggle, so either one closes an open
        /// dropdown.
        /// </summary>
        private void RegisterListener()
        {
            _greyAreaDropDown.Click += OnGreyAreaDropDownClick;
            _moreOptionsButton.Click += OnMoreOptionButtonClicked;
            _sendReminderButton.Click += OnSendReminderButtonClick;
            _spSpecifyingParticipantNumberAdults.ItemSelected += OnAdultsParticipantNumberSelected;
            _spSpecifyingParticipantNumberChildren.ItemSelected += OnChildrenParticipantNumberSelected;
            _firstTimeResponseSingleEventButton.Click += OnFirstTimeResponseSingleEventButtonClick;
            _firstTimeReponseRepeatingEventForOccurrenceButton.Click += OnFirstTimeResponseRepeatingEventForOccurenceClick;
            _firstTimeResponseRepeatingEventForSeriesButton.Click += OnFirstTimeResponseRepeatingEventForSeriesClick;
            _updateResponseAcceptButton.Click += OnUpdateResponseAcceptButtonClick;
            _updateResponseTentativeButton.Click += OnUpdateResponseTentativeButtonClick;
            _updateResponseDeclineButton.Click += OnUpdateResponseDeclineButtonClick;
        }

        /// <summary>
        /// Unlike accept and tentative, decline has no early return, so declining again sends the
        /// response again. For a repeating event, the bottom sheet lists the choices built for
        /// Declined, and the picked value arrives in OnUpdateResponseDeclineButtonOptionSelected.
        /// </summary>
        private async void OnUpdateResponseDeclineButtonClick(object sender, EventArgs e)
        {
            if (!_eventDetail.IsRepeatingEvent)
            {
                await RespondToEventHandler(ResponseType.Declined);
            }
            else
            {
                var bottomSheetItems = _eventDetail.GetUpdateResponseRepeatingEventOptions(ResponseType.Declined);

                CrossPlatformOptionListBottomSheetService.ShowStaticOptions(
                    sender,
                    null,
                    string.Empty,
                    bottomSheetItems,
                    OnUpdateResponseDeclineButtonOptionSelected);
            }
        }

        /// <summary>
        /// IsOneOccurrenceOfSeries becomes true only for OccurrenceOnly. Any other choice means the
        /// whole series. RespondToEventHandler then sends the response with that flag already set
        /// on the view model.
        /// </summary>
        private async void OnUpdateResponseDeclineButtonOptionSelected(object payload, RepeatingEventDropdownEnum repeatingEventDropdownEnum)
        {
            (_eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = (repeatingEventDropdownEnum == RepeatingEventDropdownEnum.OccurrenceOnly);
            await RespondToEventHandler(ResponseType.Declined);
        }

        /// <summary>
        /// A tap is ignored when the current answer is already tentative. Otherwise it follows the
        /// same single or repeating path as decline.
        /// </summary>
        private async void OnUpdateResponseTentativeButtonClick(object sender, EventArgs e)
        {
            if (_eventDetail.IsAlreadyResponseTentative)
            {
                return;
            }

            if (!_eventDetail.IsRepeatingEvent)
            {
                await RespondToEventHandler(ResponseType.Tentative);
            }
            else
            {
                var bottomSheetItems = _eventDetail.GetUpdateResponseRepeatingEventOptions(ResponseType.Tentative);

                CrossPlatformOptionListBottomSheetService.ShowStaticOptions(
                    sender,
                    null,
                    string.Empty,
                    bottomSheetItems,
                    OnUpdateResponseTentativeButtonOptionSelected);
            }
        }

        /// <summary>
        /// Same occurrence-or-series mapping as for decline, then sends Tentative.
        /// </summary>
        private async void OnUpdateResponseTentativeButtonOptionSelected(object payload, RepeatingEventDropdownEnum repeatingEventDropdownEnum)
        {
            (_eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = (repeatingEventDropdownEnum == RepeatingEventDropdownEnum.OccurrenceOnly);
            await RespondToEventHandler(ResponseType.Tentative);
        }

        /// <summary>
        /// Returns early only when the event is already accepted and participant counts cannot be
        /// given. An accepted event that allows counts goes on to send Accepted again, which is how
        /// changed adult or child numbers are submitted.
        /// </summary>
        private async void OnUpdateResponseAcceptButtonClick(object sender, EventArgs e)
        {
            if (_eventDetail is
                {
                    IsAlreadyResponseAccepted: true, AllowToSpecifyParticipantNumber: false
                } eventDetail)
            {
                return;
            }

            if (!_eventDetail.IsRepeatingEvent)
            {
                await RespondToEventHandler(ResponseType.Accepted);
            }
            else
            {
                var bottomSheetItems = _eventDetail.GetUpdateResponseRepeatingEventOptions(ResponseType.Accepted);

                CrossPlatformOptionListBottomSheetService.ShowStaticOptions(
                    sender,
                    null,
                    string.Empty,
                    bottomSheetItems,
                    OnUpdateResponseAcceptButtonOptionSelected);
            }
        }

        /// <summary>
        /// Same occurrence-or-series mapping as for decline, then sends Accepted.
        /// </summary>
        private async void OnUpdateResponseAcceptButtonOptionSelected(object payload, RepeatingEventDropdownEnum repeatingEventDropdownEnum)
        {
            (_eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = (repeatingEventDropdownEnum == RepeatingEventDropdownEnum.OccurrenceOnly);
            await RespondToEventHandler(ResponseType.Accepted);
        }

        /// <summary>
        /// Used for the first answer to a repeating event. The options are built with false, and
        /// the selected handler always marks the response as applying to the whole series.
        /// </summary>
        private void OnFirstTimeResponseRepeatingEventForSeriesClick(object sender, EventArgs e)
        {
            var options = _eventDetail.GetFirstTimeResponseRepeatingEventOptions(false);
            CrossPlatformOptionListBottomSheetService.ShowStaticOptions(sender, null, string.Empty, options, OnFirstTimeResponseRepeatingEventForSeriesOptionSelected);
        }

        /// <summary>
        /// Ignores how the option list was built and always forces the series scope before sending
        /// the chosen response type.
        /// </summary>
        private async void OnFirstTimeResponseRepeatingEventForSeriesOptionSelected(object payload, ResponseType responseType)
        {
            (_eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = false;
            await RespondToEventHandler(responseType);
        }

        /// <summary>
        /// The occurrence variant builds its options with true, and its handler always sets
        /// IsOneOccurrenceOfSeries to true.
        /// </summary>
        private void OnFirstTimeResponseRepeatingEventForOccurenceClick(object sender, EventArgs e)
        {
            var options = _eventDetail.GetFirstTimeResponseRepeatingEventOptions(true);
            CrossPlatformOptionListBottomSheetService.ShowStaticOptions(sender, null, string.Empty, options, OnFirstTimeResponseRepeatingEventForOccurrenceOptionSelected);
        }

        private async void OnFirstTimeResponseRepeatingEventForOccurrenceOptionSelected(object payload, ResponseType responseType)
        {
            (_eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = true;
            await RespondToEventHandler(responseType);
        }

        /// <summary>
        /// A single event has no occurrence scope, so the picked response type is sent without
        /// touching RepeatTypeData.
        /// </summary>
        private void OnFirstTimeResponseSingleEventButtonClick(object sender, EventArgs e)
        {
            var options = _eventDetail.GetResponseSingleEventOptions();
            CrossPlatformOptionListBottomSheetService.ShowStaticOptions(sender, null, string.Empty, options, OnResponseSingleEventOptionSelected);
        }

        private async void OnResponseSingleEventOptionSelected(object payload, ResponseType responseType)
        {
            await RespondToEventHandler(responseType);
        }

        private void OnGreyAreaDropDownClick(object sender, EventArgs e)
        {
            ToggleDropdownAndGreyAreaVisibility();
        }

        private void OnMoreOptionButtonClicked(object sender, EventArgs e)
        {
            ToggleDropdownAndGreyAreaVisibility();
        }

        /// <summary>
        /// Shows the dropdown when it is not visible and hides it otherwise. The list and the grey
        /// backdrop copy the dropdown's new visibility, so all three open and close together.
        /// </summary>
        private void ToggleDropdownAndGreyAreaVisibility()
        {
            Utils.Utils.SetVisibility(_moreOptionsDropdown, _moreOptionsDropdown?.Visibility != ViewStates.Visible);
            _rvMoreOptions.Visibility = _moreOptionsDropdown.Visibility;
            _greyAreaDropDown.Visibility = _moreOptionsDropdown.Visibility;
            UpdateAccessibility();
        }

        /// <summary>
        /// With TalkBack on, accessibility focus moves to the more-options button. While the
        /// dropdown is open, _rootView and all its descendants are hidden from accessibility
        /// services, and closing the dropdown sets them back to Yes.
        /// </summary>
        private void UpdateAccessibility()
        {
            if (AccessibilityUtils.IsTalkBackOn(this))
            {
                _moreOptionsButton.PerformAccessibilityAction(Android.Views.Accessibility.Action.Focus, null);
            }

            _rootView.ImportantForAccessibility = _moreOptionsDropdown.Visibility == ViewStates.Visible ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Yes;
            _greyAreaDropDown.ContentDescription = EventDetailsViewModel.CloseMoreMenuAccessibility;
        }

        /// <summary>
        /// Builds the reminder page's view model from the event id, the number of people still
        /// awaiting an answer and the event type. OnReminderSent is subscribed before the intent is
        /// built, so this activity hears when a reminder goes out.
        /// </summary>
        private void OnSendReminderButtonClick(object sender, EventArgs e)
        {
            var viewModel = new SendEventReminderPageViewModel(_eventDetail.EventId, _eventDetail.FullAwaitingList.Length, _eventDetail.Type);
            viewModel.OnReminderSent += OnEventReminderSent;
            var intent = AulaBaseAppCompatActivity<SendEventReminderPageViewModel>.NewIntent<SendEventReminderActivity>(this, viewModel);
            StartActivity(intent);
        }

        /// <summary>
        /// Records the local current time instead of reloading, then refreshes only the reminder
        /// warning from the view model.
        /// </summary>
        private void OnEventReminderSent()
        {
            _eventDetail.LastReminderDateTime = DateTime.Now;
            UpdateLastTimeReminderWasSentWarningInfo();
        }

        /// <summary>
        /// Turns the position back into a value with the same conversion the adapter was built
        /// from, so position 3 gives the value of the fourth option. When the event is not skipped,
        /// the count is stored, the accept button is relabelled as an update, and it is enabled or
        /// disabled by ShouldUpdateButtonBeEnabled.
        /// </summary>
        private void OnChildrenParticipantNumberSelected(object sender, ItemSelectedEventArgs e)
        {
            var item = DropdownDataHelpers.ConvertToSimplePickerViewModels(_eventDetail.GetSpecifyingParticipantNumberOptions)[e.Position];
            if (!_isChildPickerInit)
            {
                _eventDetail.NumberOfChildParticipants = item.Value;
                _updateResponseAcceptButton.Text = EventDetailsViewModel.UPDATE_ANSWER;
                _updateResponseAcceptButton.Enabled = _eventDetail.ShouldUpdateButtonBeEnabled;
            }
            else
            {
                _isChildPickerInit = false;
            }

            SetupDynamicAccessibility();
        }

        /// <summary>
        /// Adult version of the children handler, using _isAdultPickerInit and
        /// NumberOfAdultParticipants.
        /// </summary>
        private void OnAdultsParticipantNumberSelected(object sender, ItemSelectedEventArgs e)
        {
            var item = DropdownDataHelpers.ConvertToSimplePickerViewModels(_eventDetail.GetSpecifyingParticipantNumberOptions)[e.Position];
            if (!_isAdultPickerInit)
            {
                _eventDetail.NumberOfAdultParticipants = item.Value;
                _updateResponseAcceptButton.Text = EventDetailsViewModel.UPDATE_ANSWER;
                _updateResponseAcceptButton.Enabled = _eventDetail.ShouldUpdateButtonBeEnabled;
            }
            else
            {
                _isAdultPickerInit = false;
            }
            
            SetupDynamicAccessibility();
        }

        /// <summary>
        /// A single event goes straight to the delete confirmation. A repeating event first asks
        /// whether to delete one occurrence or the series.
        /// </summary>
        private async void DeleteOptionClickHandler()
        {
            if (!_eventDetail.IsRepeatingEvent)
            {
                await DeleteEventHandler();
                return;
            }

            ShowDeleteOptionsBottomSheet();
        }

        /// <summary>
        /// DataIndex is the option's position in GetDeleteDropdownOptions. OnDeleteActionSelected
        /// calls that method again and uses the index, so the method must return the options in the
        /// same order each time.
        /// </summary>
        private void ShowDeleteOptionsBottomSheet()
        {
            var bottomSheetItems = _eventDetail.GetDeleteDropdownOptions().Select((option, index) => new DynamicOptionItem
                {
                    Title = option.Text,
                    DataIndex = index
                }).ToList();
            CrossPlatformOptionListBottomSheetService.ShowDynamicOptions(_moreOptionsButton, null, string.Empty, bottomSheetItems, OnDeleteActionSelected);
        }

        /// <summary>
        /// Two confirmation paths. Events that allow partial updates use
        /// ShouldContinueDeletingIfUpdatingPartially, and all others use ShouldContinueDeleteEvent.
        /// If the user declines either prompt, nothing is sent.
        /// </summary>
        private async Task DeleteEventHandler()
        {
            if (_eventDetail.CanUpdatePartially)
            {
                if (!await _eventDetail.ShouldContinueDeletingIfUpdatingPartially())
                {
                    return;
                }
            
                await DeleteEventAndGoBack();
            }
            else if (await _eventDetail.ShouldContinueDeleteEvent())
            {
                await DeleteEventAndGoBack();
            }
        }

        /// <summary>
        /// If the activity should no longer continue once the request returns, the method leaves
        /// without hiding the loader or finishing. A failed delete hides the loader and keeps the
        /// page open.
        /// </summary>
        private async Task DeleteEventAndGoBack()
        {
            ShowLoading(true);
            var isSuccessful = await _eventDetail.SendDelete();
            if (!this.CheckIfShouldContinue()) return;

            ShowLoading(false);
            
            if (isSuccessful)
            {
                Finish();
            }
        }

        /// <summary>
        /// The view model returns two flags. When the activity may finish, the notification that
        /// opened the page is deleted, and the page closes only if that succeeds. When no patch is
        /// needed and the participant-count validation passes, the page closes directly. Otherwise
        /// the page stays open. The finally block hides the loader after every path, including the
        /// early returns and exceptions.
        /// </summary>
        private async Task RespondToEventHandler(ResponseType responseType)
        {
            try
            {
                StartLoading();
                var (canFinishActivity, isNeedToUpdatePatchOfAnsweredEvent) =
                    await _eventDetail.RespondToDetailedEvent(responseType);
                if (!this.CheckIfShouldContinue()) return;
                if (canFinishActivity)
                {
                    var notificationSent =
                        await _eventDetail.SendDeleteNotification(
                            new List<NotificationCalendarViewModel>() { _viewEventInput.NotificationViewModel });
                    if (!this.CheckIfShouldContinue()) return;
                    if (notificationSent)
                        Finish();
                }
                else if (!isNeedToUpdatePatchOfAnsweredEvent && _eventDetail.IsParticipantNumberAlreadySpecifiedValidation)
                {
                    Finish();
                }
            }
            finally
            {
                StopLoading();   
            }
        }

        /// <summary>
        /// CheckIfEditable can stop editing before anything else happens. After that, a repeating
        /// event asks for occurrence or series scope and a single event opens the form directly.
        /// </summary>
        private async void EditOptionClickHandler()
        {
            if (!await _eventDetail.CheckIfEditable()) 
                return;

            if (!_eventDetail.IsRepeatingEvent)
            {
                await GotoEditEvent();
                return;
            }

            ShowEditOptionsBottomSheet();
        }

        /// <summary>
        /// Uses the same index scheme as the delete sheet. OnEditActionSelected looks up the option
        /// again by DataIndex in GetEditDropdownOptions.
        /// </summary>
        private void ShowEditOptionsBottomSheet()
        {
            var bottomSheetItems = _eventDetail.GetEditDropdownOptions().Select((option, index) => new DynamicOptionItem
            {
                Title = option.Text,
                DataIndex = index
            }).ToList();

            CrossPlatformOptionListBottomSheetService.ShowDynamicOptions(_moreOptionsButton, null, string.Empty, bottomSheetItems, OnEditActionSelected);
        }

        /// <summary>
        /// Handed to the edit form as its ReloadData callback. It returns the freshly loaded view
        /// model and rebinds this page as a side effect.
        /// </summary>
        private async Task<EventDetailsViewModel> OnReloadData()
        {
            return await LoadData();
        }

        /// <summary>
        /// Fetches a fresh copy of the event for the current SelectedDateTime and wraps it in an
        /// edit form view model. It wires the reload and date callbacks, then opens the form.
        /// </summary>
        private async Task GotoEditEvent()
        {
            ShowLoading(true);
            // The loader is hidden before navigation whether or not the fetch worked. A failed
            // reload gives null and the edit form is not opened.
            var eventDetailForEditForm = await _eventDetail.GetEventDetailWhenGoToEditForm(_viewEventInput.SelectedDateTime);
            ShowLoading(false);
            if (eventDetailForEditForm == null)
                return;

            var eventEditFormViewModel = new EventEditFormViewModel(eventDetailForEditForm, null);
            // Removing each handler before adding it keeps at most one subscription of each
            // callback on the form's view model.
            eventEditFormViewModel.ReloadData -= OnReloadData;
            eventEditFormViewModel.ReloadData += OnReloadData;
            eventEditFormViewModel.UpdateCurrentSelectedDate -= OnUpdateCurrentSelectedDate;
            eventEditFormViewModel.UpdateCurrentSelectedDate += OnUpdateCurrentSelectedDate;

            // A null description counts as empty. When the description contains HTML, the user is
            // asked through ShouldRemoveFormatToContinueEditEvent, and the form opens only if that
            // returns true.
            if (TellaRa.Utils.HtmlUtils.IsContainingHtml(eventDetailForEditForm.Description ?? String.Empty))
            {
                if (await eventDetailForEditForm.ShouldRemoveFormatToContinueEditEvent())
                {
                    StartActivity(EventEditFormActivity.NewIntent(this, eventEditFormViewModel, eventDetailForEditForm.IsCoorganizer));
                }
            }
            else
            {
                StartActivity(EventEditFormActivity.NewIntent(this, eventEditFormViewModel, eventDetailForEditForm.IsCoorganizer));
            }
        }

        /// <summary>
        /// The edit form reports a new date here. Storing it in _viewEventInput makes the next
        /// LoadData, for example on resume, fetch that date.
        /// </summary>
        private void OnUpdateCurrentSelectedDate(DateTime selectedDate)
        {
            _viewEventInput.SelectedDateTime = selectedDate;
        }

        /// <summary>
        /// Reloads every time the activity becomes active again. This also covers returning from
        /// the edit form or the reminder page, so their changes appear without any extra wiring.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            await LoadData();
        }

        /// <summary>
        /// Sets the skip flags again, so the spinner events caused by the rebind in the next
        /// OnResume are not taken as user choices.
        /// </summary>
        protected override void OnPause()
        {
            _isAdultPickerInit = true;
            _isChildPickerInit = true;
            base.OnPause();
        }

        /// <summary>
        /// Fetches the event by id and date into _eventDetail. Binding is posted to the main
        /// thread, so the method can return before the views are updated. The bind order ends with
        /// the response section, which gives the spinners their adapters, and only then are the
        /// loader and overlay removed and validation set up.
        /// </summary>
        private async Task<EventDetailsViewModel> LoadData()
        {
            ShowLoading(true);
            _eventDetail = await EventDetailsViewModel.GetById(_viewEventInput.EventId, _viewEventInput.SelectedDateTime);
            // If the activity should not continue after the fetch, it returns without touching any
            // view.
            if (!this.CheckIfShouldContinue()) return _eventDetail;

            // A null result means the event could not be loaded. The loader is hidden and the page
            // closes.
            if (_eventDetail is null)
            {
                ShowLoading(false);
                Finish();
                return _eventDetail;
            }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Copies the notification from the launch input onto the new view model, because
                // every load replaces the view model object.
                _eventDetail.NotificationViewModel = _viewEventInput.NotificationViewModel;
                
                BindEditAndDeleteSection();
                BindInfoSection();
                BindContentSection();
                BindParticipantSection();
                BindResponseAndSpecifyingParticipantNumberSection();
                
                ShowLoading(false);

                _unfinishedLoadingLayer.Visibility = ViewStates.Gone;
                
                SetupValidation();
            });

            return _eventDetail;
        }

        /// <summary>
        /// The outer container shows when either answering is allowed or the participant-count
        /// section applies. Each inner part then controls its own visibility.
        /// </summary>
        private void BindResponseAndSpecifyingParticipantNumberSection()
        {
            Utils.Utils.SetVisibility(_responseAndSpecifyingParticipantNumberContainer, _eventDetail.AllowToRespondToEvent || _eventDetail.ShouldShowSpecifyingParticipantNumberSection);

            BindResponseSection();
            BindSpecifyingParticipantNumberSpinners();
        }

        /// <summary>
        /// Shows or hides the more-options button and rebuilds the dropdown rows from
        /// GetMoreOptions. The adapter and layout manager are set up only the first time, and later
        /// loads replace the row items.
        /// </summary>
        private void BindEditAndDeleteSection()
        {
            Utils.Utils.SetVisibility(_moreOptionsButton, _eventDetail.ShouldShowMoreOptionsButton);

            var moreOptionsData = _eventDetail.GetMoreOptions()
                .Select(x => new MoreOptionsDropDownItemViewModel{
                    Title = x.Text,
                    ImageResource = GetMoreOptionsImageResource(x)
                }).ToList();

            if (_moreOptionsDropdownAdapter == null)
            {
                _moreOptionsDropdownAdapter = new MoreOptionsDropdownAdapter(OnMoreOptionSelected, moreOptionsData, true);
                _rvMoreOptions.SetAdapter(_moreOptionsDropdownAdapter);
                var layoutManager = new OutOfBoundCatchingLinearLayoutManager(this, LinearLayoutManager.Vertical, false);
                _rvMoreOptions.SetLayoutManager(layoutManager);
            }
            else
            {
                _moreOptionsDropdownAdapter.UpdateCellItems(moreOptionsData);
            }
        }

        /// <summary>
        /// Closes the dropdown first, then looks up the tapped row by index in GetMoreOptions. Only
        /// Edit and Delete do anything, and any other option value is ignored.
        /// </summary>
        private void OnMoreOptionSelected(int index)
        {
            ToggleDropdownAndGreyAreaVisibility();
            
            var itemData = _eventDetail.GetMoreOptions()[index].Data;
            switch (itemData)
            {
                case SimpleDropdownOption.Edit:
                    EditOptionClickHandler();
                    break;
                case SimpleDropdownOption.Delete:
                    DeleteOptionClickHandler();
                    break;
            }
        }

        /// <summary>
        /// Edit and Delete get their own icons. Any other option maps to resource id 0, and the
        /// null-conditional call skips tinting when no drawable comes back.
        /// </summary>
        private Drawable GetMoreOptionsImageResource(SimpleDropdownPickerModel<SimpleDropdownOption> option)
        {
            var resourceId = option.Data switch
            {
                SimpleDropdownOption.Edit => Resource.Drawable.icon_calendar_action_edit,
                SimpleDropdownOption.Delete => Resource.Drawable.icon_calendar_action_delete,
                _ => 0
            };

            var drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(this, resourceId);
            return drawable?.WithTintColor(Resource.Color.white, this);
        }
        
        /// <summary>
        /// Sets the visibility of the three response sub-sections. It clears the check icons before
        /// marking the current answer, so an answer from a previous load does not stay marked.
        /// Decline is never marked, and the tentative button is hidden when the event does not
        /// allow it.
        /// </summary>
        private void BindResponseSection()
        {
            Utils.Utils.SetVisibility(_responseContainer, _eventDetail.AllowToRespondToEvent);
            Utils.Utils.SetVisibility(_firstTimeResponseSingleEventButton, _eventDetail.ShouldShowFirstTimeResponseSingleEventSection);
            Utils.Utils.SetVisibility(_firstTimeResponseRepeatingEventContainer, _eventDetail.ShouldShowFirstTimeResponseRepeatingEventSection);
            Utils.Utils.SetVisibility(_updateResponseContainer, _eventDetail.ShouldShowUpdateResponseSection);

            ResetSelectedIconsOnUpdateResponseButtons();
            
            if (_eventDetail.IsAlreadyResponseAccepted)
            {
                SetUpdateResponseButtonAsSelected(_updateResponseAcceptButton);
            }

            Utils.Utils.SetVisibility(_updateResponseTentativeButton, _eventDetail.AllowToTentative);
            
            if (_eventDetail.IsAlreadyResponseTentative)
            {
                SetUpdateResponseButtonAsSelected(_updateResponseTentativeButton);
            }

            // When the view model asks for an update-answer button, accept starts disabled with
            // the update label. It becomes enabled only after a spinner change that passes
            // ShouldUpdateButtonBeEnabled.
            if (_eventDetail.ShowUpdateAnswerButton)
            {
                _updateResponseAcceptButton.Enabled = false;
                _updateResponseAcceptButton.Text = EventDetailsViewModel.UPDATE_ANSWER;
            }
        }

        private void ResetSelectedIconsOnUpdateResponseButtons()
        {
            _updateResponseAcceptButton.Icon = null;
            _updateResponseTentativeButton.Icon = null;
        }

        /// <summary>
        /// Loads the selected-response icon, tints it white and sets it as the button's icon.
        /// ResetSelectedIconsOnUpdateResponseButtons clears it again on the next bind.
        /// </summary>
        private void SetUpdateResponseButtonAsSelected(MaterialButton updateResponseButton)
        {
            Drawable blueDrawable = GetDrawable(Resource.Drawable.icon_calendar_event_response_selected);
            var drawable = blueDrawable?.WithTintColor(Resource.Color.white, this) as Drawable;
            updateResponseButton.Icon = drawable;
        }

        /// <summary>
        /// Fills the four answer groups and the reminder area. When the accepted subtitle applies,
        /// each accepted participant's adult and child counts are passed into the accepted label
        /// view model before that group is set up.
        /// </summary>
        private void BindParticipantSection()
        {
            Utils.Utils.SetVisibility(this._eventRecipientLinearLayout, _eventDetail.ShouldShowRecipientSection);

            _participantsTitleTv.Text = _eventDetail.ParticipantSectionTitleText;
            
            var recipientLabelViewModelForAccepted = _eventDetail.RecipientLabelViewModelForAccepted;
            if (_eventDetail.ShouldShowAcceptedAnswerSubtitle)
            {
                _eventDetail?.AllAcceptedParticipants?.ForEach(recipientLabelViewModelForAccepted.SetNumberOfAdultAndChildParticipantsForInvitee);
            }
            _acceptedRecipientsGroupTextView.Setup(recipientLabelViewModelForAccepted, null, null);
            Utils.Utils.SetVisibility(_acceptedRecipientsGroupTextView, _eventDetail.ShowAcceptedRecipientsRegion);

            _tentativeRecipientsGroupTextView.Setup(_eventDetail.RecipientLabelViewModelForTentative, null, null);
            Utils.Utils.SetVisibility(_tentativeRecipientsGroupTextView, _eventDetail.ShowTentativeRecipientsRegion);

            _declineRecipientsGroupTextView.Setup(_eventDetail.RecipientLabelViewModelForDeclined, null, null);
            Utils.Utils.SetVisibility(_declineRecipientsGroupTextView, _eventDetail.ShowDeclinedRecipientsRegion);

            _notYetAnswerRecipientsGroupTextView.Setup(_eventDetail.RecipientLabelViewModelForAwaiting, null, null);
            Utils.Utils.SetVisibility(_notYetAnswerRecipientsGroupTextView, _eventDetail.ShowAwaitingRecipientsRegion);
            
            Utils.Utils.SetVisibility(_sendReminderButtonContainer, _eventDetail.ShouldShowSendReminderSection);

            UpdateLastTimeReminderWasSentWarningInfo();
        }

        /// <summary>
        /// The description view is made non-focusable. Attachments are split into two lists:
        /// non-media attachments go to the list control, and media files go to the thumbnail
        /// control with caching bypassed. The description is passed both to the web text view and
        /// to the link rendering view.
        /// </summary>
        private void BindContentSection()
        {
            _edtMessage.Focusable = false;
            _viewAttachmentControl.SetupData(_eventDetail.AttachmentsWithoutMediaFiles);
            
            Utils.Utils.SetVisibility(_eventDescriptionLinearLayout, _eventDetail.ShouldShowEventDescription);

            _edtMessage.SetContent(_eventDetail.EventDescription);
            _linkRenderingView.SetContent(_eventDetail.Description, null);
            
            _mediaThumbnailControl.SetupData(_eventDetail.AttachmentsWithOnlyMediaFiles, _eventDetail.ShouldShowMoreOptionsButton, false, false, default, null, CacheType.AlwaysBypass);
            // The thumbnail control is hidden when there is no media. It is shown again when
            // media is present.
            if (!_eventDetail.AttachmentsWithOnlyMediaFiles.Any())
            {
                _mediaThumbnailControl.Visibility = ViewStates.Gone;
            }
            else
            {
                _mediaThumbnailControl.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Binds the title, date, repeat text, deadline, locations, creators, free slots, resources
        /// and private flag. The location text and its screen-reader description come from separate
        /// view-model strings.
        /// </summary>
        private void BindInfoSection()
        {
            _tvEventTitle.Text = _eventDetail.Title;
            BindAndFormatDateTimeLabel();

            Utils.Utils.SetVisibility(_tvRepeating, _eventDetail.IsRepeatingEvent);
            _tvRepeating.Text = _eventDetail.RepeatingText;

            BindDeadline();
            
            _tvLocation.Text = _eventDetail.FullLocationText;
            Utils.Utils.SetVisibility(_tvLocation, _eventDetail.ShouldShowLocationText);
            _tvLocation.ContentDescription = _eventDetail.AccessibilityFullLocationText;
            
            Utils.Utils.SetVisibility(_tvFreeTextLocation, _eventDetail.ShouldShowFreeTextLocation);
            _tvFreeTextLocation.Text = _eventDetail.FreeTextLocationText;
            _tvFreeTextLocation.ContentDescription = _eventDetail.AccessibilityFreeTextLocation;
            
            _tvCreator.Text = _eventDetail.AuthorFullString;

            Utils.Utils.SetVisibility(_tvCoCreator, _eventDetail.ShouldShowCoCreators);
            _tvCoCreator.Text = _eventDetail.CoCreatorText;

            Utils.Utils.SetVisibility(_tvAvailableSlots, _eventDetail.ShouldShowAvailableSlots);
            _tvAvailableSlots.Text = _eventDetail.AvailableSlotsText;

            Utils.Utils.SetVisibility(_llNoAvailableSpotsWarningContainer, _eventDetail.ShouldShowNoSpotsAvailableWarning);

            Utils.Utils.SetVisibility(_tvResource, _eventDetail.ShouldShowResources);
            _tvResource.Text = _eventDetail.ResourceText;

            Utils.Utils.SetVisibility(_tvPrivate, _eventDetail.ShouldShowPrivateSection);
            _tvPrivate.Text = EventDetailsViewModel.PrivateTitleText;
        }

        /// <summary>
        /// The deadline text and icon turn blue for the creator and gray for everyone else. The
        /// compound drawables attached in SetStyle are retinted in all four slots, and a null slot
        /// stays null. SetCompoundDrawables keeps each drawable's existing bounds.
        /// </summary>
        private void BindDeadline()
        {
            Utils.Utils.SetVisibility(_tvDeadline, _eventDetail.ShouldShowResponseDeadline);
            _tvDeadline.Text = _eventDetail.DeadlineDateString;

            int deadlineColorId = _eventDetail.IsCreator ? Resource.Color.blueLinkColour : Resource.Color.gray;
            var deadlineTextViewColor = ColorUtils.GetColor(this, deadlineColorId);
            var drawables = _tvDeadline.GetCompoundDrawables().ToList();
            drawables = drawables.Select(x => x?.WithTintColor(deadlineColorId, null)).ToList();
            _tvDeadline.SetCompoundDrawables(drawables[0], drawables[1], drawables[2], drawables[3]);
            _tvDeadline.SetTextColor(deadlineTextViewColor);
        }

        /// <summary>
        /// Builds the date and time as HTML. The date uses the link blue and the time span and old
        /// date-time use a gray, both passed to the view model as hex strings.
        /// </summary>
        private void BindAndFormatDateTimeLabel()
        {
            var formattedDateTime = _eventDetail.GetHtmlFormattedDateTimeText(new EventAndLessonTextUtil.HexColorOfDateTimeFormattedTextArgument
            {
                DateTextColor = ColorUtils.ConvertColorToHex(ColorUtils.GetColor(this, Resource.Color.blueLinkColour)),
                TimeSpanAndOldDateTimeTextColor = ColorUtils.ConvertColorToHex(ColorUtils.GetColor(this, Resource.Color.gray_level1))
            });

            AndroidHtmlUtils.SetHtmlText(_tvDateTime, formattedDateTime, 13);
        }

        /// <summary>
        /// Called on every bind and after a reminder is sent. Its visibility and text both come
        /// from the view model.
        /// </summary>
        private void UpdateLastTimeReminderWasSentWarningInfo()
        {
            Utils.Utils.SetVisibility(_lastTimeReminderWasSentWarningInfo, _eventDetail.ShouldShowLastTimeReminderWasSentWarningInfo);
            _lastTimeReminderWasSentWarningInfo.SetWarningInfoText(_eventDetail.LastTimeReminderWasSentWaringInfoText);
        }

        /// <summary>
        /// The index comes from DataIndex set in ShowDeleteOptionsBottomSheet. OccurrenceOnly
        /// limits the delete to one occurrence, and every other choice applies it to the series.
        /// </summary>
        private async void OnDeleteActionSelected(object payload, int index)
        {
            var repeatingEventDropdownEnum = _eventDetail.GetDeleteDropdownOptions()[index].Data;
            (_eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = (repeatingEventDropdownEnum == RepeatingEventDropdownEnum.OccurrenceOnly);
            await DeleteEventHandler();
        }

        /// <summary>
        /// Same occurrence-or-series mapping as for delete, then opens the edit flow with that
        /// scope already set.
        /// </summary>
        private async void OnEditActionSelected(object payload, int index)
        {
            var repeatingEventDropdownEnum = _eventDetail.GetEditDropdownOptions()[index].Data;
            (_eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = (repeatingEventDropdownEnum == RepeatingEventDropdownEnum.OccurrenceOnly);
            await GotoEditEvent();
        }

        /// <summary>
        /// Always switches to the main thread before touching the view, so it can be called from
        /// await continuations. The null check covers any time CreateView has not set the progress
        /// bar.
        /// </summary>
        private void ShowLoading(bool isShow)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_pbLoading is null) 
                    return;

                Utils.Utils.SetVisibility(_pbLoading, isShow);
            });
        }

        /// <summary>
        /// Runs instead of activity recreation because the Activity attribute lists orientation and
        /// size changes. The attachment list is told about the rotation, and the response buttons
        /// are laid out again for the new orientation.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            _viewAttachmentControl?.NotifyWhenOrientationChanged();
            UpdateResponseSectionLayout(newConfig.Orientation);
        }

        /// <summary>
        /// The compact layout is used only on a phone in landscape. A tablet in any orientation, or
        /// a phone in portrait, gets the default stacked layout.
        /// </summary>
        private void UpdateResponseSectionLayout(Android.Content.Res.Orientation currentOrientation)
        {
            if (!DeviceManager.Instance.IsTablet && currentOrientation == Android.Content.Res.Orientation.Landscape)
            {
                ApplyCompactHeightLayout();
            }
            else
            {
                ApplyDefaultLayout();
            }
        }
        
        /// <summary>
        /// Turns both response containers into horizontal rows of equal-width buttons and adds the
        /// 16 dp spacing.
        /// </summary>
        private void ApplyCompactHeightLayout()
        {
            _firstTimeResponseRepeatingEventContainer.Orientation = Android.Widget.Orientation.Horizontal;
            _updateResponseContainer.Orientation = Android.Widget.Orientation.Horizontal;
            List<MaterialButton> buttons = [
                _firstTimeReponseRepeatingEventForOccurrenceButton,
                _firstTimeResponseRepeatingEventForSeriesButton,
                _updateResponseAcceptButton,
                _updateResponseTentativeButton,
                _updateResponseDeclineButton
            ];
            SetLayoutOfResponseButtons(buttons, true);
            SetResponseButtonsMarginForCompactHeight();
        }

        /// <summary>
        /// Converts 16 dp to pixels and rounds up. The occurrence button gets only an end margin,
        /// while the tentative button gets the margin on both sides.
        /// </summary>
        private void SetResponseButtonsMarginForCompactHeight()
        {
            var layoutParams = _firstTimeReponseRepeatingEventForOccurrenceButton.LayoutParameters as LinearLayout.LayoutParams;
            layoutParams.MarginEnd = (int)Math.Ceiling(Utils.Utils.GetPxFromDp(ResponseButtonHorizontalMarginInCompactHeight, this));
            _firstTimeReponseRepeatingEventForOccurrenceButton.LayoutParameters = layoutParams;
            
            var updateTentativeButtonParams = _updateResponseTentativeButton.LayoutParameters as LinearLayout.LayoutParams;
            updateTentativeButtonParams.MarginEnd = updateTentativeButtonParams.MarginStart = (int)Math.Ceiling(Utils.Utils.GetPxFromDp(ResponseButtonHorizontalMarginInCompactHeight, this));
            _updateResponseTentativeButton.LayoutParameters = updateTentativeButtonParams;
        }

        /// <summary>
        /// Buttons whose layout params are not LinearLayout params are skipped. In compact mode
        /// each button has width 0 and weight 1, so a row splits its width equally. In default mode
        /// each button matches the parent width with weight 0. The params are assigned back so the
        /// new values are applied.
        /// </summary>
        private static void SetLayoutOfResponseButtons(List<MaterialButton> buttons, bool isCompactHeight)
        {
            foreach (var button in buttons)
            {
                var layoutParams = button.LayoutParameters as LinearLayout.LayoutParams;
                if (layoutParams != null)
                {
                    layoutParams.Width = isCompactHeight ? 0 : LinearLayout.LayoutParams.MatchParent;
                    layoutParams.Weight = isCompactHeight ? 1 : 0;
                    button.LayoutParameters = layoutParams;
                }
            }
        }

        /// <summary>
        /// Reverses the compact layout: vertical containers, full-width buttons, and margins set
        /// back to zero.
        /// </summary>
        private void ApplyDefaultLayout()
        {
            _firstTimeResponseRepeatingEventContainer.Orientation = Android.Widget.Orientation.Vertical;
            _updateResponseContainer.Orientation = Android.Widget.Orientation.Vertical;
            List<MaterialButton> buttons = [
                _firstTimeReponseRepeatingEventForOccurrenceButton,
                _firstTimeResponseRepeatingEventForSeriesButton,
                _updateResponseAcceptButton,
                _updateResponseTentativeButton,
                _updateResponseDeclineButton
            ];
            SetLayoutOfResponseButtons(buttons, false);
            SetResponseButtonsMarginForDefaultHeight();
        }
        
        private void SetResponseButtonsMarginForDefaultHeight()
        {
            var layoutParams = _firstTimeReponseRepeatingEventForOccurrenceButton.LayoutParameters as LinearLayout.LayoutParams;
            layoutParams.MarginEnd = 0;
            _firstTimeReponseRepeatingEventForOccurrenceButton.LayoutParameters = layoutParams;
            
            var updateTentativeButtonParams = _updateResponseTentativeButton.LayoutParameters as LinearLayout.LayoutParams;
            updateTentativeButtonParams.MarginEnd = updateTentativeButtonParams.MarginStart = 0;
            _updateResponseTentativeButton.LayoutParameters = updateTentativeButtonParams;
        }
        
        /// <summary>
        /// Unsubscribes the spinner validation wrappers from the view model before the base class
        /// tears the activity down.
        /// </summary>
        protected override void OnDestroy()
        {
            DetachValidations();
            base.OnDestroy();
        }

        /// <summary>
        /// The null-conditional calls handle a view model that became null after a failed load, and
        /// a missing validation manager.
        /// </summary>
        private void DetachValidations()
        {
            _eventDetail?.ControlValidationManager?.UnsubscribeValidation(_specifyingParticipantNumberAdultsValidationWrapper);
            _eventDetail?.ControlValidationManager?.UnsubscribeValidation(_specifyingParticipantNumberChildrenValidationWrapper);
        }

        /// <summary>
        /// Public entry points to the loader. RespondToEventHandler uses them to show and hide the
        /// progress bar around a response.
        /// </summary>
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
