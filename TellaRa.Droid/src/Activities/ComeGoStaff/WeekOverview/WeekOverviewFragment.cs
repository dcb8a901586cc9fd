/*
 * Shows a staff member's week overview of child presence. It uses a tablet or phone view model
 * depending on the device, and every branch picks the matching view-model and adapter pair. User
 * input (arrows, date picker, filter buttons, pull-to-refresh, filter-bar messages) is forwarded
 * to the active view model. The view model then calls back through the view interfaces to update
 * labels, spinners and the list, and those callbacks are posted to the main thread. Events are
 * wired in OnViewCreated and removed in OnDestroyView. The view model's IsShowing flag, set from
 * the resume and pause hooks, decides whether filter-bar messages trigger a reload.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm;
using TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.DepartmentAndGroupsFiltering;
using TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.GeneralFiltering;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.DomainService.ComeGo;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;
using DateTimePickerType = TellaRa.Droid.Views.DateTimePicker.DateTimePickerType;
using AndroidX.Fragment.App;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Activities.ComeGoStaff.WeekOverview.PresenceChildren;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Activities.ComeGoStaff.WeekOverview.EditTimes;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview
{
    /// <summary>
    /// Implements both the phone and tablet view interfaces. Only one of the two view-model fields
    /// is assigned in a given run, so each method branches on isTablet before touching a view model
    /// or adapter.
    /// </summary>
    public class WeekOverviewFragment : AulaBaseFragment, IActivityListFilteringPresenter, IComeGoEmployeeWeekOverviewViewPhoneInterface,
        IComeGoEmployeeWeekOverviewViewBaseInterface, IComeGoEmployeeWeekOverviewViewTabletInterface
    {
        private Button _institutionFilterBtn;
        private Button _statusFilterBtn;
        private Button _thisWeekBtn;
        private RelativeLayout _presenceIndicatorBtn;
        private RelativeLayout _backInTime;
        private RelativeLayout _forwardInTime;
        private LinearLayout _chosenTimeBtn;
        private DateTimePickerLabelEditor _dateFilterBtn;
        private RecyclerView _weekOverviewRecyclerView;
        private WeekOverviewPhoneListAdapter _weekOverviewPhoneListAdapter;
        private WeekOverviewTabletListAdapter _weekOverviewTabletListAdapter;
        private SwipeRefreshLayout _swipeRefreshView;
        private LinearLayout _headerLl;
        private TextView _closedDayText;
        private LinearLayout _closedDayLl;
        /// <summary>
        /// Assigned with ??= in OnViewCreated, so the instance outlives a destroyed view. A
        /// recreated view keeps the same filter and date state, while the adapter and RecyclerView
        /// wiring are rebuilt.
        /// </summary>
        private ComeGoEmployeeWeekOverviewPhoneViewModel _weekOverviewPhoneVM;
        private ComeGoEmployeeWeekOverviewTabletViewModel _weekOverviewTabletVM;
        private TextView _presenceIndicatorBtnText;
        private ImageView _presenceIndicatorBtnImage;

        protected override string MainModuleType => "presence";

        /// <summary>
        /// Read from DeviceManager on every access. The branches assume it stays the same for the
        /// fragment's lifetime, because only the matching view-model field is ever created.
        /// </summary>
        private bool isTablet => DeviceManager.Instance.IsTablet;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework attaches the returned view to
            // the container itself.
            return inflater.Inflate(Resource.Layout.ComeGoEmployeeWeekOverviewPageLayout, container, attachToRoot: false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // CreateView must run first because SetupStaticTexts and RegisterEvents dereference
            // the fields it fills. The handlers read the view-model fields assigned further down,
            // so those must be set before any input or message is handled.
            CreateView(view);
            SetupStaticTexts();
            RegisterEvents();
            if (isTablet)
            {
                // ??= reuses a view model kept from an earlier view. The adapter and layout
                // manager are always created anew, because the RecyclerView found in CreateView is
                // new each time.
                _weekOverviewTabletVM ??= new ComeGoEmployeeWeekOverviewTabletViewModel(this,
                    new ComeGoEmployeeDashboardWeekOverviewDomainService(),
                    new ComeGoServiceManager());

                // Registers this fragment as the filter's presenter, so changes made in the
                // filtering pages come back through OnFilteringChanged and SetupGroupFilterText.
                _weekOverviewTabletVM.Filter.SetPresenter(this);

                _weekOverviewTabletListAdapter = new WeekOverviewTabletListAdapter(_weekOverviewTabletVM);
                _weekOverviewRecyclerView.SetAdapter(_weekOverviewTabletListAdapter);
                _weekOverviewRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            }
            else
            {
                _weekOverviewPhoneVM ??= new ComeGoEmployeeWeekOverviewPhoneViewModel(this,
                    new ComeGoEmployeeDashboardWeekOverviewDomainService(),
                    new ComeGoServiceManager());

                _weekOverviewPhoneVM.Filter.SetPresenter(this);

                _weekOverviewPhoneListAdapter = new WeekOverviewPhoneListAdapter(_weekOverviewPhoneVM);
                _weekOverviewRecyclerView.SetAdapter(_weekOverviewPhoneListAdapter);
                _weekOverviewRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            }
        }

        /// <summary>
        /// Module-level resume and pause toggle IsShowing. That flag gates the filter-bar message
        /// handler in RegisterEvents, so an overview that is not showing does not reload.
        /// </summary>
        public override void OnMainModuleResume()
        {
            base.OnMainModuleResume();
            SetIsShowing(true);
        }

        public override void OnMainModulePause()
        {
            base.OnMainModulePause();
            SetIsShowing(false);
        }

        /// <summary>
        /// Dereferences the view model for the current device type, so it may only be called after
        /// OnViewCreated has created it.
        /// </summary>
        private void SetIsShowing(bool isShowing)
        {
            if (isTablet)
            {
                _weekOverviewTabletVM.IsShowing = isShowing;
            }
            else
            {
                _weekOverviewPhoneVM.IsShowing = isShowing;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            SetIsShowing(true);
            // Runs on every resume, including the return from the filtering activities this
            // fragment starts, so the labels reflect any change made there.
            SetFilterAndDateText();
        }

        private void SetFilterAndDateText()
        {
            SetInstitutionFilteringText();
            SetDateTimeFilterText();
        }

        private void SetDateTimeFilterText()
        {
            if (isTablet)
            {
                _weekOverviewTabletVM.SetDateTimeFilterText();
            }
            else
            {
                _weekOverviewPhoneVM.SetDateTimeFilterText();
            }
        }

        /// <summary>
        /// Only loads filtering data while the button text is empty, which in practice means the
        /// first resume after the view is created. Later text changes arrive through
        /// SetupGroupFilterText instead. As async void, the caller does not wait, and the text is
        /// set once loading finishes.
        /// </summary>
        private async void SetInstitutionFilteringText()
        {
            if (string.IsNullOrEmpty(_institutionFilterBtn.Text))
            {
                if (isTablet)
                {
                    await _weekOverviewTabletVM.Filter.LoadFilteringData();
                    _institutionFilterBtn.Text = _weekOverviewTabletVM.Filter.DepartmentAndGroupFilterText;
                }
                else
                {
                    await _weekOverviewPhoneVM.Filter.LoadFilteringData();
                    _institutionFilterBtn.Text = _weekOverviewPhoneVM.Filter.DepartmentAndGroupFilterText;
                }
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            DetachEvents();
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Looks up every view used by the fragment and applies the device-specific visibility and
        /// accessibility settings.
        /// </summary>
        private void CreateView(View view)
        {
            _institutionFilterBtn = view.FindViewById<Button>(Resource.Id.institutionFilterBtn);
            _statusFilterBtn = view.FindViewById<Button>(Resource.Id.structureFilterBtn);
            _weekOverviewRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.comeGoWeekOverviewlstView);
            _dateFilterBtn = view.FindViewById<DateTimePickerLabelEditor>(Resource.Id.achievementsMonthFilterBtn);
            _dateFilterBtn.SetBackgroundResource(global::Android.Resource.Color.Transparent);
            _presenceIndicatorBtn = view.FindViewById<RelativeLayout>(Resource.Id.childAssignmentBtn);
            _presenceIndicatorBtnText = view.FindViewById<TextView>(Resource.Id.presenceLabelTv);
            _presenceIndicatorBtnImage = view.FindViewById<ImageView>(Resource.Id.presenceLabelImg);
            _backInTime = view.FindViewById<RelativeLayout>(Resource.Id.backInTimeBtnLayout);
            _forwardInTime = view.FindViewById<RelativeLayout>(Resource.Id.forwardInTimeBtnLayout);
            _chosenTimeBtn = view.FindViewById<LinearLayout>(Resource.Id.chosenTimeBtn);
            _thisWeekBtn = view.FindViewById<Button>(Resource.Id.thisWeekBtn);
            _swipeRefreshView = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshContiner);
            _headerLl = view.FindViewById<LinearLayout>(Resource.Id.headerLl);
            _closedDayText = view.FindViewById<TextView>(Resource.Id.absencesTv);
            _closedDayLl = view.FindViewById<LinearLayout>(Resource.Id.closedDayLl);
            // The closed-day banner starts hidden and is only shown by SetCloseDay on a phone.
            _closedDayLl.Visibility = ViewStates.Gone;
            // The arrows step by a week on a tablet and by a day on a phone, so their
            // accessibility descriptions differ accordingly.
            _backInTime.ContentDescription = isTablet ? 
                ComeGoEmployeeWeekOverviewViewmodel.COME_GO_WEEKLY_OVERVIEW_PREVIOUS_WEEK : ComeGoEmployeeWeekOverviewViewmodel.COME_GO_WEEKLY_OVERVIEW_PREVIOUS_DAY;
            _forwardInTime.ContentDescription = isTablet ? 
                ComeGoEmployeeWeekOverviewViewmodel.COME_GO_WEEKLY_OVERVIEW_NEXT_WEEK : ComeGoEmployeeWeekOverviewViewmodel.COME_GO_WEEKLY_OVERVIEW_NEXT_DAY;
            // A tablet hides the presence indicator and opens presence per date through
            // OpenPresenceLabel. A phone hides the this-week button, which OnThisWeekClicked
            // ignores there anyway.
            if (DeviceManager.Instance.IsTablet)
            {
                _presenceIndicatorBtn.Visibility = ViewStates.Gone;
            }
            else
            {
                _thisWeekBtn.Visibility = ViewStates.Gone;
            }
        }

        private void SetupStaticTexts()
        {
            _dateFilterBtn.PickerType = DateTimePickerType.ShortDate;
            _statusFilterBtn.Text = ComeGoEmployeeWeekOverviewViewmodel.FILTER_BUTTON_TEXT;
            _thisWeekBtn.Text = ComeGoEmployeeWeekOverviewViewmodel.THIS_WEEK_TEXT;
            // Assigning PaintFlags replaces all existing flags, so anti-aliasing is set again
            // alongside the underline.
            _thisWeekBtn.PaintFlags = PaintFlags.UnderlineText | PaintFlags.AntiAlias;
        }

        #region IComeGoEmployeeWeekOverviewViewPhoneInterface

        /// <summary>
        /// Views may only be touched on the main thread. This callback and the ones below are
        /// posted there because the view model may call them from another thread.
        /// </summary>
        public void SetupPresenceIndicatorText(string presenceIndicatorText)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _presenceIndicatorBtnText.Text = presenceIndicatorText;
            });
        }

        /// <summary>
        /// On a tablet the label shows the view model's WeekNumber string instead of the picker's
        /// own date formatting, which the phone uses through UpdateText.
        /// </summary>
        public void SetupChosenTimeText(DateTime chosenTime)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _dateFilterBtn.DateTime = chosenTime;
                if (isTablet)
                {
                    _dateFilterBtn.UpdateTextWithCustomString(_weekOverviewTabletVM.WeekNumber);
                }
                else
                {
                    _dateFilterBtn.UpdateText();
                }
            });
        }

        #endregion

        /// <summary>
        /// The header row is hidden whenever the active filter has no SelectingData, and shown
        /// otherwise.
        /// </summary>
        public void SetupGroupFilterText(string groupFilterText)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if ((isTablet && _weekOverviewTabletVM.Filter.SelectingData == null) ||
                    (!isTablet && _weekOverviewPhoneVM.Filter.SelectingData == null))
                {
                    _headerLl.Visibility = ViewStates.Gone;
                }
                else
                {
                    _headerLl.Visibility = ViewStates.Visible;
                }
                _institutionFilterBtn.Text = groupFilterText;
            });
        }

        /// <summary>
        /// Invoked by the filter presenter and by the filter-bar message handler. As async void,
        /// callers continue before the view model finishes reloading.
        /// </summary>
        public async void OnFilteringChanged()
        {
            if (isTablet)
            {
                await _weekOverviewTabletVM.FilterChanged();
            }
            else
            {
                await _weekOverviewPhoneVM.FilterChanged();
            }
        }

        /// <summary>
        /// Rebinds the whole list, for use after a full reload rather than a paged insert.
        /// </summary>
        public void RefreshTableView()
        {
            if (isTablet)
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _weekOverviewTabletListAdapter.NotifyDataSetChanged();
                });
            }
            else
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _weekOverviewPhoneListAdapter.NotifyDataSetChanged();
                });
            }
        }

        /// <summary>
        /// Every subscription here needs a matching removal in DetachEvents. The text and image of
        /// the presence indicator share one handler so that both respond to taps.
        /// </summary>
        private void RegisterEvents()
        {
            _institutionFilterBtn.Click += OnFilterBtnClicked;
            _statusFilterBtn.Click += OnStatusBtnClicked;
            _backInTime.Click += OnBackInTimeBtnClicked;
            _chosenTimeBtn.Click += OnChosenTimeBtnClicked;
            _forwardInTime.Click += OnForwardInTimeBtnClicked;
            _presenceIndicatorBtnText.Click += OnPresenceBtnClicked;
            _presenceIndicatorBtnImage.Click += OnPresenceBtnClicked;
            _dateFilterBtn.OnDateTimeChanged += OnChosenTimeChanged;
            _thisWeekBtn.Click += OnThisWeekClicked;
            InitPullToRefresh();
            // The message handler hops to the main thread and reloads only when the active view
            // model reports IsShowing.
            TellaRa.Utils.MessagingCenter.FilterProfileBarMessagingCenter.Subscribe(this, (obj) =>
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    if (isTablet)
                    {
                        if (_weekOverviewTabletVM.IsShowing)
                        {
                            OnFilteringChanged();
                        }
                    }
                    else
                    {
                        if (_weekOverviewPhoneVM.IsShowing)
                        {
                            OnFilteringChanged();
                        }
                    }
                });
            });
        }

        /// <summary>
        /// The Refresh handler is an anonymous lambda, so DetachEvents cannot remove it. After the
        /// reload it rebinds the list, and the spinner is turned off by the view model through
        /// StopLoading.
        /// </summary>
        private void InitPullToRefresh()
        {
            _swipeRefreshView.SetColorSchemeResources(Resource.Color.primary);
            _swipeRefreshView.Refresh += async (a, c) =>
            {
                if (isTablet)
                {
                    await _weekOverviewTabletVM.ReloadData();
                }
                else
                {
                    await _weekOverviewPhoneVM.ReloadData();
                }
                RefreshTableView();
            };
        }

        /// <summary>
        /// Only acts on a tablet. On a phone the button is hidden in CreateView.
        /// </summary>
        private void OnThisWeekClicked(object sender, EventArgs e)
        {
            if (isTablet)
            {
                _weekOverviewTabletVM.GoToThisWeek();
            }
        }

        private void OnFilterBtnClicked(object sender, EventArgs e)
        {
            if (isTablet)
            {
                Intent intent = ActivityListDepartmentAndGroupsFilteringActivity.NewIntent(
                    Context, _weekOverviewTabletVM.Filter.GetDepartmentAndGroupFilteringPageViewModel());
                StartActivity(intent);
            }
            else
            {
                Intent intent = ActivityListDepartmentAndGroupsFilteringActivity.NewIntent(
                    Context, _weekOverviewPhoneVM.Filter.GetDepartmentAndGroupFilteringPageViewModel());
                StartActivity(intent);
            }
        }

        private void OnForwardInTimeBtnClicked(object sender, EventArgs e)
        {
            if (isTablet)
            {
                _weekOverviewTabletVM.GoForwardInTime();
            }
            else
            {
                _weekOverviewPhoneVM.GoForwardInTime();
            }
        }

        /// <summary>
        /// Phone only. On a closed day the tap is ignored; otherwise it opens the children
        /// distribution for the date being shown.
        /// </summary>
        private void OnPresenceBtnClicked(object sender, EventArgs e)
        {
            if (!isTablet)
            {
                if (_weekOverviewPhoneVM.IsClosedDay)
                {
                    return;
                }
                Intent intent = PresenceChildrenDistributionActivity
                    .NewIntent(Context, _weekOverviewPhoneVM.GetChildrenPresenceDistributionModelForShowingDate);
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Forwards the tap to the picker label, so the whole chosen-time area opens the date
        /// picker.
        /// </summary>
        private void OnChosenTimeBtnClicked(object sender, EventArgs e)
        {
            _dateFilterBtn.PerformClick();
        }

        /// <summary>
        /// Reads DateTime.Value, so this handler assumes the picker holds a date whenever it raises
        /// the change event.
        /// </summary>
        private void OnChosenTimeChanged()
        {
            if (isTablet)
            {
                _weekOverviewTabletVM.OnChosenTimeChanged(_dateFilterBtn.DateTime.Value);
            }
            else
            {
                _weekOverviewPhoneVM.OnChosenTimeChanged(_dateFilterBtn.DateTime.Value);
            }
        }

        private void OnBackInTimeBtnClicked(object sender, EventArgs e)
        {
            if (isTablet)
            {
                _weekOverviewTabletVM.GoBackInTime();
            }
            else
            {
                _weekOverviewPhoneVM.GoBackInTime();
            }
        }

        private void OnStatusBtnClicked(object sender, EventArgs e)
        {
            if (isTablet)
            {
                Intent intent = ActivityListGeneralFilteringActivity.NewIntent(
                    Context, _weekOverviewTabletVM.Filter.GetWeekOverviewListGeneralFilteringPageViewModel(
                         _weekOverviewTabletVM.GetStatusFilterSource()));
                StartActivity(intent);
            }
            else
            {
                Intent intent = ActivityListGeneralFilteringActivity.NewIntent(
                    Context, _weekOverviewPhoneVM.Filter.GetWeekOverviewListGeneralFilteringPageViewModel(
                        _weekOverviewPhoneVM.GetStatusFilterSource()));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents and runs from OnDestroyView, so handlers on the old views and the
        /// message subscription no longer reach this fragment.
        /// </summary>
        private void DetachEvents()
        {
            _institutionFilterBtn.Click -= OnFilterBtnClicked;
            _statusFilterBtn.Click -= OnStatusBtnClicked;
            _backInTime.Click -= OnBackInTimeBtnClicked;
            _chosenTimeBtn.Click -= OnChosenTimeBtnClicked;
            _forwardInTime.Click -= OnForwardInTimeBtnClicked;
            _presenceIndicatorBtnText.Click -= OnPresenceBtnClicked;
            _presenceIndicatorBtnImage.Click -= OnPresenceBtnClicked;
            _dateFilterBtn.OnDateTimeChanged -= OnChosenTimeChanged;
            _thisWeekBtn.Click -= OnThisWeekClicked;
            TellaRa.Utils.MessagingCenter.FilterProfileBarMessagingCenter.Unsubscribe(this);
        }

        #region IComeGoEmployeeWeekOverviewViewTabletInterface

        /// <summary>
        /// Stops the pull-to-refresh spinner. It is used both for view-model-driven loads and for
        /// the pull gesture.
        /// </summary>
        public void StopLoading()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _swipeRefreshView.Refreshing = false;
            });
        }

        public void StartLoading()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _swipeRefreshView.Refreshing = true;
            });
        }

        /// <summary>
        /// The banner is only used on a phone. On a tablet it is always kept hidden, whatever
        /// isClosedDay says.
        /// </summary>
        public void SetCloseDay(bool isClosedDay, string text)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (!isTablet)
                {
                    _closedDayLl.Visibility = isClosedDay ? ViewStates.Visible : ViewStates.Gone;
                    _closedDayText.Text = text;
                }
                else
                {
                    _closedDayLl.Visibility = ViewStates.Gone;
                }
            });
        }

        /// <summary>
        /// Converts view-model indices to adapter positions, which are offset by 2 on a tablet and
        /// by 1 on a phone. For example, tablet indices [10, 11, 12] give
        /// NotifyItemRangeInserted(12, 3). The list must be non-empty and ascending without gaps,
        /// because only its first element and count are used.
        /// </summary>
        public void InsertNewPageData(List<int> indexList)
        {
            if (DeviceManager.Instance.IsTablet)
            {
                _weekOverviewTabletListAdapter.NotifyItemRangeInserted(indexList[0] + 2, indexList.Count);
            }
            else
            {
                _weekOverviewPhoneListAdapter.NotifyItemRangeInserted(indexList[0] + 1, indexList.Count);
            }
        }

        /// <summary>
        /// The view-model data is cleared before the notify call, so the adapter rebinds against an
        /// empty list.
        /// </summary>
        public void ClearTableView()
        {
            if (isTablet)
            {
                _weekOverviewTabletVM.ClearChildrenList();
                _weekOverviewTabletListAdapter.NotifyDataSetChanged();
            }
            else
            {
                _weekOverviewPhoneVM.ClearChildrenList();
                _weekOverviewPhoneListAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Uses the tablet view model, so it is only meaningful on a tablet, where tapping a date's
        /// presence label calls it.
        /// </summary>
        public void OpenPresenceLabel(DateTime specificDate)
        {
            Intent intent = PresenceChildrenDistributionActivity
                .NewIntent(Context, _weekOverviewTabletVM.GetChildrenPresenceDistributionModelForSpecificDate(specificDate));
            StartActivity(intent);
        }

        /// <summary>
        /// Compares local calendar dates. For today it opens the activity edit form for the
        /// selected children. For a future date it opens the times editor with the current
        /// institution code, but only if the user may edit presence. Past dates, or future dates
        /// without permission, do nothing. For example, if today is the 10th, tapping the 12th with
        /// permission opens the times editor, while tapping the 9th does nothing.
        /// </summary>
        public void OpenTimesPage(DateTime date, TellaRa.DTOs.ComeGo.EmployeeWeekOverview.EmployeeWeekOverviewChildActivitiesDto activity, int selectedIndex)
        {
            if (date.Date == DateTime.Now.Date)
            {
                StartActivity(ComeGoActivityEditFormActivity.NewIntent(Activity,
                             isTablet ? _weekOverviewTabletVM.GetEditFormPageViewModelBySelectedChildIds(activity, selectedIndex)
                          : _weekOverviewPhoneVM.GetEditFormPageViewModelBySelectedChildIds(activity, selectedIndex), null));
            }
            else if (date.Date > DateTime.Now.Date && (isTablet ?
                _weekOverviewTabletVM.HasPermissionToEditPresence : _weekOverviewPhoneVM.HasPermissionToEditPresence))
            { 
                StartActivity(ComeGoEmployeeWeekViewEditTimesActivity
                    .NewIntent(Activity, date, activity, isTablet ? _weekOverviewTabletVM.Filter.CurrentInstitutionCode : _weekOverviewPhoneVM.Filter.CurrentInstitutionCode));
            }
        }

        #endregion
    }
}
