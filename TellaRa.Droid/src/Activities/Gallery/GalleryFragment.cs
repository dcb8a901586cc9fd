/*
 * Shows the user's albums in a paged grid with sort and filter dropdowns, pull-to-refresh, timed
 * auto refresh and a strip of top notifications. It can also run in a picker mode, where tapping
 * an album pushes a detail fragment instead of opening an activity. Most screen state lives in
 * GalleryOverviewViewModel. Full reloads and page loads both pass through GetAndProcessingData,
 * and both take the same queue lock before they run. Change messages from other screens only raise
 * ShouldForceRefresh, and OnMainModuleResume acts on that flag and on tab changes the next time
 * the module comes to the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Album;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Enums;
using TellaRa.Configuration;
using TellaRa.Droid.Utils;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Gallery;
using TellaRa.Droid;
using TellaRa.Interfaces;
using Android.Widget;
using TellaRa.Droid.Activities.Gallery.Adapters;
using TellaRa.Droid.Activities.Gallery.NewFolder;
using TellaRa.Enums.Gallery;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.CustomViews.AulaFilterAndSort;
using TellaRa.Droid.CustomViews.AulaFilterAndSortView;
using TellaRa.Droid.CustomViews;
using Action = System.Action;
using Android.Content;
using Android.Content.Res;
using TellaRa.Droid.Interface;
using TellaRa.Enums.Notifications;
using TellaRa.Plugins.LifeCycleInterceptor;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using Microsoft.Maui.ApplicationModel;
using Orientation = Android.Content.Res.Orientation;

namespace TellaRa.Droid.Activities.Gallery;

public class GalleryFragment : AulaBaseFragment, IAulaNotificationHandler, ICameBackFromPinScreenFragment, IResignDelegateAccess, ITabChange
{
    /// <summary>
    /// Holds paging, sort and filter choices, the album list copy and notification data for this
    /// screen. The fragment writes into it before every fetch.
    /// </summary>
    private readonly GalleryOverviewViewModel _galleryOverviewViewModel = new();
    private readonly HandlingStressClickHelper _stressClickHelper = new();
    /// <summary>
    /// Taken by RefreshGalleries and OnLoadMoreDelegate. When the lock reports it can't continue,
    /// the caller returns without fetching, so a page load and a full reload go through the same
    /// gate.
    /// </summary>
    private readonly SingleThreadWaitQueueLock _singleThreadQueue = new();
    protected override string MainModuleType => "gallery";
    public string SelectedInstitutionCodeForFilter { get; set; } = string.Empty;
    /// <summary>
    /// Passed to the scroll listener as its preload count.
    /// </summary>
    private const int PRE_LOAD_COUNT = 5;
    private const int NUMBER_OF_COLUMNS_LANDSCAPE = 4;
    private const int NUMBER_OF_COLUMNS_PORTRAIT = 2;
    private AlbumAdapter? _albumAdapter;
    private GridLayoutManager? _gLayoutManager;
    private RecyclerView? _rvAlbums;
    private ProgressBar? _progressBar;
    /// <summary>
    /// Static handoff between NewInstance and OnCreate. OnCreate copies it into IsSelectionMode and
    /// clears it, so picker mode applies only to the next fragment that is created.
    /// </summary>
    private static bool _isNavigatedFromAlbumPickerStatic = false;
    private const string KEY_GALLERY_PICKER = "GALLERY_PICKER";
    /// <summary>
    /// Static callback that is handed to AlbumDetailsFragment in picker mode. It keeps whatever the
    /// last NewInstance call stored.
    /// </summary>
    private static Action<AulaEditionMediaFileViewModel>? _gallerySelectAction;

    /// <summary>
    /// Starts true, so the first OnMainModuleResume always resets sort and filter and does a forced
    /// reload. Album and media change messages set it again.
    /// </summary>
    private bool ShouldForceRefresh { get; set; } = true;

    // Filter and sort pop-up
    private FilterAndSortDropdownAdapter? _sortDropdownAdapter;
    private FilterAndSortDropdownAdapter? _filterDropdownAdapter;
    private RecyclerView? _rvSortOptions;
    private RecyclerView? _rvFilterOptions;

    // Gallery button
    private ImageView? _createMediaButton;
    private TextView? _noAlbumTextView;
    private View? _greyAreaView;

    // Notification
    private RecyclerView? _topNotificationRv;
    private CalendarNotificationAdapter? _topNotificationAdapter;

    // Filter and Sort components
    private AulaFilterAndSortDropdown? _sortButton;
    private AulaFilterAndSortDropdown? _filterButton;
    private LinearLayout? _sortDropdown;
    private LinearLayout? _filterDropdown;

    // Pull to refresh
    private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout? _swipeRefreshLayout;

    // Auto refresh
    private AutoRefreshManager? _refreshDataManager;
    /// <summary>
    /// Stays at DateTime's default until the first RefreshGalleries finishes, so the 10-minute
    /// check below is true until then.
    /// </summary>
    private DateTime _lastRefresh;
    /// <summary>
    /// Example: after a refresh at minute 0, this turns true just after minute 10. It makes
    /// OnMainModuleResume reload without forcing.
    /// </summary>
    private bool IsMoreThan10MinutesSinceLastRefresh => _lastRefresh + TimeSpan.FromMinutes(10) < DateTime.Now;
    
    // Handle reset filter and sort
    private bool _shouldResetFilterAndSort;

    public override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // Reads the static flag rather than the Arguments bundle, which means NewInstance must run
        // right before this fragment is created.
        _galleryOverviewViewModel.IsSelectionMode = _isNavigatedFromAlbumPickerStatic;
        _isNavigatedFromAlbumPickerStatic = false;
    }

    public override void OnAttach(Android.Content.Context context)
    {
        base.OnAttach(context);
        // Profile-bar filter changes trigger a non-forced reload for as long as the fragment is
        // attached.
        FilterProfileBarMessagingCenter.Subscribe(this, async (_) => await RefreshGalleries());
    }
    
    public override void OnLowMemory()
    {
        // Deletes temporary pictures and documents before the base low-memory handling runs.
        FileUtils.CleanUpTempPicturesAndDocuments();
        base.OnLowMemory();
    }

    public override void OnDetach()
    {
        FilterProfileBarMessagingCenter.Unsubscribe(this);
        // Depends on InitTopNotification having created the adapter, which happens in
        // OnViewCreated.
        _topNotificationAdapter!.ItemClick -= OnTopNotificationClick;
        _topNotificationAdapter!.OpenOrDeleteClick -= OnDeleteNotificationClick;
        base.OnDetach();
    }

    public static GalleryFragment NewInstance(int? groupId = null) => new();

    public static GalleryFragment NewInstance(bool isNavigateFromPickGallery, Action<AulaEditionMediaFileViewModel>? gallerySelectAction = null, string? selectedInstitutionCodeForFilter = null)
    {
        var fragment = new GalleryFragment();
        var bundle = new Bundle();

        // Written to the static field so OnCreate can pick it up. The same value also goes into
        // the bundle below.
        _isNavigatedFromAlbumPickerStatic = isNavigateFromPickGallery;
        _gallerySelectAction = gallerySelectAction;
        bundle.PutBoolean(KEY_GALLERY_PICKER, isNavigateFromPickGallery);

        fragment.Arguments = bundle;
        // The institution filter goes straight into the view model, and GoToAlbum passes it on to
        // the album detail.
        fragment._galleryOverviewViewModel.SelectedInstitutionCodeForFilter = selectedInstitutionCodeForFilter;
        return fragment;
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.gallery_pickergalleryfragment, container, false);
        view.ContentDescription = "Album Oversigt";
        return view;
    }

    public override void OnViewCreated(View view, Bundle? savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        CreateView(view);

        // Pull to refresh
        InitPullToRefresh(view);

        // Init auto refresh
        InitAutoRefresh();

        // Removes handlers first so that a second OnViewCreated doesn't attach them twice.
        // CreateView has to run first, because both methods dereference the views it looks up.
        UnregisterEvents();
        RegisterEvents();
        _createMediaButton!.ContentDescription = GalleryOverviewViewModel.AccessCreateAlbumLabel;

        // Applies the default sort and filter each time the view is created. The reset is posted
        // to the main thread, so it runs after this method returns.
        ResetFilterAndSortState();

        // The manager is started here, stopped in OnPause, resumed at the end of
        // OnMainModuleResume and disposed in OnDestroyView.
        _refreshDataManager?.Start();
    }

    private void InitPullToRefresh(View view)
    {
        _swipeRefreshLayout = view.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.gallery_swipe_refresh_layout)!;
        _swipeRefreshLayout.SetColorSchemeColors(Resource.Color.aulaMidBlue);

        _swipeRefreshLayout.Refresh -= OnSwipeRefreshLayoutOnRefresh;
        _swipeRefreshLayout.Refresh += OnSwipeRefreshLayoutOnRefresh;
    }

    private void OnSwipeRefreshLayoutOnRefresh(object? o, EventArgs eventArgs)
    {
        OnRefresh();
    }

    private void InitAutoRefresh()
    {
        // Built anew for each view, using the gallery cache timeout as its interval.
        _refreshDataManager = new AutoRefreshManager(Conf.GALLERY_CACHE_TIMEOUT);
        _refreshDataManager.OnRefresh -= OnRefresh;
        _refreshDataManager.OnRefresh += OnRefresh;
    }

    /// <summary>
    /// Shared by pull-to-refresh and auto refresh. It always forces a server refresh, and the
    /// finally block hides the swipe spinner even when the reload throws.
    /// </summary>
    private async void OnRefresh()
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            try
            {
                ShowSpinner(true);
                await RefreshGalleries(forceRefresh: true);
            }
            finally
            {
                ShowSpinner(false);
            }
        });
    }

    private void ShowSpinner(bool show)
    {
        // Posted to the layout's message queue so that the Refreshing change runs on the view's
        // thread.
        _swipeRefreshLayout?.Post(() => { _swipeRefreshLayout.Refreshing = show; });
    }

    public override void OnDestroyView()
    {
        _refreshDataManager?.Dispose();
        UnregisterEvents();
        base.OnDestroyView();
    }

    /// <summary>
    /// Wires the button taps, the dropdown toggles and the grey overlay. It also subscribes to
    /// album and media change messages, which only mark the list stale or remove a deleted album.
    /// </summary>
    private void RegisterEvents()
    {
        _createMediaButton!.Click += OnCreateMediaButtonOnClick;
        _sortButton!.OnButtonClicked += ShowSortLayoutClick;
        _filterButton!.OnButtonClicked += ShowFilterLayoutClick;
        _greyAreaView!.Click += HideSortFilterLayout;

        AlbumMessagingCenter.SubscribeAlbumChange(this, OnAlbumChangeNotified);
        GalleryMessagingCenter.SubscribeGalleryUpdate(this, OnMediasChanged);
    }

    private void UnregisterEvents()
    {
        _createMediaButton!.Click -= OnCreateMediaButtonOnClick;
        _sortButton!.OnButtonClicked -= ShowSortLayoutClick;
        _filterButton!.OnButtonClicked -= ShowFilterLayoutClick;
        _greyAreaView!.Click -= HideSortFilterLayout;
        AlbumMessagingCenter.Unsubscribe(this);
        GalleryMessagingCenter.Unsubscribe(this);
    }

    private void OnCreateMediaButtonOnClick(object? sender, EventArgs e)
    {
        _stressClickHelper.Run(() =>
        {
            StartActivity(AlbumEditFormActivity.NewIntent(Context!));
        });
    }

    private void OnMediasChanged(object? sender, GalleryMessagingCenter.BaseGalleryChangeArguments arg)
    {
        // Creations are ignored here. Any other media change marks the list for a forced reload on
        // the next resume.
        if (arg.Type == GalleryMessagingCenter.GalleryChangeType.Create)
        {
            return;
        }

        // If not on the gallery screen, set flag and refresh later
        ShouldForceRefresh = true;
    }

    #region Sort-Filter

    private void HideSortFilterLayout(object? sender, EventArgs e)
    {
        HideSortFilterGreyArea();
    }

    /// <summary>
    /// The sort call passes true so that, once both dropdowns are closed, focus can return to the
    /// sort button. The filter call passes false so it doesn't move focus a second time.
    /// </summary>
    private void HideSortFilterGreyArea()
    {
        ShowHideLayoutSort(false, true);
        ShowHideLayoutFilter(false, false);
        ShowHideGreyArea(false);
    }

    private void ShowSortLayoutClick()
    {
        // Toggles the sort dropdown: it opens when it is hidden and closes when it is shown.
        // Opening it always closes the filter dropdown, and the grey overlay follows the sort
        // state.
        var isShow = _sortDropdown!.Visibility == ViewStates.Gone;
        ShowHideLayoutSort(isShow, true);
        ShowHideLayoutFilter(false, false);
        ShowHideGreyArea(isShow);
    }

    private void ShowFilterLayoutClick()
    {
        // Same toggle as the sort button, with the roles swapped, so at most one dropdown is open
        // after a tap.
        var isShow = _filterDropdown!.Visibility == ViewStates.Gone;
        ShowHideLayoutFilter(isShow, true);
        ShowHideLayoutSort(false, false);
        ShowHideGreyArea(isShow);
    }

    private void ShowHideLayoutSort(bool isShow, bool changeScreenReaderFocus)
    {
        _sortDropdown!.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        _sortButton!.ColorTextAndButtons(isShow);
        UpdateAccessibility(changeScreenReaderFocus);
    }

    private void ShowHideLayoutFilter(bool isShow, bool changeScreenReaderFocus)
    {
        _filterDropdown!.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        _filterButton!.ColorTextAndButtons(isShow);
        UpdateAccessibility(changeScreenReaderFocus);
    }

    private void ShowHideGreyArea(bool isShow) => _greyAreaView!.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;

    /// <summary>
    /// Moves screen-reader focus to whichever dropdown is open, checking the filter dropdown first.
    /// With both closed, focus goes to the sort button only when the caller asks for it.
    /// </summary>
    private void UpdateAccessibility(bool changeScreenReaderFocus)
    {
        if (_filterDropdown!.Visibility == ViewStates.Visible)
        {
            _filterDropdown.PerformAccessibilityAction(global::Android.Views.Accessibility.Action.Focus, null);
        }
        else if (_sortDropdown!.Visibility == ViewStates.Visible)
        {
            _sortDropdown.PerformAccessibilityAction(global::Android.Views.Accessibility.Action.Focus, null);
        }
        else
        {
            // no actions taken, changing focus to the sort button to avoid focusing on greyarea
            if (changeScreenReaderFocus)
            {
                _sortButton!.PerformAccessibilityAction(global::Android.Views.Accessibility.Action.Focus, null);
            }
        }

        // While either dropdown is open, the album grid and create button, including their
        // children, are hidden from accessibility services, so a screen reader stays inside the
        // dropdown.
        var importantForAccessibility = _filterDropdown!.Visibility == ViewStates.Visible || _sortDropdown!.Visibility == ViewStates.Visible
            ? ImportantForAccessibility.NoHideDescendants
            : ImportantForAccessibility.Yes;

        _rvAlbums!.ImportantForAccessibility = importantForAccessibility;
        _createMediaButton!.ImportantForAccessibility = importantForAccessibility;

        // The overlay is announced as closing the filter area only while the filter dropdown is
        // visible. In every other case it is announced as closing the sort area.
        _greyAreaView!.ContentDescription = _filterDropdown!.Visibility == ViewStates.Visible
            ? _galleryOverviewViewModel.CloseFilterAreaAccessibility
            : _galleryOverviewViewModel.CloseSortAreaAccessibility;
    }

    private void ResetFilterAndSortState()
    {
        // Posted to the main thread. The guard then skips the work if the fragment is leaving or
        // its views haven't been created yet.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            if (!this.CheckIfShouldContinue() || IsRemoving || _galleryOverviewViewModel == null || _greyAreaView == null)
            {
                return;
            }

            // The defaults are date sort, newest first, with no filter.
            _galleryOverviewViewModel.SortType = FilterAndSortType.SortMediaCreatedAt;
            _galleryOverviewViewModel.SortOrder = SortOrderEnum.Descending;
            _galleryOverviewViewModel.FilterType = FilterAndSortType.FilterAll;
            // SetupTextAndImage only sets the button labels and icons. ResetFilterAndSort also
            // updates the dropdown selection.
            _sortButton?.SetupTextAndImage(_galleryOverviewViewModel.SortType, _galleryOverviewViewModel.SortOrder, _galleryOverviewViewModel.CurrentSortTypeText);
            _filterButton?.SetupTextAndImage(_galleryOverviewViewModel.FilterType, SortOrderEnum.None, _galleryOverviewViewModel.CurrentFilterTypeText);

            _greyAreaView.ContentDescription = _galleryOverviewViewModel.CloseFilterAreaAccessibility;
        });
    }

    #endregion

    #region Gallery

    /// <summary>
    /// Deletes are applied locally, without a server call. Any other album change only sets
    /// ShouldForceRefresh, so the reload waits for the next resume.
    /// </summary>
    private void OnAlbumChangeNotified(object? sender, AlbumMessagingCenter.AlbumChangeArguments arg)
    {
        // If it was deleted, remove the album item from adapter
        if (arg.Type == DocumentChangeType.Delete)
        {
            // Remove the gallery cell with the specified id
            var deletedAlbumIndex = _albumAdapter!.Albums!.FindIndex(item => item.Id == arg.AlbumId);

            if (deletedAlbumIndex != -1)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _albumAdapter.Albums.RemoveAt(deletedAlbumIndex);
                    _albumAdapter.NotifyItemRemoved(deletedAlbumIndex);
                    // After the removal, the view model gets a fresh copy of the adapter's list,
                    // not a shared reference.
                    _galleryOverviewViewModel.Albums = _albumAdapter.Albums?.ToList() ?? new List<AlbumViewModel>();
                });
            }

            return;
        }

        ShouldForceRefresh = true;
    }

    public override void OnResume()
    {
        base.OnResume();

        // In picker mode this override calls OnMainModuleResume itself. In normal mode it doesn't.
        if(_galleryOverviewViewModel.IsSelectionMode)
        {
            OnMainModuleResume();
        }
    }

    public override async void OnMainModuleResume()
    {
        base.OnMainModuleResume();
        SetupPermissions();
        // A pending force flag wins over the 10-minute timer. Only the force path resets sort and
        // filter and bypasses the cache. If neither applies, a pending tab-change reset still
        // triggers a reset and a cached reload.
        if (ShouldForceRefresh || IsMoreThan10MinutesSinceLastRefresh)
        {
            if (ShouldForceRefresh)
            {
                ResetFilterAndSort();
                // ShouldForceRefresh is always true here. The flag is cleared only after the
                // reload finishes.
                await RefreshGalleries(forceRefresh: ShouldForceRefresh);
                ShouldForceRefresh = false;
            }
            else
            {
                await RefreshGalleries(forceRefresh: false);
            }
        }
        else if(_shouldResetFilterAndSort)
        {
            ResetFilterAndSort();
            await RefreshGalleries(forceRefresh: false);
        }

        // Notifications are refreshed on every resume, whether or not the albums were reloaded.
        await UpdateNotifications();
        _refreshDataManager?.Resume();
    }

    public override void OnPause()
    {
        _refreshDataManager?.Stop();

        base.OnPause();
    }

    private void SetupPermissions()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            if (_createMediaButton != null && _galleryOverviewViewModel != null)
            {
                // The create-album button is hidden when the view model says the user can't create
                // albums.
                _createMediaButton.Visibility = !_galleryOverviewViewModel.IsAbleToCreateAlbum ? ViewStates.Gone : ViewStates.Visible;
            }
        });
    }

    private void CreateView(View view)
    {
        _topNotificationRv = view.FindViewById<RecyclerView>(Resource.Id.gallery_overview_top_notification);
        _rvAlbums = view.FindViewById<RecyclerView>(Resource.Id.gallery_list);
        _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar)!;
        _createMediaButton = view.FindViewById<ImageView>(Resource.Id.createMediaButton);
        _noAlbumTextView = view.FindViewById<TextView>(Resource.Id.NoGalleryInFolderTextView);
        _noAlbumTextView.Text = GalleryOverviewViewModel.NoAlbumText;

        _sortButton = view.FindViewById<AulaFilterAndSortDropdown>(Resource.Id.gallery_sort_button);
        _filterButton = view.FindViewById<AulaFilterAndSortDropdown>(Resource.Id.gallery_filter_button);
        _filterDropdown = view.FindViewById<LinearLayout>(Resource.Id.gallery_filter_dropdown_container);
        _sortDropdown = view.FindViewById<LinearLayout>(Resource.Id.gallery_sort_dropdown_container);

        _rvFilterOptions = _filterDropdown!.FindViewById<RecyclerView>(Resource.Id.gallery_filter_options_recycle_view);
        // Both dropdowns use the same child id for their option list. Each lookup is scoped to its
        // own container, so they find different views.
        _rvSortOptions = _sortDropdown!.FindViewById<RecyclerView>(Resource.Id.gallery_filter_options_recycle_view);
        _greyAreaView = view.FindViewById<View>(Resource.Id.gallery_grey_view);

        // View albums
        _albumAdapter = new AlbumAdapter(Context, _galleryOverviewViewModel.Albums!);
        _albumAdapter.OnViewAlbumAction += (obj) =>
        {
            _stressClickHelper.Run(() =>
            {
                GoToAlbum(obj);
            });
        };

        // The column count is computed from the current configuration, and OnConfigurationChanged
        // updates it on rotation.
        _gLayoutManager = new(Activity, GetSpanCount(Resources!.Configuration));

        var scrollListener = new RecyclerViewOnScrollListener(_gLayoutManager, PRE_LOAD_COUNT);
        // Near-end scroll events go to OnLoadMoreDelegate, which decides whether another page is
        // actually fetched.
        scrollListener.LoadMoreEvent += async (sender, e) =>
        {
            await OnLoadMoreDelegate();
        };

        _rvAlbums.AddOnScrollListener(scrollListener);
        _rvAlbums.AddItemDecoration(new DimenDecoration(Activity));
        _rvAlbums.SetLayoutManager(_gLayoutManager);
        _rvAlbums.SetAdapter(_albumAdapter);

        // Filter/sort options
        var sortDropdownList = _galleryOverviewViewModel.SortDropdownList;
        _sortDropdownAdapter = new FilterAndSortDropdownAdapter(OnItemSortingClicked, sortDropdownList);
        _rvSortOptions.SetAdapter(_sortDropdownAdapter);
        var linearLayoutManager = new OutOfBoundCatchingLinearLayoutManager(Context!, LinearLayoutManager.Vertical, reverseLayout: false);
        _rvSortOptions.SetLayoutManager(linearLayoutManager);

        var filterDropdownList = _galleryOverviewViewModel.FilterDropdownList;
        _filterDropdownAdapter = new FilterAndSortDropdownAdapter(OnItemFilteringClicked, filterDropdownList);
        _rvFilterOptions.SetAdapter(_filterDropdownAdapter);
        var filterLinearLayoutManager = new OutOfBoundCatchingLinearLayoutManager(Context!, LinearLayoutManager.Vertical, reverseLayout: false);
        _rvFilterOptions.SetLayoutManager(filterLinearLayoutManager);

        InitTopNotification();
    }

    /// <summary>
    /// Only the sort type comes from the tapped item. The button and the list highlight keep the
    /// view model's current sort order. The dropdown closes before the reload, which is not forced.
    /// </summary>
    private async void OnItemSortingClicked(FilterAndSortType sortType, SortOrderEnum sortOrder)
    {
        _galleryOverviewViewModel.SortType = sortType;
        _sortButton!.UpdateType(sortType, _galleryOverviewViewModel.SortOrder, _galleryOverviewViewModel.CurrentSortTypeText);
        _sortDropdownAdapter!.SetSelected(sortType, _galleryOverviewViewModel.SortOrder);
        _rvSortOptions!.Post(() => _sortDropdownAdapter.NotifyDataSetChanged());
        HideSortFilterGreyArea();

        await RefreshGalleries();
    }

    /// <summary>
    /// Unlike sorting, the tapped item's order is passed to the dropdown highlight, while the
    /// button shows no order.
    /// </summary>
    private async void OnItemFilteringClicked(FilterAndSortType filterType, SortOrderEnum sortOrder)
    {
        _galleryOverviewViewModel.FilterType = filterType;
        _filterButton!.UpdateType(filterType, SortOrderEnum.None, _galleryOverviewViewModel.CurrentFilterTypeText);
        _filterDropdownAdapter!.SetSelected(filterType, sortOrder);
        _rvFilterOptions!.Post(() => _filterDropdownAdapter.NotifyDataSetChanged());
        HideSortFilterGreyArea();

        await RefreshGalleries();
    }

    private async void GoToAlbum(AlbumViewModel albumViewModel)
    {
        // The view model exposes the institution code through this interface, so the cast reads
        // that value.
        var institutionCode = ((ICanBeFilteredWithInstitutionCode)_galleryOverviewViewModel).SelectedInstitutionCodeForFilter;

        var viewModel = new AlbumDetailPageNavigatedFromAlbumViewModel(albumViewModel, _galleryOverviewViewModel.IsSelectionMode, institutionCode);

        if (_galleryOverviewViewModel.IsSelectionMode)
        {
            // In picker mode the detail fragment is added over contentFrame and put on the back
            // stack, so Back returns to this grid. The stored select callback goes with it.
            var fragment = AlbumDetailsFragment.NewInstance(viewModel, _gallerySelectAction, true);

            Activity!.SupportFragmentManager.BeginTransaction()
                .Add(Resource.Id.contentFrame, fragment)
                .AddToBackStack(null)
                .Commit();
        }
        else
        {
            var intent = AlbumDetailsActivity.NewIntent(Context!, viewModel);
            Activity!.StartActivity(intent);
            // In normal mode the album's notifications are deleted after the detail activity has
            // been started.
            await _galleryOverviewViewModel.DeleteNotifications(albumViewModel);
        }
    }

    public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
    {
        base.OnConfigurationChanged(newConfig);
        _gLayoutManager!.SpanCount = GetSpanCount(newConfig);
    }

    private static int GetSpanCount(Android.Content.Res.Configuration newConfig)
    {
        // Tablets always get 4 columns. Phones get 4 in landscape and 2 in portrait.
        var numberOfColumns = DeviceManager.Instance.IsTablet || newConfig.Orientation == Orientation.Landscape
            ? NUMBER_OF_COLUMNS_LANDSCAPE
            : NUMBER_OF_COLUMNS_PORTRAIT;

        return numberOfColumns;
    }

    private async Task OnLoadMoreDelegate()
    {
        if (!await _singleThreadQueue.CanContinueAndAwaitLock()) return;
        try
        {
            // Allows another page only when the adapter holds more than Page × 12 albums. Example:
            // on Page 1 with 12 albums, 12 < 12 is false, so no fetch happens. With 13 albums,
            // page 2 is requested.
            var shouldLoadMoreData = _galleryOverviewViewModel.Page * 12 < _albumAdapter!.Albums.Count;
            if (_galleryOverviewViewModel?.ShouldLoadMore == true && shouldLoadMoreData)
            {
                await LoadMoreData();
                await UpdateNotifications();
            }
        }
        finally
        {
            _singleThreadQueue.Release();
        }
    }

    private async Task LoadMoreData()
    {
        // The page is advanced before the fetch, because GetAndProcessingData reads Page as the
        // page to load.
        _galleryOverviewViewModel.Page++;

        await GetAndProcessingData(data =>
            {
                if (data == null || !data.Any())
                {
                    // An empty or null page undoes the increment and stops further page loads
                    // until RefreshGalleries resets ShouldLoadMore and Page.
                    _galleryOverviewViewModel.Page--;
                    _galleryOverviewViewModel.ShouldLoadMore = false;
                    return;
                }

                _albumAdapter!.AddAlbums(data);
                _galleryOverviewViewModel.Albums = _albumAdapter.Albums?.ToList() ?? new List<AlbumViewModel>();
                _galleryOverviewViewModel.ShouldLoadMore = true;
            });
    }
    private async Task RefreshGalleries(bool forceRefresh = false)
    {
        if (!await _singleThreadQueue.CanContinueAndAwaitLock()) return;
        try
        {
            // A full reload starts again from page 0 with paging turned back on.
            _galleryOverviewViewModel.ShouldLoadMore = true;
            _galleryOverviewViewModel.Page = 0;
            await GetAndProcessingData(data =>
            {
                if (data is not null && data.Any())
                {
                    // Scrolls to the top and clears the list before adding the new first page, so
                    // old rows don't stay above the new ones.
                    _gLayoutManager!.ScrollToPositionWithOffset(0, 0);
                    _albumAdapter!.Albums?.Clear();
                    _albumAdapter.NotifyDataSetChanged();
                    _albumAdapter.AddAlbums(data);
                    _galleryOverviewViewModel.Albums = _albumAdapter.Albums?.ToList() ?? new List<AlbumViewModel>();

                    // Started without awaiting, so the reload doesn't wait for notification
                    // binding.
                    UpdateNotifications().ConfigureAwait(false);

                    _noAlbumTextView!.Visibility = ViewStates.Invisible;
                }
                else
                {
                    _albumAdapter!.Albums?.Clear();
                    _albumAdapter.NotifyDataSetChanged();
                    _galleryOverviewViewModel.Albums = _albumAdapter!.Albums?.ToList() ?? new List<AlbumViewModel>();
                    // With no albums, the list is emptied and the "no album" text is shown. With
                    // results, that text is made invisible rather than gone, so it still keeps its
                    // space.
                    _noAlbumTextView!.Visibility = ViewStates.Visible;
                }
            }, forceRefresh);
            // The timestamp is set even when the result is empty. That restarts the 10-minute
            // window.
            _lastRefresh = DateTime.Now;
        }
        finally
        {
            _singleThreadQueue.Release();
        }
    }

    /// <summary>
    /// Shows the progress bar, fetches the current Page, and then, if the fragment can continue,
    /// computes load-more indexes and runs the callback. If the fragment is no longer active after
    /// the fetch, it returns before the callback and before hiding the bar.
    /// </summary>
    private async Task GetAndProcessingData(Action<List<AlbumViewModel>?> processingAction, bool forceRefresh = false)
    {
        ShowProgressBar(true);
        var dataList = await _galleryOverviewViewModel.GetAlbumsForUser(_galleryOverviewViewModel.Page, forceRefresh);
        if (!this.CheckIfShouldContinue())
        {
            return;
        }

        _galleryOverviewViewModel.GetIndexesLoadMoreData(dataList);

        processingAction(dataList);
        ShowProgressBar(false);
    }

    private void ShowProgressBar(bool isShow)
    {
        // While the swipe spinner is already showing, the progress bar isn't shown as well. Hide
        // requests always go through.
        if (isShow && _swipeRefreshLayout?.Refreshing == true)
        {
            return;
        }

        MainThread.BeginInvokeOnMainThread(() =>
        {
            _progressBar!.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        });
    }

    #endregion

    #region Notifications

    /// <summary>
    /// This method is called when a notification with same module type has been received
    /// </summary>
    public async Task OnUpdateAppNotifications(NotificationType notificationType)
    {
        await UpdateNotifications();
    }

    public void LoadAppNotificationsOnStart()
    {
    }

    public async void OnDeleteAppNotifications(object? sender, NotificationMessagingCenter.NotificationChangeArguments arg)
    {
        if (arg.NotificationArea is NotificationArea.Gallery or NotificationArea.Album)
        {
            await UpdateNotifications();
        }
    }

    private async Task UpdateNotifications()
    {
        // While a group is being chosen, notifications aren't refreshed at all.
        if (GroupManager.Instance.ChoosingGroup != null) return;

        // Returns the album positions whose notification badges changed. Each one gets its own
        // item-changed notification, posted on the grid.
        var affectedIndexes = await _galleryOverviewViewModel.PopulateAndBindNotification();
        if (!this.CheckIfShouldContinue())
        {
            return;
        }

        MainThread.BeginInvokeOnMainThread(() =>
        {
            foreach (var index in affectedIndexes)
            {
                _rvAlbums!.Post(() => _albumAdapter!.NotifyItemChanged(index));
            }
        });

        // Picker mode always hides the top notification strip.
        if (_galleryOverviewViewModel.IsSelectionMode == false)
        {
            PopulateTopNotification();
        }
        else
        {
            _topNotificationRv.SetVisibility(false);
        }
    }

    private void PopulateTopNotification()
    {
        var topNotificationGalleries = (_galleryOverviewViewModel.NotificationListViewModel).TopNotifications;

        // No top notifications hides the strip. More than two returns early, so the strip keeps
        // whatever it showed before. One or two are shown.
        if (topNotificationGalleries.Any() == false)
        {
            _topNotificationRv.SetVisibility(false);
            return;
        }

        if (topNotificationGalleries.Count > 2)
        {
            return;
        }

        _topNotificationRv.SetVisibility(true);
        _topNotificationAdapter!.UpdateData(topNotificationGalleries);
    }

    private void InitTopNotification()
    {
        _topNotificationRv!.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context!));
        _topNotificationAdapter = new CalendarNotificationAdapter { EnableNoItemCell = false };
        _topNotificationRv.SetAdapter(_topNotificationAdapter);
        _topNotificationAdapter.ItemClick += OnTopNotificationClick;
        _topNotificationAdapter.OpenOrDeleteClick += OnDeleteNotificationClick;
    }

    private async void OnDeleteNotificationClick(BaseNotificationViewModel item)
    {
        await ((BaseNotificationListViewModel)_galleryOverviewViewModel.NotificationListViewModel).DeleteNotificationsFromNotificationList(item);
    }

    private void OnTopNotificationClick(BaseNotificationViewModel item)
    {
        // Only deletion-rules info items react to a tap, and they open the general terms screen.
        // Other items do nothing here.
        if (item is NotificationGalleryViewModel { IsDeletionRulesInfo: true })
        {
            StartActivity(new Intent(Context, typeof(UserProfile.GeneralTerms.ProfileGeneralTermsActivity)));
        }
    }

    #endregion

    public void OnCameBackFromPinScreenFragment()
    {
        // The reload is not forced and is not awaited.
        RefreshGalleries(false);
    }

    public bool ShouldResignDelegateAccess => true;

    public void OnTabChange()
    {
        // Only sets a flag. The reset happens on the next OnMainModuleResume.
        _shouldResetFilterAndSort = true;
    }

    /// <summary>
    /// Restores the default sort and filter, then syncs the button labels and dropdown highlights
    /// with those defaults. The guard means a fragment that is leaving keeps the flag set.
    /// </summary>
    private void ResetFilterAndSort()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            if (!this.CheckIfShouldContinue() || IsRemoving || _galleryOverviewViewModel == null)
            {
                return;
            }

            ResetFilterAndSortState();

            _sortButton?.UpdateType(_galleryOverviewViewModel.SortType, _galleryOverviewViewModel.SortOrder, _galleryOverviewViewModel.CurrentSortTypeText);

            _sortDropdownAdapter?.SetSelected(_galleryOverviewViewModel.SortType, _galleryOverviewViewModel.SortOrder);

            _rvSortOptions?.Post(() => _sortDropdownAdapter?.NotifyDataSetChanged());

            _filterButton?.UpdateType(_galleryOverviewViewModel.FilterType, SortOrderEnum.None, _galleryOverviewViewModel.CurrentFilterTypeText);

            // The filter highlight is given the view model's sort order, which
            // ResetFilterAndSortState set to Descending.
            _filterDropdownAdapter?.SetSelected(_galleryOverviewViewModel.FilterType, _galleryOverviewViewModel.SortOrder);

            _rvFilterOptions?.Post(() => _filterDropdownAdapter?.NotifyDataSetChanged());

            // Cleared inside the posted callback, so the flag stays set until the reset has
            // actually run.
            _shouldResetFilterAndSort = false;
        });
    }
}
