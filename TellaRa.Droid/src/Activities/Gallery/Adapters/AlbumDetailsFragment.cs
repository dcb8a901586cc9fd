/*
 * Shows an album's media in a RecyclerView grid backed by an AlbumDetailPageViewModel. The data is
 * reloaded on the first resume, on a later resume after gallery or album change messages, on
 * pull-to-refresh, on auto-refresh ticks, and when the sort or filter changes. RefreshData is the
 * shared reload path: it can show the large spinner, asks the view model to clear the selection
 * and refresh, then notifies the adapter. Adapter events come back into the fragment to open
 * media, load more pages, show the grey overlay behind the sort/filter dropdown, and toggle
 * select-many mode. A key listener on the root view leaves that mode on Back.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using TellaRa.Configuration;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.Enums;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.Activities.Gallery.Adapters;

public class AlbumDetailsFragment : Fragment
{
    public const int DefaultWidth = 150;

    private RelativeLayout _progressBar;
    private ProgressBar _loadMoreProgressBar;
    private MediaAdapter _mediaAdapter;
    private OutOfBoundCatchingGridLayoutManager _gLayoutManager;
    private RecyclerView _rvMedia;
    /// <summary>
    /// True until the first OnResume has run its load. Together with _shouldRefresh, it decides
    /// whether a resume reloads the data.
    /// </summary>
    private bool _firstLoading = true;
    public Action OnDataLoaded;
    private View _greyAreaView;
    private SwipeRefreshLayout _swipeRefreshLayout;
    private AlbumDetailPageViewModel _albumDetailPageViewModel;
    /// <summary>
    /// This field is static, so a NewInstance call that receives a callback replaces it for every
    /// instance. The view-model-only overload leaves it unchanged.
    /// </summary>
    private static Action<AulaEditionMediaFileViewModel> _gallerySelectAction;
    private bool _isFullScreen;
    private readonly HandlingStressClickHelper _stressClickHelper = new(null);
    private AutoRefreshManager _refreshDataManager;
    /// <summary>
    /// Gallery and album messages only set this flag. The reload itself happens on the next
    /// OnResume.
    /// </summary>
    private bool _shouldRefresh;
    public Action OnItemClicked { get; set; }
    public Action OnSelectManySwitchToggled { get; set; }

    /// <summary>
    /// Sets ShouldLoadMore so paging is on from the start. OnCreate sets it again for this view
    /// model type, so a recreated fragment keeps paging on.
    /// </summary>
    public static AlbumDetailsFragment NewInstance(AlbumDetailPageNavigatedFromAlbumViewModel albumOverviewPageViewModel, Action<AulaEditionMediaFileViewModel> gallerySelectAction = null, bool isFullScreen = false)
    {
        var fragment = new AlbumDetailsFragment();
        fragment._albumDetailPageViewModel = albumOverviewPageViewModel;
        fragment._isFullScreen = isFullScreen;
        _gallerySelectAction = gallerySelectAction;

        if (albumOverviewPageViewModel != null){
            albumOverviewPageViewModel.ShouldLoadMore = true;
        }

        return fragment;
    }

    public static AlbumDetailsFragment NewInstance(AlbumDetailPageViewModel albumDetailPageViewModel)
    {
        return new AlbumDetailsFragment
        {
            _albumDetailPageViewModel = albumDetailPageViewModel
        };
    }

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        if (_albumDetailPageViewModel is AlbumDetailPageNavigatedFromAlbumViewModel)
        {
            _albumDetailPageViewModel.ShouldLoadMore = true;
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        return inflater.Inflate(Resource.Layout.fragment_album_details, container, false);
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);

        // The order matters. CreateView and InitPullToRefresh assign the views and the swipe
        // layout that SetupAdapter and the spinner helpers use, and InitAutoRefresh creates the
        // manager that is started below.
        CreateView(view);
        InitPullToRefresh(view);
        InitAutoRefresh();
        SetupAdapter();

        InitSubscribers();
        
        _refreshDataManager?.Start();
    }

    private void InitSubscribers()
    {
        GalleryMessagingCenter.SubscribeGalleryUpdate(this, UpdateGallery);
        AlbumMessagingCenter.SubscribeAlbumChange(this, OnAlbumChanged);
    }

    private void RemoveSubscribers()
    {
        GalleryMessagingCenter.Unsubscribe(this);
        AlbumMessagingCenter.Unsubscribe(this);
    }

    private void OnAlbumChanged(object arg1, AlbumMessagingCenter.AlbumChangeArguments arg2)
    {
        _shouldRefresh = true;
    }

    private void UpdateGallery(object arg1, GalleryMessagingCenter.BaseGalleryChangeArguments arg2)
    {
        _shouldRefresh = true;
    }

    /// <summary>
    /// Skipped while the pull-to-refresh spinner is showing, so two progress indicators never
    /// appear at once.
    /// </summary>
    private void StartTranslucentProgressbar()
    {
        if (_swipeRefreshLayout?.Refreshing ?? false)
        {
            return;
        }

        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _loadMoreProgressBar.Visibility = ViewStates.Visible;
        });
    }

    private void StopTranslucentProgressbar()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _loadMoreProgressBar.Visibility = ViewStates.Gone;
        });
    }

    /// <summary>
    /// Same guard as the load-more bar: a swipe refresh already shows its own spinner, so the full
    /// overlay stays hidden.
    /// </summary>
    private void StartLoading()
    {
        if (_swipeRefreshLayout?.Refreshing ?? false)
        {
            return;
        }

        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _progressBar.Visibility = ViewStates.Visible;
        });
    }

    private void StopLoading()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _progressBar.Visibility = ViewStates.Gone;
        });
    }

    public override void OnResume()
    {
        base.OnResume();

        // The first resume always loads. Later resumes reload only if a message marked the data
        // stale. Auto-refresh is resumed only after that load has finished.
        ThreadingUtils.ExecuteOnMainThread(async () =>
        {
            if (_firstLoading || _shouldRefresh)
            {
                await RefreshData();
                _shouldRefresh = false;
            }

            _firstLoading = false;
            _refreshDataManager?.Resume();
        });
    }

    public override void OnPause()
    {
        // Auto-refresh is paused while the fragment is not in front. The sort/filter dropdown and
        // its grey overlay are closed so they are not still open when the user returns.
        _refreshDataManager?.Stop();

        HideLayoutSort();

        base.OnPause();
    }

    public override void OnDestroy()
    {
        // The badge cleanup task is not awaited, so destruction does not wait for it to finish.
        if (_albumDetailPageViewModel is AlbumDetailPageNavigatedFromAlbumViewModel albumDetailPageNavigatedFromAlbumViewModel)
        {
            _ = albumDetailPageNavigatedFromAlbumViewModel.DeleteNewMediaBadgeNotificationsIfNeeded();
        }

        base.OnDestroy();
    }

    public override void OnDestroyView()
    {
        // Mirrors the setup done in OnViewCreated, so a recreated view subscribes again and gets a
        // new auto-refresh manager.
        RemoveSubscribers();

        _refreshDataManager?.Dispose();

        base.OnDestroyView();
    }

    public override void OnLowMemory()
    {
        FileUtils.CleanUpTempPicturesAndDocuments();
        base.OnLowMemory();
    }

    /// <summary>
    /// Shared reload path. delayInMillis waits before loading (RefreshHandler passes 0).
    /// forceRefresh is passed on to the view model. ignoreLargeSpinner skips the full overlay for
    /// callers that show the swipe spinner instead. The finally block hides the overlay even when
    /// the load throws, and the exception still propagates.
    /// </summary>
    private async Task RefreshData(int? delayInMillis = null, bool forceRefresh = false, bool ignoreLargeSpinner = false)
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            try
            {
                if (!ignoreLargeSpinner)
                {
                    StartLoading();
                }
                if (delayInMillis != null)
                {
                    await Task.Delay((int)delayInMillis);
                }
                await _albumDetailPageViewModel.ClearSelectedAndRefreshData(forceRefresh);
                OnDataLoaded?.Invoke();
                _mediaAdapter.NotifyDataSetChanged();
            }
            finally
            {
                if (!ignoreLargeSpinner)
                {
                    StopLoading();
                }
            }
        });
    }

    private void SetupAdapter()
    {
        _mediaAdapter = new MediaAdapter(Context, _albumDetailPageViewModel);
        // In select-many mode a tap only raises OnItemClicked. Otherwise, opening the media runs
        // through _stressClickHelper.
        _mediaAdapter.OnViewMediaAction += obj =>
        {
            if (_albumDetailPageViewModel?.IsSelectManyMode ?? false)
            {
                OnItemClicked?.Invoke();
                return;
            }
            _stressClickHelper.Run(() => MediaAdapter_OnViewMediaAction(obj));
        };
        _mediaAdapter.OnLoadMoreDelegate += async () => await OnLoadMoreDelegate();
        _mediaAdapter.OnShowHideGreyArea += (isShow, dropdownView) =>
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                OnShowHideGreyArea_Action(isShow, dropdownView);
            });
        };
        _mediaAdapter.OnSortChanged += OnSortChanged_Action;
        _mediaAdapter.OnFilterChanged += OnFilterChanged_Action;
        _mediaAdapter.OnSelectManySwitchToggled += OnSelectManySwitchToggled;
        _greyAreaView.Click += GreyAreaClicked;

        _gLayoutManager = new OutOfBoundCatchingGridLayoutManager(Context, GetSpanCount(Resources.Configuration))
        {
        };
        // Rebuilt in OnConfigurationChanged with the new span count. The lookup and SpanCount must
        // always be updated together.
        _gLayoutManager.SetSpanSizeLookup(new GridViewSpanSizeLookup(position => _mediaAdapter.GetItemViewType(position) == 0 ? 1 : 0, GetSpanCount(Resources.Configuration)));

        _rvMedia.AddItemDecoration(new DimenDecoration(Context));
        _rvMedia.SetLayoutManager(_gLayoutManager);
        _rvMedia.SetAdapter(_mediaAdapter);

        // The root view must be focusable and hold focus to receive key events, and
        // BackButtonKeyListener depends on that to leave select-many mode.
        View.FocusableInTouchMode = true;
        View.RequestFocus();
        View.SetOnKeyListener(new BackButtonKeyListener(this, _albumDetailPageViewModel, _mediaAdapter));
    }

    /// <summary>
    /// Handles Back on the fragment's root view. In select-many mode it clears the selection, turns
    /// the mode off and consumes the key. In every other case it returns false, so the key goes on
    /// to normal back handling.
    /// </summary>
    private class BackButtonKeyListener : Java.Lang.Object, View.IOnKeyListener
    {
        private readonly AlbumDetailPageViewModel _albumDetailPageViewModel;
        private readonly MediaAdapter _mediaAdapter;
        private readonly AlbumDetailsFragment _albumDetailsFragment;
        public BackButtonKeyListener(AlbumDetailsFragment albumDetailsFragment, AlbumDetailPageViewModel albumDetailPageViewModel, MediaAdapter mediaAdapter)
        {
            _albumDetailsFragment = albumDetailsFragment;
            _albumDetailPageViewModel = albumDetailPageViewModel;
            _mediaAdapter = mediaAdapter;
        }

        public bool OnKey(View v, Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                if (_albumDetailPageViewModel?.IsSelectManyMode ?? false)
                {
                    _albumDetailPageViewModel.SelectedMedia.Clear();
                    _albumDetailPageViewModel.IsSelectManyMode = false;
                    // The adapter refresh is posted to the RecyclerView so it runs after the key
                    // event has been handled.
                    _albumDetailsFragment._rvMedia.Post(() =>
                    {
                        _mediaAdapter.NotifyDataSetChanged();
                    });
                    return true;
                }
            }
            return false;
        }
    }
    
    private void CreateView(View view)
    {
        _rvMedia = view.FindViewById<RecyclerView>(Resource.Id.rv_media);
        _progressBar = view.FindViewById<RelativeLayout>(Resource.Id.pb);
        _loadMoreProgressBar = view.FindViewById<ProgressBar>(Resource.Id.pr_loadMore);
        _greyAreaView = view.FindViewById<View>(Resource.Id.greyArea);
        _rvMedia.Focusable = true;
        _greyAreaView.ContentDescription = _albumDetailPageViewModel.CloseFilterAreaAccessibility;
    }

    private void InitPullToRefresh(View view)
    {
        _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
        _swipeRefreshLayout.SetColorSchemeResources(Resource.Color.profileOrange);
        _swipeRefreshLayout.Refresh += OnSwipeRefreshLayoutOnRefresh;
    }

    private void InitAutoRefresh()
    {
        // The manager is built with Conf.GALLERY_CACHE_TIMEOUT. Removing the handler before adding
        // it keeps it from being attached twice.
        _refreshDataManager = new AutoRefreshManager(Conf.GALLERY_CACHE_TIMEOUT);
        _refreshDataManager.OnRefresh -= RefreshHandler;
        _refreshDataManager.OnRefresh += RefreshHandler;
    }

    private void OnSwipeRefreshLayoutOnRefresh(object o, EventArgs eventArgs)
    {
        RefreshHandler();
    }

    /// <summary>
    /// Shared by pull-to-refresh and auto-refresh. For album-navigated pages it first clears
    /// new-media badges. It then forces a reload with no delay and without the large overlay,
    /// because the swipe spinner is shown instead. The finally block stops that spinner even when
    /// the reload fails.
    /// </summary>
    public async void RefreshHandler()
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            try
            {
                ShowSpinner(true);
                if (_albumDetailPageViewModel is AlbumDetailPageNavigatedFromAlbumViewModel albumDetailPageNavigatedFromAlbumViewModel){
                    await albumDetailPageNavigatedFromAlbumViewModel.DeleteNewMediaBadgeNotificationsIfNeeded();
                }

                await RefreshData(0, true, true);
            }
            finally
            {
                ShowSpinner(false);
            }
        });
    }
        
    private void ShowSpinner(bool show)
    {
        // Posted to the layout so the Refreshing change is applied through the layout's message
        // queue. Nothing happens if pull-to-refresh has not been set up yet.
        _swipeRefreshLayout?.Post(() =>
        {
            _swipeRefreshLayout.Refreshing = show;
        });
    }

    private void GreyAreaClicked(object sender, EventArgs e)
    {
        _stressClickHelper.Run(HideLayoutSort);
    }

    private void HideLayoutSort()
    {
        // The header holding the sort and filter controls is the view holder at adapter position
        // 0. When it is scrolled off screen the lookup returns null, and only the overlay is
        // hidden.
        var mediaHeader = (MediaViewHeaderHolder)_rvMedia.FindViewHolderForAdapterPosition(0);

        mediaHeader?.HideFilterSortLayout();
        _greyAreaView.Visibility = ViewStates.Gone;
        _greyAreaView.Clickable = false;
        UpdateAccessibility(false);
    }

    private void OnShowHideGreyArea_Action(bool isShow, View dropdownView)
    {
        // Moves the overlay down by the dropdown's height, so it covers the grid below the
        // dropdown and leaves the dropdown itself usable.
        if (_greyAreaView.LayoutParameters is RelativeLayout.LayoutParams greyRelativeLayoutParams)
        {
            greyRelativeLayoutParams.SetMargins(0, dropdownView.Height, 0, 0);
        }
        _greyAreaView.SetVisibility(isShow);
        _greyAreaView.Clickable = isShow;
        _greyAreaView.RequestLayout();
        UpdateAccessibility(isShow);
    }

    /// <summary>
    /// While the overlay is shown, grid items from adapter position 1 onward are hidden from
    /// accessibility services, so focus stays on the dropdown and the overlay.
    /// </summary>
    private void UpdateAccessibility(bool isShow)
    {
        try
        {
            for (var i = 1; i < _rvMedia.ChildCount; i++)
            {
                var mediaViewHolder = (MediaViewHolder)_rvMedia.FindViewHolderForAdapterPosition(i);
                mediaViewHolder.ItemView.ImportantForAccessibility = isShow ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Yes;
            }
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Sort and filter changes both trigger a full reload with the large spinner. The passed values
    /// are not read here.
    /// </summary>
    private async void OnSortChanged_Action(FilterAndSortType filterType, SortOrderEnum sortOrder)
    {
        await RefreshData();
    }

    private async void OnFilterChanged_Action(FilterAndSortType filterType)
    {
        await RefreshData();
    }

    public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
    {
        base.OnConfigurationChanged(newConfig);
        _gLayoutManager.SpanCount = GetSpanCount(newConfig);
        _gLayoutManager.SetSpanSizeLookup(new GridViewSpanSizeLookup(position => _mediaAdapter.GetItemViewType(position) == 0 ? 1 : 0, GetSpanCount(newConfig)));
    }

    private void MediaAdapter_OnViewMediaAction(int position)
    {
        // In selection mode a tap returns the chosen media through the static callback and closes
        // the activity. Media disabled by its scan status is ignored, and the tap does nothing.
        if (_albumDetailPageViewModel.IsSelectionMode)
        {
            var gallleryMedia = new AulaEditionMediaFileViewModel(_albumDetailPageViewModel.Attachments[position]);
            if (!gallleryMedia.IsEnabledBasedOnScanStatus)
            {
                return;
            }

            _gallerySelectAction?.Invoke(gallleryMedia);
            Activity.Finish();
        }
        else
        {
            // Otherwise a player view model is built based on the page view model's type, starting
            // at the tapped position. For any other type it stays null and nothing opens. The
            // player only opens if ShouldNavigateToMediaFilesPlayer is also true.
            MediaFilesPlayerOverviewPageViewModel mediaFilesPlayerOverviewPageViewModel = null;
            if (_albumDetailPageViewModel is AlbumDetailPageNavigatedFromAlbumViewModel albumDetailPageNavigatedFromAlbumViewModel)
            {
                mediaFilesPlayerOverviewPageViewModel = new MediaFilesPlayerOverviewPageFromAlbumViewModel(albumDetailPageNavigatedFromAlbumViewModel, _albumDetailPageViewModel.Attachments)
                {
                    ChoosingIndexFromAllMedia = position
                };
            }
            else if (_albumDetailPageViewModel is AlbumDetailPageFromAttachmentsViewModel albumDetailPageFromAttachmentsViewModel)
            {
                mediaFilesPlayerOverviewPageViewModel = new MediaFilesPlayerOverviewPageViewModel(_albumDetailPageViewModel.Attachments, albumDetailPageFromAttachmentsViewModel?.OverrideDeletePermission ?? false, false, albumDetailPageFromAttachmentsViewModel?.ShouldOnlyAllowToDownloadMedias ?? false)
                {
                    ChoosingIndexFromAllMedia = position
                };
            }
            if(mediaFilesPlayerOverviewPageViewModel?.ShouldNavigateToMediaFilesPlayer == true)
            {
                var intent = MediaOverviewActivity.NewIntent(Context, mediaFilesPlayerOverviewPageViewModel);
                Context.StartActivity(intent);
            }
        }
    }

    private async Task OnLoadMoreDelegate()
    {
        // Paging runs only while the view model's ShouldLoadMore is set. The small bar is shown
        // around the load.
        if (_albumDetailPageViewModel.ShouldLoadMore)
        {
            StartTranslucentProgressbar();

            await LoadMoreData();

            StopTranslucentProgressbar();
        }
    }

    private async Task LoadMoreData()
    {
        await _albumDetailPageViewModel.LoadMore();
    }

    private int GetSpanCount(Android.Content.Res.Configuration newConfig)
    {
        // Example: a phone in portrait gets 2 columns, while a phone in landscape or any tablet
        // gets 4.
        return DeviceManager.Instance.IsTablet || newConfig.Orientation == Android.Content.Res.Orientation.Landscape ? 4 : 2;
    }
    
    public void NotifyDataChanged()
    {
        _mediaAdapter.NotifyDataSetChanged();
    }
    
    public void NotifyHeaderChanged()
    {
        // Rebinds only position 0, the header with the sort and filter controls, and leaves the
        // media items alone.
        _mediaAdapter.NotifyItemChanged(0);
    }
}
