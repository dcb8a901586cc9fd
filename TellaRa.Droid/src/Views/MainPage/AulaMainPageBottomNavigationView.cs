/*
 * Builds a horizontal Android bottom tab bar that fits as many item views as its width allows and
 * folds the remaining entries into a synthetic "more-item" tab, which opens a separate menu
 * activity. SetInitialData must run before SetData, because item views are created with the stored
 * activity. SetData and real width changes rebuild the views from the view model's static item
 * lists, reselect the earlier or first item, and then push item data onto the views under a
 * single-entry lock. Selecting an item sets IsSelected in several lists and views and calls
 * OnItemClicked; a true result broadcasts a tab change.
 */
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Menu;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Interface;
using TellaRa.Droid.Utils;
using TellaRa.Enums.App;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.AulaMainPage;
using CommonServiceLocator;
using Microsoft.Maui.ApplicationModel;
using Math = System.Math;

namespace TellaRa.Droid.Views.MainPage;

public partial class AulaMainPageBottomNavigationView : LinearLayout {
    /// <summary>
    /// Width of one tab slot in pixels, converted once from dp; the view width is divided by it to
    /// get the slot count.
    /// </summary>
    private readonly double _tabBarItemWidth = MeasureUnitUtils.ConvertDpToPixels(TAB_BAR_ITEM_WIDTH);
    private readonly List<AulaBottomNavigationItemView> _bottomViews = [];
    /// <summary>
    /// Gate for RefreshData: when it reports that the caller cannot continue, that refresh is
    /// dropped instead of running alongside another.
    /// </summary>
    private readonly SingleThreadWaitQueueLock _refreshDataSingleThreadQueue = new();
    private AulaMainPageViewModel _mainViewModel;
    private MainActivity _mainActivity;

    /// <summary>
    /// Filters and copies the view model's static data on each read, but the DTO objects are
    /// shared, so IsSelected changes made through this list persist.
    /// </summary>
    public List<BottomNavigationItemDTO> OriginalOrderedBottomBarItems =>
        AulaMainPageViewModel.OriginalBottomBarItemsData.OfType<BottomNavigationItemDTO>().ToList();

    /// <summary>
    /// Synthetic tab created by CreateMoreBottomDto; its Id lets AddMenuPage avoid appending a
    /// second one.
    /// </summary>
    public BottomNavigationItemDTO MoreBottomItem;
    /// <summary>
    /// Its result decides whether a tab change is broadcast; when no handler is set, the result
    /// counts as false.
    /// </summary>
    public Func<BottomNavigationItemDTO, Task<bool>> OnItemClicked;

    private const int TAB_BAR_ITEM_WIDTH = 62;
    
    /// <summary>
    /// Example: a width of 400 px with 124 px slots (62 dp at density 2) gives floor(3.22) = 3.
    /// Before layout, Width is 0, so this is 0.
    /// </summary>
    private int NumberOfMainModules => (int)Math.Floor(Width / _tabBarItemWidth);

    public bool HasAnyData => OriginalOrderedBottomBarItems?.Any() == true;

    private List<BottomNavigationItemDTO> CurrentMainBottomItems = [];

    public AulaMainPageBottomNavigationView(Context context) : base(context) {
        Init();
    }

    public AulaMainPageBottomNavigationView(Context context,
                                            IAttributeSet attrs) : base(context, attrs) {
        Init();
    }

    public AulaMainPageBottomNavigationView(Context context,
                                            IAttributeSet attrs,
                                            int defStyleAttr) : base(context, attrs, defStyleAttr) {
        Init();
    }

    public AulaMainPageBottomNavigationView(Context context,
                                            IAttributeSet attrs,
                                            int defStyleAttr,
                                            int defStyleRes) : base(context, attrs, defStyleAttr,
                                             defStyleRes) {
        Init();
    }

    private void Init() {
        Orientation = Orientation.Horizontal;
    }

    protected AulaMainPageBottomNavigationView(IntPtr javaReference,
                                               JniHandleOwnership transfer) : base(javaReference,
        transfer) {
    }

    public async Task SetData() {
        await InitializeViewsAndRefreshData();
    }

    private async Task InitializeViewsAndRefreshData() {
        InitializeViews();
        await RefreshData();
    }

    /// <summary>
    /// Rebuilds only on a real width change with both widths non-zero, so the first layout pass
    /// (oldw 0) does not trigger a rebuild.
    /// </summary>
    protected override async void OnSizeChanged(int w,
                                                int h,
                                                int oldw,
                                                int oldh) {
        base.OnSizeChanged(w, h, oldw, oldh);
        if (w != oldw && oldw != 0 && w != 0) {
            await InitializeViewsAndRefreshData();
        }
    }

    private void OnMoreMenuItemSelected(BottomNavigationItemDTO obj) {
        var id = obj.Id;
        OnItemSelectedChange(id);
    }

    private void InitializeViews() {
        CreateTabBarItems();
        SelectPreviousOrFirstItem();
    }

    /// <summary>
    /// Views are cleared first, then the visible slice plus the "more" entry is rebuilt, and each
    /// view is wired to click and long-click handlers.
    /// </summary>
    private void CreateTabBarItems() {
        ClearViewsAndData();
        var menuItemIndex = GetMenuItemIndex();
        var bottomItems = AulaMainPageViewModel.BottomBarItemsData
            .OfType<BottomNavigationItemDTO>().ToList();
        // BottomBarItemsData must hold at least menuItemIndex items, because GetRange throws
        // otherwise; the index is computed from the original list.
        CurrentMainBottomItems = bottomItems.GetRange(0, menuItemIndex);

        // Appended after the slice, so the loop below creates a view for the "more" tab too.
        AddMenuPage();

        foreach (var item in CurrentMainBottomItems) {
            var bottomNavigationItemView = new AulaBottomNavigationItemView(_mainActivity);
            // Zero width with weight 1 makes every tab share the bar width equally.
            var layoutParams = new LayoutParams(0, LayoutParams.MatchParent, 1);
            bottomNavigationItemView.LayoutParameters = layoutParams;
            bottomNavigationItemView.Click += (_,
                                               _) => { OnBottomLayoutClicked(item); };
            bottomNavigationItemView.LongClick += (sender,
                                                   args) => {
                OnBottomBarItemLongClick(sender, item);
            };
            bottomNavigationItemView.SetData(item);
            // AddView is posted to the main thread while _bottomViews is filled at once, so the
            // list can be ahead of the actual child views.
            ThreadingUtils.ExecuteOnMainThread(() => {
                AddView(bottomNavigationItemView);
            });
            _bottomViews.Add(bottomNavigationItemView);
        }
    }

    private void OnBottomBarItemLongClick(object sourceView,
                                          BottomNavigationItemDTO selectedItem) {
        ServiceLocator.Current.GetInstance<ICrossPlatformOptionListBottomSheetService>().ShowStaticOptions<BottomBarLongPressOption>(sourceView, selectedItem, AulaMainPageViewModel.LONG_PRESS_TO_GO_TO_EDIT_SHORTCUTS_TEXT, _mainViewModel.BottomBarLongPressOptions, OnLongClickOptionSelected);


    }

    private void OnLongClickOptionSelected(object sender,
                                           BottomBarLongPressOption option) {
        switch (option) {
            case BottomBarLongPressOption.OPEN_MENU:
                StartActivity();
                break;
        }

        void StartActivity() {
            var intent = SettingsEditShortcutsActivity.NewIntent(_mainActivity);
            _mainActivity.StartActivity(intent);
        }
    }

    /// <summary>
    /// Example with 5 slots: 8 items give index 4, 5 items give 4, and 3 items give 3. AddMenuPage
    /// then appends "more", so 5, 5 and 4 tabs are shown.
    /// </summary>
    private int GetMenuItemIndex() {
        int menuItemIndex;
        if (OriginalOrderedBottomBarItems.Count > NumberOfMainModules) {
            menuItemIndex = NumberOfMainModules - 1;
        }
        else if (OriginalOrderedBottomBarItems.Count == NumberOfMainModules) {
            menuItemIndex = OriginalOrderedBottomBarItems.Count - 1;
        }
        else {
            menuItemIndex = OriginalOrderedBottomBarItems.Count;
        }

        return menuItemIndex;
    }

    private void AddMenuPage() {
        // Skipped when the slice is empty; the Id check stops a second "more" entry from being
        // appended.
        if (CurrentMainBottomItems.Any() && CurrentMainBottomItems.Last().Id != MoreBottomItem?.Id) {
            // The "more" entry carries the full original list, so the menu can list every item,
            // not just the hidden ones.
            MoreBottomItem = CreateMoreBottomDto(OriginalOrderedBottomBarItems);
            CurrentMainBottomItems.Add(MoreBottomItem);
        }
    }

    public void ClickModule(string moduleType) {
        OnItemSelectedChange(moduleType);
    }

    public bool HasModuleInBottomViews(string moduleType) {
        return _bottomViews?.Any(view => view.Type == moduleType) == true;
    }

    public bool IsModuleAvailableInMainBottomItems(string moduleType) {
        return CurrentMainBottomItems?.Any(view => view.Id == moduleType) == true;
    }

    /// <summary>
    /// MoreMenuAdapter.SelectedItem is set by SetSelectedIndicator, so the earlier selection
    /// survives a rebuild. With no views and no earlier selection, nothing is selected.
    /// </summary>
    public void SelectPreviousOrFirstItem() {
        var firstModuleType = _bottomViews.FirstOrDefault()?.ItemData.Id;

        if (MoreMenuAdapter.SelectedItem != null) {
            firstModuleType = MoreMenuAdapter.SelectedItem.Id;
        }
        
        if (firstModuleType == null)
            return;
        
        OnItemSelectedChange(firstModuleType);
    }

    private void OnBottomLayoutClicked(BottomNavigationItemDTO item) {
        // Matches the Id given in CreateMoreBottomDto. The menu activity gets
        // OnMoreMenuItemSelected as a callback, which routes its choice back through
        // OnItemSelectedChange.
        if (item.Id == "more-item") {
            if (OriginalOrderedBottomBarItems?.Any() != true)
                return;
            Context?.StartActivity(MoreMenuActivity.NewIntent(Context, OnMoreMenuItemSelected));
            return;
        }
        OnItemSelectedChange(item.Id);
    }

    /// <summary>
    /// The lookup uses the original list, so ids that are not in it, including "more-item", are
    /// ignored.
    /// </summary>
    private async void OnItemSelectedChange(string itemId) {
        var selectedItem = OriginalOrderedBottomBarItems.FirstOrDefault(x => x.Id == itemId);
        if (selectedItem == null)
            return;
        
        // Items set to open a browser leave the current selection indicator where it is.
        if (selectedItem.WidgetConfigurationDto?.ShouldOpenBrowser != true) {
            SetSelectedIndicator(selectedItem);
        }
        
        var shouldChangeTab = await (OnItemClicked?.Invoke(selectedItem) ?? Task.FromResult(false));
        if (shouldChangeTab) {
            TabChangeMessagingCenter.NotifyTabDidChange(this);
        }
    }


    /// <summary>
    /// Clears and sets the flag in four places: the visible items, the original DTOs, the view
    /// model's BottomBarItemsData, and the item views.
    /// </summary>
    private void SetSelectedIndicator(BottomNavigationItemDTO item) {
        // Set before the lists are cleared; if the same object is in a list, the Id lookup below
        // sets it again.
        item.IsSelected = true;
        CurrentMainBottomItems.ForEach(x => x.IsSelected = false);
        var innerSelectedItem = CurrentMainBottomItems.FirstOrDefault(x => x.Id == item.Id);
        if (innerSelectedItem != null) {
            innerSelectedItem.IsSelected = true;
        }

        OriginalOrderedBottomBarItems.ForEach(x => x.IsSelected = false);
        var baseSelectedItem = OriginalOrderedBottomBarItems.FirstOrDefault(x => x.Id == item?.Id);
        if (baseSelectedItem != null) {
            baseSelectedItem.IsSelected = true;
        }

        AulaMainPageViewModel.BottomBarItemsData.ForEach(x => x.IsSelected = false);
        var baseItem = AulaMainPageViewModel.BottomBarItemsData.FirstOrDefault(x => x.Id == item.Id) as BottomNavigationItemDTO;
        if (baseItem != null) {
            baseItem.IsSelected = true;
        }
        
        // View state changes are posted to the main thread, while the DTO flags above change on
        // the calling thread.
        MainThread.BeginInvokeOnMainThread(() => {
            _bottomViews.ForEach(view => view.IsSelected = false);
            var itemSelected = _bottomViews.FirstOrDefault(x => x.ItemData.Id == item.Id);
            if (itemSelected != null) {
                itemSelected.IsSelected = true;
            }
        });
        // Remembered so that SelectPreviousOrFirstItem restores it after a rebuild.
        MoreMenuAdapter.SelectedItem = item;
    }


    /// <summary>
    /// Pushes each visible item's data onto the view at the same index; the pairing depends on
    /// CreateTabBarItems building both lists in the same order.
    /// </summary>
    public async Task RefreshData() {
        if (!await _refreshDataSingleThreadQueue.CanContinueAndAwaitLock()) {
            return;
        }

        try {
            // Copies taken so the main-thread work sees fixed lists even if a rebuild replaces
            // them meanwhile.
            var mainBottomItemCopy = CurrentMainBottomItems.ToList();
            var bottomViewsCopy = _bottomViews.ToList();
            // A count mismatch means views and items are out of step, for example before views
            // exist, so the index pairing would be wrong.
            if (CurrentMainBottomItems.Count != _bottomViews.Count) {
                return;
            }

            // Lets the lock stay held until the posted work finishes; SetResult sits in a finally
            // block so the await still completes if SetData throws.
            var tcs = new TaskCompletionSource<bool>();
            ThreadingUtils.ExecuteOnMainThread(() => {
                try {
                    mainBottomItemCopy
                        .Select((item,
                                 i) => {
                                    bottomViewsCopy[i]?.SetData(item);
                                    return bottomViewsCopy[i];
                                })
                        .ForEach(it => {
                             // Labels with empty text are collapsed instead of taking up space.
                             it.TextView.Visibility = string.IsNullOrEmpty(it.TextView.Text)
                                                          ? ViewStates.Gone
                                                          : ViewStates.Visible;
                         });
                }
                finally {
                    tcs.SetResult(true);
                }
            });

            await tcs.Task;
        }
        finally {
            _refreshDataSingleThreadQueue.Release();
        }
    }

    /// <summary>
    /// Must be called before SetData, because views are created with the activity and long-press
    /// options come from the view model.
    /// </summary>
    public void SetInitialData(AulaMainPageViewModel mainViewModel,
                               MainActivity activity) {
        _mainViewModel = mainViewModel;
        _mainActivity = activity;
    }

    /// <summary>
    /// The badge is the sum over all original items; -1 is used only when that list is null.
    /// </summary>
    private BottomNavigationItemDTO CreateMoreBottomDto(List<BottomNavigationItemDTO> bottomNavigationItemDto) {
        var item = new BottomNavigationItemDTO {
            Id = "more-item",
            Name = AulaMainPageViewModel.MenuText,
            MoreBottomItems = bottomNavigationItemDto,
            Badge = OriginalOrderedBottomBarItems?.Sum(x => x.Badge) ?? -1
        };

        return item;
    }

    // Called from bottom bar tab android when the user was using a fragment and went back to the pin page. Because we want to refresh notification count
    public void NotifyCameBackFromPinCode()
    {
        // Only fragments with these tags that are visible and implement the callback interface are
        // refreshed.
        foreach (var fragName in new[] { "messages", "gallery", "presence", "Widget" })
        {
            var frag = _mainActivity?.SupportFragmentManager?.FindFragmentByTag(fragName);
            if (frag?.IsVisible == true && frag is ICameBackFromPinScreenFragment fragmentToRefreshData)
            {
                fragmentToRefreshData.OnCameBackFromPinScreenFragment();
            }
        }
    }
}
