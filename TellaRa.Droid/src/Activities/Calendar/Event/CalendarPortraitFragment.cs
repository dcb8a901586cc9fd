/*
 * Shows a month calendar above a vertical list of events, both bound to the calendar view model
 * that the parent overview fragment holds. When the view is created, it looks up the views, builds
 * the list adapter around the month view, and wires the click, date and loading events. Each
 * module resume rebuilds the adapter, reloads the first page and reloads the month view. Scrolling
 * near the end of the list pages in more events. Refreshing and paging both pass their steps
 * through one debounce helper and one single-task executor, and each step receives a cancellation
 * token that it checks first.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Configuration;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Interface;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.CalendarMonthView;
using TellaRa.Plugins.TaskManagers;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.EventEditForm;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    public class CalendarPortraitFragment :
        AulaBaseFragment,
        ICalendarOverviewFragment
    {
        /// <summary>
        /// Built with a 500 ms span and shared by ShouldLoadMore and RefreshData, so paging and
        /// full refreshes run through the same executor instance.
        /// </summary>
        private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new(TimeSpan.FromMilliseconds(500));
        private bool _firstLoad = true;

        private OutOfBoundCatchingLinearLayoutManager _mLayoutManager;
        private ImageView _btnCreateEvent;
        private TooltipButton _helpTooltipButton;
        private TextView _tvCalendarMenu;
        private LinearLayout _layoutCalendarMenu;
        private CustomCalendarViewMonth _cvEvent;
        private ViewGroup _pbLoading;
        private RecyclerView _rvEvents;
        private CalendarPortraitAdapter _adapterCalendar;
        private Context _context;

        /// <summary>
        /// _stressClickHelper wraps taps and date-driven refreshes, while _loadDataHandler wraps
        /// the loading jobs, so the two kinds of work are debounced separately.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        private readonly HandlingStressClickHelper _loadDataHandler = new();
        private LinearLayout _btnSwitchView;
        private TextView _lblSwitchViewButton;

        protected override string MainModuleType => "calendar";

        /// <summary>
        /// Resolved from the parent on every access, so it is null before the fragment has a
        /// parent. The cast throws if the parent is another fragment type. CreateView,
        /// SetupRecyclerView and CreateListener use it without a null check, so the parent must be
        /// attached before OnViewCreated.
        /// </summary>
        private CalendarMainViewModel _calendarMainViewModel =>
            ((CalendarOverviewFragment)ParentFragment)?.CalendarMainViewModel;

        public static CalendarPortraitFragment NewInstance()
        {
            var fragment = new CalendarPortraitFragment();
            var arguments = new Bundle();
            // An empty Bundle is attached so Arguments is never null for this fragment.
            fragment.Arguments = arguments;

            return fragment;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            // Kept for building the month view in CreateView and the calendar menu intent in
            // OnCalendarMenu_Click.
            _context = context;
        }

        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is not attached here because the fragment manager adds the returned view to
            // the container itself.
            return inflater.Inflate(Resource.Layout.fragment_overview_portrait_event, container, attachToRoot: false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // CreateView has to run first because every later call reads the view fields it
            // assigns. SetupRecyclerView needs _rvEvents and _cvEvent, and CreateListener needs
            // the buttons and _cvEvent.
            CreateView(view);
            SetupRecyclerView();
            CreateListener();
            SetupCreateBtnVisiblity();
            SetupTooltipButton();
        }

        public override void OnMainModuleResume()
        {
            base.OnMainModuleResume();
            HandleWhenViewIsResumed();
        }

        /// <summary>
        /// Runs on every module resume, so the create button rule is re-checked, the list is
        /// rebuilt and reloaded, and the month view reloads its own data.
        /// </summary>
        private void HandleWhenViewIsResumed()
        {
            SetupCreateBtnVisiblity();

            RefreshData();

            _cvEvent.LoadData();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // The switch-view button is shown only in landscape and hidden (Gone) in every other
            // orientation.
            _btnSwitchView.Visibility = Resources.Configuration?.Orientation == Android.Content.Res.Orientation.Landscape
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        private void SetupCreateBtnVisiblity()
        {
            _btnCreateEvent.Visibility = CalendarMainViewModel.CanCreateEvent
                ? ViewStates.Visible
                : ViewStates.Gone;

            // Same landscape rule as in OnConfigurationChanged, applied here so the button is
            // correct on first display and on resume.
            _btnSwitchView.Visibility = Resources.Configuration?.Orientation == Android.Content.Res.Orientation.Landscape
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        private void CreateView(View view)
        {
            _layoutCalendarMenu = view.FindViewById<LinearLayout>(Resource.Id.layout_calendar_menu);
            _tvCalendarMenu = view.FindViewById<TextView>(Resource.Id.tv_calendar_menu);
            _tvCalendarMenu.Text = CalendarMainViewModel.CalendarMenuText;
            _tvCalendarMenu.ContentDescription = $"{CalendarMainViewModel.CalendarMenuText} {Locales.AccessibilityGenericTexts.BUTTON}";
            _tvCalendarMenu.ContentDescription = CalendarMainViewModel.CalendarMenuText;

            // The month view is created in code rather than looked up in the layout, and it is
            // handed to the adapter together with the portrait view model.
            _cvEvent = new CustomCalendarViewMonth(_context);
            _cvEvent.Setup(_calendarMainViewModel);

            _rvEvents = view.FindViewById<RecyclerView>(Resource.Id.recyclerviewEvent);

            _pbLoading = view.FindViewById<ViewGroup>(Resource.Id.layout_loading);

            _btnCreateEvent = view.FindViewById<ImageView>(Resource.Id.btn_create_event);
            _btnCreateEvent.ContentDescription = CalendarMainViewModel.CreateText;

            _helpTooltipButton = view.FindViewById<TooltipButton>(Resource.Id.help_tooltip_button);

            _btnSwitchView = view.FindViewById<LinearLayout>(Resource.Id.button_switch_view);
            _btnSwitchView.TranslationZ = 1000;  // needed for correct z-layering with screen-reader shortcut. placed on top of calendar arrow
            _lblSwitchViewButton = view.FindViewById<TextView>(Resource.Id.tv_switch_view);
            _lblSwitchViewButton.Text = CalendarMainViewModel.SwitchViewText;
        }

        private void SetupRecyclerView()
        {
            // Vertical and not reversed, so the first item is at the top and later items load
            // below it.
            _mLayoutManager = new OutOfBoundCatchingLinearLayoutManager(
                Activity, LinearLayoutManager.Vertical, false);

            CreateAdapter();

            _rvEvents.SetLayoutManager(_mLayoutManager);
            _rvEvents.AddOnScrollListener(new EventPortraitScrollListener(this));

            // Removing before adding keeps a single subscription when the view is recreated while
            // the same view model lives on.
            _calendarMainViewModel.PortraitVM.OnLoadingStateChanged -= OnPortraitVmOnLoadingStateChanged;
            _calendarMainViewModel.PortraitVM.OnLoadingStateChanged += OnPortraitVmOnLoadingStateChanged;
        }

        private void SetupTooltipButton()
        {
            _helpTooltipButton.Setup(AulaInfoUrls.AulaInfoCalendarOverviewUrl);
        }
        
        /// <summary>
        /// Only reacts when loading starts: true triggers a main-thread NotifyDataSetChanged, false
        /// returns at once.
        /// </summary>
        private void OnPortraitVmOnLoadingStateChanged(bool isLoading)
        {
            if (!isLoading)
                return;
            
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                try
                {
                    _adapterCalendar.NotifyDataSetChanged();
                }
                catch (Java.Lang.IndexOutOfBoundsException)
                {
                    // Ignore this exception because it might be caused by a very rare race condition where it will try to update the data set change while the recycler view is being scrolled.
                }
            });
        }

        /// <summary>
        /// The old adapter's DeleteNotification handler is removed first, so a replaced adapter no
        /// longer forwards deletions to this fragment.
        /// </summary>
        private void CreateAdapter()
        {
            if (_adapterCalendar != null)
            {
                _adapterCalendar.DeleteNotification -= OnDeleteNotification;
            }

            _adapterCalendar = new CalendarPortraitAdapter(
                this, _cvEvent, _calendarMainViewModel.PortraitVM);
            _adapterCalendar.DeleteNotification += OnDeleteNotification;

            // SwapAdapter with true recycles the existing item views when an adapter is already
            // set. Otherwise the adapter is set for the first time, and the null checks skip the
            // update if the list view does not exist yet.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_rvEvents?.GetAdapter() != null)
                {
                    _rvEvents.SwapAdapter(_adapterCalendar, true);
                }
                else
                {
                    _rvEvents?.SetAdapter(_adapterCalendar);
                }
            });
        }

        /// <summary>
        /// Called from the scroll listener, possibly on every scroll callback near the end of the
        /// list. The debounce helper, the PortraitVM.ShouldLoadMore flag and the executor decide
        /// whether a page load actually happens.
        /// </summary>
        public void ShouldLoadMore()
        {
            _loadDataHandler?.Run(async () =>
            {
                if ((_calendarMainViewModel?.PortraitVM?.ShouldLoadMore ?? false) && _singleTaskExecutionManager != null)
                {
                    await _singleTaskExecutionManager.RunTaskAsync(true, async (cancellationToken) =>
                    {
                        if (cancellationToken.IsCancellationRequested)
                            return;

                        // Paging normally asks for the next page (loadNext true). If the parent
                        // has ForceNewLoad set, this load uses false instead and clears the flag,
                        // so only one forced load happens and later scrolls page normally again.
                        var loadNext = true;

                        if (ParentFragment is CalendarOverviewFragment
                        {
                            ForceNewLoad: true
                        } calendarOverview)
                        {
                            loadNext = false;
                            calendarOverview.ForceNewLoad = false;
                        }

                        // Falls back to a completed task when the view model is gone, so the step
                        // finishes without loading.
                        await (_calendarMainViewModel?.PortraitVM?.LoadData(cancellationToken, loadNext) ??
                               Task.CompletedTask);
                    }, async (cancellationToken) =>
                    {
                        if (cancellationToken.IsCancellationRequested)
                            return;

                        // The second step pushes whatever the load produced into the current
                        // adapter. It is skipped if the adapter or the portrait view model is
                        // missing.
                        if (_calendarMainViewModel?.PortraitVM != null && _adapterCalendar != null)
                        {
                            await _adapterCalendar.UpdateData(_calendarMainViewModel.PortraitVM);
                        }
                    });
                }
            });
        }

        private void CreateListener()
        {
            _cvEvent.DateChange += DateSelect;
            _cvEvent.MonthChange += MonthChange;

            // Does nothing without a popup view model. With a single create option it opens the
            // event form directly. Otherwise a popup offers event or meeting creation, and each
            // choice goes through the same click debounce.
            _btnCreateEvent.Click += ((sender, e) =>
            {
                if (CalendarMainViewModel.CalendarCreateEventPopupViewModel == null)
                    return;

                if (CalendarMainViewModel.CalendarCreateEventPopupViewModel.HasOnlyOneCreateOption)
                {
                    _stressClickHelper.Run(OnCreateEventClicked);
                    return;
                }

                var eventMultiCreationLayout = new EventMultiCreationLayout(Activity, _btnCreateEvent, CalendarMainViewModel.CalendarCreateEventPopupViewModel);
                eventMultiCreationLayout.OnCreateEventClicked += () => _stressClickHelper.Run(OnCreateEventClicked);
                eventMultiCreationLayout.OnCreateMeetingEventClicked += () => _stressClickHelper.Run(OnCreateMeetingEventClicked);
                eventMultiCreationLayout.Show();
            });

            _layoutCalendarMenu.Click += OnCalendarMenu_Click;
            _calendarMainViewModel.OnSelectedDateChange += OnPortraitViewModelUpdate;
            _btnSwitchView.Click += OnScreenReaderSwitchViewClicked;
        }

        private void OnCreateEventClicked()
        {
            // The new event starts at the selected create date and ends 60 minutes later, so a
            // 10:00 selection gives 10:00 to 11:00.
            var eventEditFormViewModel = new EventEditFormViewModel(null, null)
            {
                StartDateTime = _calendarMainViewModel.SelectedDateForCreateEvent,
                EndDateTime = _calendarMainViewModel.SelectedDateForCreateEvent.AddMinutes(60)
            };

            // Request code 10002 is matched in OnActivityResult to refresh the list once the form
            // returns.
            StartActivityForResult(EventEditFormActivity.NewIntent(Context, eventEditFormViewModel, false, null), 10002);
        }

        /// <summary>
        /// The recipients are populated and awaited before the meeting editor is started, so the
        /// editor opens with them already filled.
        /// </summary>
        private async void OnCreateMeetingEventClicked()
        {
            var viewModel = new TellaRa.ViewModels.Calendar.ConversationMeeting.EditConversationMeetingViewModel(_calendarMainViewModel.SelectedDate);
            await viewModel.PopulateFullProfileRecipientsIfInGroupDashboard();
            StartActivity(EditMeetingActivity.NewIntent(Context, viewModel));
        }

        private void OnDeleteNotification(object sender, EventPortraitViewModel e)
        {
            _calendarMainViewModel.DeleteNotification(e.Id);
        }

        private async void DateSelect(object sender, DateTime date)
        {
            await _calendarMainViewModel.SetSelectedDate(date);
        }

        private void MonthChange(object sender, bool isScrollNext)
        {
            // Starts from the 1st of the current view month, so a view date on the 31st becomes
            // the 1st. Moving by one month then always lands on the 1st of the next or previous
            // month, whatever the month lengths.
            var selectDate = new DateTime(_calendarMainViewModel.ViewDate.Year, _calendarMainViewModel.ViewDate.Month, 1);
            if (isScrollNext)
            {
                selectDate = selectDate.AddMonths(1);
            }
            else
            {
                selectDate = selectDate.AddMonths(-1);
            }

            _calendarMainViewModel.SetViewDateForSwitchMonth(selectDate);
        }

        private async void OnCalendarMenu_Click(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                // The menu receives the current event types, delegated-resource flag, shared
                // resources and only-my-events setting. Its callback writes the chosen types and
                // only-my-events back into the filter view model.
                CalendarMenuActivity.CalendarMenuActivityTransferPayload transferPayload = new()
                {
                    MenuViewModel = new CalendarMenuViewModel(
                        _calendarMainViewModel.CalendarFilterViewModel.ChosenEventTypeList,
                        _calendarMainViewModel.PortraitVM.IsShowingDelegatedResource,
                        _calendarMainViewModel.CalendarFilterViewModel.ChosenSharedResourcesVM)
                    {
                        ShowOnlyMyEvents =
                            _calendarMainViewModel.CalendarFilterViewModel.ShowOnlyMyEvents
                    },
                    OnChosenEventTypesChangedHandler = new Action<CalendarMenuFilteringChangeModel>(
                        (CalendarMenuFilteringChangeModel changeModel) =>
                        {
                            _calendarMainViewModel.CalendarFilterViewModel.ChosenEventTypeList = changeModel.ChosenTypes;
                            _calendarMainViewModel.CalendarFilterViewModel.ShowOnlyMyEvents = changeModel.ShowOnlyMyEvents;
                        })
                };

                // Started through the parent fragment rather than this fragment.
                ParentFragment.StartActivity(CalendarMenuActivity.NewIntent(_context, transferPayload));
            });
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Refreshes for any result code from the event form, including a cancelled one.
            if (requestCode == 10002)
            {
                RefreshData();
            }
        }

        private void OnPortraitViewModelUpdate(DateTime viewDate)
        {
            // Fired by the view model when the selected date changes, and debounced like a tap
            // before the list is rebuilt and reloaded.
            _stressClickHelper.Run(RefreshData);
        }

        /// <summary>
        /// Rebuilds the adapter, then gives the executor three steps: set or swap the adapter on
        /// the main thread, load the first page with loadNext false, and push the loaded data into
        /// the adapter. Each step checks the token first; the first returns a cancelled task when
        /// cancellation is requested. It returns at once when there is no view model, for example
        /// before the fragment has a parent.
        /// </summary>
        private void RefreshData()
        {
            if (_calendarMainViewModel == null)
                return;

            if (_adapterCalendar != null)
            {
                _adapterCalendar.DeleteNotification -= OnDeleteNotification;
            }

            _adapterCalendar = new CalendarPortraitAdapter(
                this, _cvEvent, _calendarMainViewModel.PortraitVM);
            _adapterCalendar.DeleteNotification += OnDeleteNotification;
            // Captured so the final adapter update reads the same view model instance, rather than
            // resolving it from the parent again later.
            var calendarViewModel = _calendarMainViewModel;

            _loadDataHandler.Run(async () =>
            {
                await _singleTaskExecutionManager.RunTaskAsync(true, (cancellationToken) =>
                {
                    if (cancellationToken.IsCancellationRequested)
                        return Task.FromCanceled(cancellationToken);
                    
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        if (_rvEvents?.GetAdapter() != null)
                        {
                            _rvEvents.SwapAdapter(_adapterCalendar, true);
                        }
                        else
                        {
                            _rvEvents?.SetAdapter(_adapterCalendar);
                        }
                    });

                    return Task.CompletedTask;
                }, async (cancellationToken) =>
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;
                    
                    await _calendarMainViewModel.PortraitVM.LoadData(cancellationToken, false);
                }, async (cancellationToken) =>
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;
                    
                    await _adapterCalendar.UpdateData(calendarViewModel.PortraitVM);
                });
            });
        }

        private void ShowLoading()
        {
            _pbLoading.Visibility = ViewStates.Visible;
        }

        private void ShowLoading(bool isShow)
        {
            _pbLoading.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SelectCurrentDay(object sender, EventArgs e)
        {
            _calendarMainViewModel.SetSelectedDate(DateTime.Today.Date);

            if (TellaRa.Utils.DateUtils.CompareMonth(_calendarMainViewModel.SelectedDate, DateTime.Today) == 0)
            {
                _cvEvent.UpdateDateSelect(DateTime.Today.Date);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Always true for this fragment, which marks it to the interface's users as the portrait
        /// overview.
        /// </summary>
        public bool IsPortraitOverview => true;

        /// <summary>
        /// Set by the owner. When it is null, the switch-view button does nothing.
        /// </summary>
        public Action OnScreenReaderSwitchViewButtonClickedAction { get; set; }

        private void OnScreenReaderSwitchViewClicked(object sender, EventArgs e)
        {
            OnScreenReaderSwitchViewButtonClickedAction?.Invoke();
        }


        /// <summary>
        /// Holds a reference to the fragment and forwards near-end scrolls to ShouldLoadMore.
        /// </summary>
        private class EventPortraitScrollListener : RecyclerView.OnScrollListener
        {
            private readonly CalendarPortraitFragment _calendarPortraitFragment;
            
            public EventPortraitScrollListener(CalendarPortraitFragment calendarPortraitFragment)
            {
                _calendarPortraitFragment = calendarPortraitFragment;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                LinearLayoutManager linearLayoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();
                int itemCount = linearLayoutManager.ItemCount;
                int lastItem = linearLayoutManager.FindLastVisibleItemPosition();

                // Triggers when ten or fewer items lie past the last visible one. With 50 items
                // and last visible 41, 9 ≤ 10 triggers; at 39, 11 does not. An empty list gives 0
                // − (−1) = 1, so it also triggers.
                if (itemCount - lastItem <= 10)
                {
                    LoadMoreIfReachedBottom(recyclerView);
                }
            }

            private void LoadMoreIfReachedBottom(RecyclerView recyclerView)
            {
                _calendarPortraitFragment.ShouldLoadMore();
            }
        }
    }
}
