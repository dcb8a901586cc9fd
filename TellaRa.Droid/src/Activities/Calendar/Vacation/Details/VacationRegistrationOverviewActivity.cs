/*
 * Shows one employee vacation registration request. It lists the request's metadata, the children
 * still missing an answer and a week-by-week list of days that can be filtered. OnCreate reads the
 * registration id from the base class's typed Data, finds the views, builds the toolbar and wires
 * the click handlers. It then starts LoadData, which replaces the view model with one loaded for
 * that id, binds it, and fills the adapter with closed days and weeks. Screens opened for editing,
 * for a day row or for a child's response set a flag, so OnResume reloads everything once on
 * return. A filter change comes back through the filter interface this activity implements and
 * reloads only the weeks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Configuration;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.ForcedRegisterVacation;
using TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.DepartmentAndGroupsFiltering;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Utils;
using static TellaRa.Droid.Utils.ViewExtension;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Vacation;
using TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Calendar.Vacation.Details
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false)]
    public class VacationRegistrationOverviewActivity : AulaBaseAppCompatActivity<long>,
                                                        IEmployeeVacationRegistrationOverviewFilterViewModel
    {
        /// <summary>
        /// This helper is static, so every instance of this activity shares it. The filter, delete
        /// and day-row clicks all pass through its Run.
        /// </summary>
        private static readonly HandlingStressClickHelper _stressHelper = new HandlingStressClickHelper();

        private Action<long> actionThatUpdates;
        /// <summary>
        /// The field starts as a new view model built with a domain service. LoadContent replaces
        /// it with the loaded one, which can be null. Handlers that run before loading finishes see
        /// the initial instance.
        /// </summary>
        private EmployeeVacationRegistrationOverviewViewModel _registrationOverviewViewModel = new(new DomainService.ComeGo.ComeGoEmployeeDashboardWeekOverviewDomainService());
        private static long _vacationRegistrationIdStatic;
        private Toolbar _toolbar;
        private TextView _textViewToolbar;
        private TextView _tvEditToolbar;
        private LinearLayout _llEditToolbar;
        private WarningInfoView _lastTimeReminderWasSentWarningInfo;
        private RecyclerView _registrationOverviewRecyclerView;
        private VacationRegistrationOverviewAdapter _vacationRegistrationAdapter;
        private ViewGroup _progressBar;
        private RelativeLayout _rlDeleteBtn;
        private RelativeLayout _relativeLayoutToolbar;
        private TextView _tvTitle;
        private LinearLayout _llFilterBtn;
        private TextView _tvFilterBtnText;
        private LinearLayout _layoutDeadline;
        private TextView _tvDeadlineTitle;
        private TextView _tvDeadlineValue;
        private TextView _tvCreator;
        private TextView _tvCreatorValue;
        private LinearLayout _llInstitution;
        private TextView _tvInstitution;
        private TextView _tvInstitutionValue;
        private LinearLayout _llDepartment;
        private TextView _tvDepartment;
        private TextView _tvDepartmentValue;
        private LinearLayout _llGroup;
        private TextView _tvGroup;
        private TextView _tvGroupValue;
        private TextView _tvDescription;
        private TextView _tvDescriptionValue;
        private LinearLayout _sendReminderSectionContainer;
        private Button _sendReminderButton;
        private TooltipButton _sendReminderTooltip;
        private TextView _tvTimeSpan;
        private TextView _tvTimeSpanValue;
        private TextView _tvNotResponse;
        private RecipientsGroupTextView _tvNotResponseValue;
        private LinearLayout _llNotResponseContainer;
        private long _vacationRegistrationId;
        /// <summary>
        /// Set before this activity opens another screen whose changes should show here. OnResume
        /// checks it and clears it.
        /// </summary>
        private bool _shouldRefreshDataAfterResume;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.VacationRegistrationOverviewActivityLayout);
            // Data is the long payload that the generic base activity supplies, here the
            // registration id.
            _vacationRegistrationId = Data;
            BindView();
            // CreateToolbar must run before AttachEvents, because AttachEvents subscribes to
            // _llEditToolbar, which CreateToolbar assigns.
            CreateToolbar();
            AttachEvents();
            // The returned task is not awaited, so OnCreate returns while the loading continues in
            // the background.
            LoadData();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_shouldRefreshDataAfterResume)
            {
                // LoadData is not awaited, so the flag is cleared right away. A later resume
                // reloads again only if some handler sets the flag once more.
                LoadData();
                _shouldRefreshDataAfterResume = false;
            }
        }

        private void BindView()
        {
            _progressBar = FindViewById<ViewGroup>(Resource.Id.pbLoadingLayout);
            _rlDeleteBtn = FindViewById<RelativeLayout>(Resource.Id.delete);
            _registrationOverviewRecyclerView = FindViewById<RecyclerView>(Resource.Id.RegistrationOverviewRecyclerView);
            _layoutDeadline = FindViewById<LinearLayout>(Resource.Id.DeadlineLayout);
            _tvDeadlineTitle = FindViewById<TextView>(Resource.Id.tvDeadlineTitle);
            _tvDeadlineValue = FindViewById<TextView>(Resource.Id.tvDeadlineValue);
            _tvCreator = FindViewById<TextView>(Resource.Id.tvCreator);
            _tvCreatorValue = FindViewById<TextView>(Resource.Id.tvCreatorValue);
            _lastTimeReminderWasSentWarningInfo = FindViewById<WarningInfoView>(Resource.Id.ReminderSentWarningInfo);
            _tvTitle = FindViewById<TextView>(Resource.Id.title);
            _tvFilterBtnText = FindViewById<TextView>(Resource.Id.tvFilterBtnText);
            _llFilterBtn = FindViewById<LinearLayout>(Resource.Id.ll_btn_filter);
            _tvInstitution = FindViewById<TextView>(Resource.Id.tvInstitution);
            _tvInstitutionValue = FindViewById<TextView>(Resource.Id.tvInstitutionValue);
            _llInstitution = FindViewById<LinearLayout>(Resource.Id.llInstitution);
            _tvDepartment = FindViewById<TextView>(Resource.Id.tvDepartment);
            _tvDepartmentValue = FindViewById<TextView>(Resource.Id.tvDepartmentValue);
            _llDepartment = FindViewById<LinearLayout>(Resource.Id.llDepartment);
            _tvGroup = FindViewById<TextView>(Resource.Id.tvGroup);
            _tvGroupValue = FindViewById<TextView>(Resource.Id.tvGroupValue);
            _llGroup = FindViewById<LinearLayout>(Resource.Id.llGroup);
            _tvDescription = FindViewById<TextView>(Resource.Id.tvDescription);
            _tvDescriptionValue = FindViewById<TextView>(Resource.Id.tvDescriptionValue);
            // Lets the user select and copy the description text.
            _tvDescriptionValue.SetTextIsSelectable(true);
            _sendReminderSectionContainer = FindViewById<LinearLayout>(Resource.Id.SendReminderSectionContainer);
            _sendReminderButton = FindViewById<Button>(Resource.Id.SendReminderButton);
            _sendReminderTooltip = FindViewById<TooltipButton>(Resource.Id.SendReminderTooltip);
            _tvTimeSpan = FindViewById<TextView>(Resource.Id.tvTimeSpan);
            _tvTimeSpanValue = FindViewById<TextView>(Resource.Id.tvTimeSpanValue);
            _llNotResponseContainer = FindViewById<LinearLayout>(Resource.Id.llNotResponse);
            _tvNotResponse = FindViewById<TextView>(Resource.Id.tvNotResponse);
            _tvNotResponseValue = FindViewById<RecipientsGroupTextView>(Resource.Id.tvNotResponseValue);

            // The reminder warning uses the warning background color. The send-reminder button is
            // styled as an underlined, bold link with a green icon and text.
            _lastTimeReminderWasSentWarningInfo.StyleBackground(new ViewStyleConfig { BackgroundColorId = Resource.Color.theme_aula_warning_rdB_color });

            _sendReminderButton.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            _sendReminderButton.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.aula_notification_circle_icon_green, 0, 0, 0);
            _sendReminderButton.CompoundDrawableTintList = Android.Content.Res.ColorStateList.ValueOf(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.theme_aula_leave_child_green_disabled_btn)));
            _sendReminderButton.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.theme_aula_leave_child_green_disabled_btn)));
            _sendReminderButton.PaintFlags = Android.Graphics.PaintFlags.AntiAlias | Android.Graphics.PaintFlags.UnderlineText;

            _tvNotResponse.Text = EmployeeVacationRegistrationOverviewViewModel.MISSING_RESPONSE_LABEL_TEXT;
            _tvTimeSpan.Text = EmployeeVacationRegistrationOverviewViewModel.TIME_SPAN_LABEL_TEXT;
            _tvCreator.Text = EmployeeVacationRegistrationOverviewViewModel.ARRANGER_LABEL_TEXT;
            _tvDeadlineTitle.Text = EmployeeVacationRegistrationOverviewViewModel.DEADLINE_TEXT;
            _tvInstitution.Text = EmployeeVacationRegistrationOverviewViewModel.INSTITUTION_LABEL_TEXT;
            _tvDepartment.Text = EmployeeVacationRegistrationOverviewViewModel.DEPARTMENT_LABEL_TEXT;
            _tvGroup.Text = EmployeeVacationRegistrationOverviewViewModel.GROUP_LABEL_TEXT;
            _tvFilterBtnText.Text = EmployeeVacationRegistrationOverviewViewModel.FILTER_BTN_TEXT;
            _tvDescription.Text = EmployeeVacationRegistrationOverviewViewModel.DESCRIPTION_LABEL_TEXT;
            _sendReminderButton.Text = EmployeeVacationRegistrationOverviewViewModel.SEND_REMINDER_BUTTON_TEXT;
            _sendReminderTooltip.Setup(AulaInfoUrls.AulaInfoCalendarLocationAndSendReminderUrl);

            // The list uses a custom linear layout manager. The adapter's day-click event goes
            // through the shared helper to OnVacationRowClicked.
            _registrationOverviewRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            _vacationRegistrationAdapter = new VacationRegistrationOverviewAdapter();
            _registrationOverviewRecyclerView.SetAdapter(_vacationRegistrationAdapter);
            _vacationRegistrationAdapter.OnVacationClicked += (VacationDayViewModel vacationDay) =>
                _stressHelper.Run(() => OnVacationRowClicked(vacationDay));
        }

        private void AttachEvents()
        {
            _rlDeleteBtn.Click += OnDeleteBtnClick;
            _llFilterBtn.Click += OnFilterBtnClick;
            _llEditToolbar.Click += OnEditBtnClicked;
            _sendReminderButton.Click += OnSendReminderBtnClick;
        }

        private void OnSendReminderBtnClick(object sender, EventArgs e)
        {
            // The reminder page view model gets the event id, the number of children with pending
            // answers and the type. Subscribing to OnReminderSent lets this screen update its
            // warning without a reload.
            var sendReminderPageVm = new SendEventReminderPageViewModel(_registrationOverviewViewModel.EventId, _registrationOverviewViewModel.ChildrenPendingAnswers.Count, _registrationOverviewViewModel.Type);
            sendReminderPageVm.OnReminderSent += OnEventReminderSent;
            var intent = AulaBaseAppCompatActivity<SendEventReminderPageViewModel>.NewIntent<Droid.Activities.Calendar.Event.SendEventReminderActivity>(this, sendReminderPageVm);
            StartActivity(intent);
        }

        private void OnEventReminderSent()
        {
            // Uses the device's local clock as the new last-reminder time, then refreshes only the
            // warning view.
            _registrationOverviewViewModel.LastReminderDateTime = DateTime.Now;
            UpdateLastTimeReminderWasSentWarningInfo();
        }

        private void OnFilterBtnClick(object sender, EventArgs eventArgs)
        {
            _stressHelper.Run(FilterBtnHandler);
        }

        private void OnDeleteBtnClick(object sender, EventArgs eventArgs)
        {
            _stressHelper.Run(DeleteBtnHandler);
        }

        /// <summary>
        /// The progress overlay stays visible for both steps. They run one after the other because
        /// LoadWeeks needs the view model that LoadContent assigns. If the metadata comes back
        /// null, LoadWeeks returns at once and the overlay is hidden.
        /// </summary>
        private async Task LoadData()
        {
            _progressBar.SetVisibility(true);

            await LoadContent();
            await LoadWeeks();

            _progressBar.SetVisibility(false);
        }

        private void OnVacationRowClicked(VacationDayViewModel vacationDay)
        {
            // Setting the flag before starting the day screen makes the overview reload when the
            // user comes back.
            _shouldRefreshDataAfterResume = true;
            StartActivity(VacationRegistrationOverviewDayActivity.NewIntent(this, vacationDay, _registrationOverviewViewModel));
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.ToolBarItem);
            _toolbar.SetBackgroundResource(Resource.Color.theme_aula_details_nav_color);
            _textViewToolbar = (TextView)_toolbar.FindViewById(Resource.Id.ToolBarTitle);
            _textViewToolbar.Text = EmployeeVacationRegistrationOverviewViewModel.PAGE_TITLE;
            _tvEditToolbar = (TextView)_toolbar.FindViewById(Resource.Id.btn_editToolbarText);
            _llEditToolbar = (LinearLayout)_toolbar.FindViewById(Resource.Id.llEditToolbar);
            _relativeLayoutToolbar = (RelativeLayout)_toolbar.FindViewById(Resource.Id.relativeLayoutToolbar);
            // The edit text starts with a capital letter. The text view is hidden from
            // accessibility, and its container carries the same label as its content description,
            // so a screen reader announces the button once, as the container.
            _tvEditToolbar.Text = EmployeeVacationRegistrationOverviewViewModel.EDIT_BTN_TEXT.ToUpperFirstCharacter();
            _tvEditToolbar.ImportantForAccessibility = ImportantForAccessibility.No;
            _llEditToolbar.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _llEditToolbar.ContentDescription = EmployeeVacationRegistrationOverviewViewModel.EDIT_BTN_TEXT.ToUpperFirstCharacter();
            _tvEditToolbar.Gravity = GravityFlags.CenterVertical;
        }

        private void OnEditBtnClicked(object sender, EventArgs e)
        {
            // Guards against a failed metadata load that left the field null. The flag makes
            // OnResume reload after editing.
            if (_registrationOverviewViewModel is null) return;
            _shouldRefreshDataAfterResume = true;
            StartActivity(EditVacationRequestActivity.NewIntent(this, _registrationOverviewViewModel.GetEditVacationPageViewModel()));
        }

        private async Task LoadContent()
        {
            // This replaces the field entirely. On null the method returns without binding, so the
            // views keep their layout defaults.
            _registrationOverviewViewModel = await EmployeeVacationRegistrationOverviewViewModel.LoadVacationRequestMetadata(_vacationRegistrationId);

            if (_registrationOverviewViewModel is null) return;
            // Registers this activity as the filter's presenter, so a filter change can reach
            // OnDepartmentAndGroupFilterChanged.
            _registrationOverviewViewModel.Filter.SetPresenter(this);

            BindViewModelToView();
        }

        private async Task LoadWeeks()
        {
            if (_registrationOverviewViewModel is null) return;
            // ClosedDays is set before Data so that one NotifyDataSetChanged redraws the rows with
            // both. The filter button text is refreshed after every week load.
            _vacationRegistrationAdapter.ClosedDays = await _registrationOverviewViewModel.GetClosedDays();
            _vacationRegistrationAdapter.Data = await _registrationOverviewViewModel.GetWeeksData();

            _vacationRegistrationAdapter.NotifyDataSetChanged();
            SetFilterText();
        }

        private void BindViewModelToView()
        {
            UpdateLastTimeReminderWasSentWarningInfo();
            // SetVisibility(bool) is the ViewExtension helper that maps a flag to a view state.
            _sendReminderSectionContainer.SetVisibility(_registrationOverviewViewModel.ShouldShowSendReminderSection);
            _tvTitle.Text = _registrationOverviewViewModel.Title;
            _tvCreatorValue.Text = _registrationOverviewViewModel.CreatorAulaName;
            _tvInstitutionValue.Text = _registrationOverviewViewModel.InstitutionName;
            _tvTimeSpanValue.Text = _registrationOverviewViewModel.TimeSpanForEvent;
            _tvDescriptionValue.Text = _registrationOverviewViewModel.NoteToGuardians;
            _tvDepartmentValue.Text = _registrationOverviewViewModel.GetAggregatedDepartmentText;
            _tvGroupValue.Text = _registrationOverviewViewModel.GetAggregatedGroupText;
            // When answers are pending, the recipients view gets the missing children,
            // OpenVacationAction as its callback, the registration id and the edit permission.
            // Otherwise the whole container is hidden.
            if (_registrationOverviewViewModel.ShouldShowPendingAnswers)
            {
                _tvNotResponseValue.Setup(_registrationOverviewViewModel.RecipientLabelViewModelForMissingRespond, OpenVacationAction, _vacationRegistrationId, null, _registrationOverviewViewModel.HasPermissionToEditVacationRequests);
            }
            else
            {
                _llNotResponseContainer.SetVisibility(false);
            }
            _llInstitution.SetVisibility(_registrationOverviewViewModel.ShouldShowInstitutionLabel);
            _layoutDeadline.SetVisibility(_registrationOverviewViewModel.ShouldShowResponseDeadline);
            _tvDeadlineValue.Text = _registrationOverviewViewModel.DeadlineDateString;
            // Invisible keeps the space of the edit and delete controls in the layout, while Gone
            // would remove it.
            _llEditToolbar.Visibility = _registrationOverviewViewModel.ShouldShowEditButton ? ViewStates.Visible : ViewStates.Invisible;
            _rlDeleteBtn.Visibility = _registrationOverviewViewModel.ShouldShowDeleteButton ? ViewStates.Visible : ViewStates.Invisible;
        }

        private void UpdateLastTimeReminderWasSentWarningInfo()
        {
            _lastTimeReminderWasSentWarningInfo.SetWarningInfoText(_registrationOverviewViewModel.LastTimeReminderWasSentWaringInfoText);
            _lastTimeReminderWasSentWarningInfo.SetVisibility(_registrationOverviewViewModel.ShouldShowLastTimeReminderWasSentWarningInfo);
        }
        /// <summary>
        /// Shows the overlay while the request is deleted. The screen closes only when the view
        /// model returns true, and otherwise stays open.
        /// </summary>
        private async void DeleteBtnHandler()
        {
            _progressBar.SetVisibility(true);
            bool goBack = await _registrationOverviewViewModel.DeleteVacationRequest();
            _progressBar.SetVisibility(false);
            if (goBack)
            {
                Finish();
            }
        }

        private void FilterBtnHandler()
        {
            // Opens the department and group filter screen with the view model that the current
            // filter provides.
            var intent = ActivityListDepartmentAndGroupsFilteringActivity.NewIntent(this, _registrationOverviewViewModel.Filter.GetDepartmentAndGroupFilteringViewModel());
            StartActivity(intent);
        }

        private void SetFilterText()
        {
            // Appends the filter's current text after the fixed label, separated by one space.
            _tvFilterBtnText.Text = $"{EmployeeVacationRegistrationOverviewViewModel.FILTER_BTN_TEXT} {_registrationOverviewViewModel.Filter.GetFilterText()}";
        }

        public void OnDepartmentAndGroupFilterChanged()
        {
            // The work is posted to the main thread because it changes views. Only the weeks are
            // reloaded, not the request metadata.
            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                _progressBar.SetVisibility(true);
                await LoadWeeks();
                _progressBar.SetVisibility(false);
            });
        }
        private async void OpenVacationAction(long childId)
        {
            // Looks the child up in the loaded days. Nothing opens if the child is not found.
            var vacationChildrenDto = _vacationRegistrationAdapter.Data?.SelectMany(w => w.VacationDays).SelectMany(d => d.Children).FirstOrDefault(x => x.Child.Id == childId);
            if (vacationChildrenDto is null) return;

            // The response id comes from the matching day entry. It is used to fetch the child's
            // existing answer, and nothing opens when the fetch returns null.
            var responseId = vacationChildrenDto.VacationRegistrationResponseId;
            var data = await EmployeeVacationRegistrationOverviewViewModel.GetExistingVacationRequestForChild(responseId);
            if (data is not null)
            {
                _shouldRefreshDataAfterResume = true;
                // The child's name, metadata and id are taken from the overview's day entry, and
                // the institution code from the loaded request. They are copied into the fetched
                // data before the guardian registration screen opens with that response id.
                data.RelatedChild.ChildName = vacationChildrenDto.Child.Name;
                data.RelatedChild.ChildMetadata = vacationChildrenDto.Child.Metadata;
                data.RelatedChild.ChildInstitutionProfileId = vacationChildrenDto.Child.Id;
                data.RelatedChild.ChildInstitutionCode = _registrationOverviewViewModel.InstitutionCode;
                var intent = GuardianRegisterVacationOnEmployeeRequestActivity.NewIntent(this, data, true, responseId);
                StartActivity(intent);
            }
        }

        protected override void OnDestroy()
        {
            // Unsubscribes the four click handlers that AttachEvents added before the base class
            // tears the activity down.
            DetachEvents();
            base.OnDestroy();
        }

        private void DetachEvents()
        {
            _rlDeleteBtn.Click -= OnDeleteBtnClick;
            _llFilterBtn.Click -= OnFilterBtnClick;
            _llEditToolbar.Click -= OnEditBtnClicked;
            _sendReminderButton.Click -= OnSendReminderBtnClick;
        }
    }
}
