/*
 * Shows a list of secure documents in a RecyclerView, with filter and sort panels hosted as child
 * fragments, pull-to-refresh and paging on scroll. In normal mode, tapping an item opens the
 * document and per-item actions are sent to edit, lock, share, revision, export,
 * remove-association and delete handlers. In choose mode, tapping an item republishes the current
 * selection through OnSelectionChanged. Loads go through RefreshData, which queues
 * PageViewModel.RefreshData on a shared single-task manager and then resets the spinner and
 * selection on the main thread. Change events and lifecycle callbacks refresh at once while
 * _isShowing is true; otherwise they set ShouldRefresh, which HandleLoadingData uses on the next
 * resume. The fragment registers itself with the view model as presenter, and the presenter
 * methods at the end drive the export progress dialog.
 */
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using TellaRa.Configuration;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Activities.Document.SecureDocuments.Form;
using TellaRa.Droid.Activities.Document.SecureDocuments.Overview.DocumentChooseMode;
using TellaRa.Droid.Activities.Document.SecureDocuments.Revision;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomListeners;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Utils;
using CommonServiceLocator;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.Document;
using TellaRa.Plugins.TaskManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Document.Edition;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Document.SecureDocument.Overview.Presenters;
using TellaRa.ViewModels.Document.SecureDocument.Revision;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

public abstract class SecureDocumentBaseFragment : AulaBaseFragment, IAulaNotificationHandler,
    ISecureDocumentOverviewPresenter
{
    /// <summary>
    /// Set only by the second constructor; it picks the choose-mode adapter in OnViewCreated and
    /// also lets OnResume reach HandleLoadingData.
    /// </summary>
    private readonly bool _documentChooseMode;
    /// <summary>
    /// Null outside choose mode, and the selection helpers return early on null; a SelectingMode of
    /// Disabled skips the select-all and selection resets.
    /// </summary>
    protected readonly SecureDocumentSelectingArguments _selectingDocumentArguments;
    /// <summary>
    /// Shared by RefreshData and StartExportingDocuments, so list loads and export starts both pass
    /// through this one manager, built with a 500 ms TimeSpan.
    /// </summary>
    private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new(TimeSpan.FromMilliseconds(500));
    /// <summary>
    /// Created in StartExportingDocuments and set back to null by DismissExportDialog; the export
    /// presenter callbacks read it on the main thread.
    /// </summary>
    private TellaRa.Droid.Activities.Partials.CustomDialog _exportDialog;
    protected readonly HandlingStressClickHelper HandlingStressClickHelper = new();
    protected readonly bool ShouldShowHeader;
    /// <summary>
    /// Receives a result that holds the adapter's documents whose ids are in its selection list.
    /// </summary>
    public Action<SecureDocumentSelectingResultModel> OnSelectionChanged;
    /// <summary>
    /// Starts true so the first HandleLoadingData loads data; change events set it while the
    /// fragment is hidden, and HandleLoadingData clears it after queueing a refresh.
    /// </summary>
    protected bool ShouldRefresh = true;
    protected FrameLayout FilteringLayout;
    protected FrameLayout SortingLayout;
    private RecyclerView _secureDocumentsRecycleView;
    private SwipeRefreshLayout _refresher;
    private ViewGroup _progressBar;
    protected OutOfBoundCatchingLinearLayoutManager _secureDocumentsLayoutManager;
    protected Button SecureDocumentsFilterBtn;
    protected Button SecureDocumentsSortBtn;
    protected ImageView _sortBtnIcon;
    private SecureDocumentOverviewFilteringFragment _filteringFragment;
    protected ImageView SecureDocumentCreateBtn;
    /// <summary>
    /// Decides whether change events refresh now or only set ShouldRefresh; resume callbacks set it
    /// true and pause callbacks set it false.
    /// </summary>
    private bool _isShowing;
    private TooltipButton _helpTooltipButton;
    private IDisposable _associationModeSubscription;
    /// <summary>
    /// Its OnNextAction is pointed at OnAssociationModeChange in OnViewCreated.
    /// </summary>
    private Observer<AssociationModeEnum> _associationModeObserver = new Observer<AssociationModeEnum>();
    /// <summary>
    /// Set by group filter changes and consumed by ChangeFilterWhenCloseFilterLayout, so that
    /// several group toggles give one refresh when the panel closes.
    /// </summary>
    private bool _groupFilterDidChanged = false;
    /// <summary>
    /// Compared with the profile's FirstModuleConfiguredToShow in OnViewCreated.
    /// </summary>
    protected override string MainModuleType => "documents";

    /// <summary>
    /// Leaves _documentChooseMode false and _selectingDocumentArguments null, which gives normal
    /// mode with no selection handling.
    /// </summary>
    public SecureDocumentBaseFragment()
    {
    }

    public SecureDocumentBaseFragment(bool documentChooseMode, SecureDocumentSelectingArguments selectingDocumentArguments, bool shouldShowHeader = false)
    {
        ShouldShowHeader = shouldShowHeader;
        _documentChooseMode = documentChooseMode;
        _selectingDocumentArguments = selectingDocumentArguments;
    }

    protected BaseSecureDocumentOverviewAdapter SecureDocumentsRecycleViewAdapter { get; set; }

    protected SecureDocumentOverviewPageViewModel PageViewModel { get; set; }

    /// <summary>
    /// The page view model is built here because OnViewCreated reads its Filters, Sorts and
    /// scheduler right away.
    /// </summary>
    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        PageViewModel = new SecureDocumentOverviewPageViewModel(_selectingDocumentArguments)
        {
            ShouldShowHeader = ShouldShowHeader
        };
    }

    /// <summary>
    /// Wires the views, the child filter and sort fragments, the adapter for the current mode, and
    /// the event subscriptions, then registers this fragment as presenter.
    /// </summary>
    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        
        // If this is the profile's first module, the fragment counts as showing from the start, so
        // events refresh at once instead of waiting for a resume.
        if (ProfileManager.Instance.Profile.PageConfiguration.FirstModuleConfiguredToShow == MainModuleType)
        {
            _isShowing = true;
        }
        
        // Disposed in OnDestroyView; each emitted mode reaches OnAssociationModeChange through the
        // observer's OnNextAction.
        _associationModeSubscription = SecureDocumentSimpleViewModel.AssociationMode
        .Subscribe(_associationModeObserver);
    _associationModeObserver.OnNextAction += OnAssociationModeChange;
        FilteringLayout = view.FindViewById<FrameLayout>(Resource.Id.filteringLayout);
        SortingLayout = view.FindViewById<FrameLayout>(Resource.Id.sortingLayout);
        // The child fragments work on the view model's own Filters and Sorts objects, and their
        // events close the panel and trigger a reload here.
        _filteringFragment = new SecureDocumentOverviewFilteringFragment(PageViewModel.Filters);
        var sorting = new SecureDocumentOverviewSortingFragment(PageViewModel.Sorts);
        sorting.OnSortChanged += OnSortChanged;
        sorting.OnSortShouldBeClosed += OnSortShouldBeClosed;
        _filteringFragment.OnFilteringChanged += OnFilteringChanged;
        _filteringFragment.OnFilteringShouldBeClosed += OnFilterShouldBeClosed;
        _filteringFragment.OnGroupFilteringChanged += OnGroupFilteringChanged;
        ChildFragmentManager.BeginTransaction().Replace(Resource.Id.filteringLayout, _filteringFragment).Commit();
        ChildFragmentManager.BeginTransaction().Replace(Resource.Id.sortingLayout, sorting).Commit();
        _secureDocumentsRecycleView = view.FindViewById<RecyclerView>(Resource.Id.secureDocumentsRecyclerView);
        _refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.secureDocumentRefresher);
        _progressBar = view.FindViewById<ViewGroup>(Resource.Id.defaultProgressBar);
        SecureDocumentsSortBtn = view.FindViewById<Button>(Resource.Id.secureDocumentSortBtn);
        SecureDocumentsFilterBtn = view.FindViewById<Button>(Resource.Id.secureDocumentFilterBtn);
        _helpTooltipButton = view.FindViewById<TooltipButton>(Resource.Id.secureDocumentsTooltipButton);
        // The help tooltip is visible only when the profile is an employee.
        Utils.Utils.SetVisibility(_helpTooltipButton, ProfileManager.Instance.IsEmployee());
        _helpTooltipButton.Setup(AulaInfoUrls.AulaInfoSecureFilesOverviewUrl);
        _sortBtnIcon = view.FindViewById<ImageView>(Resource.Id.secureDocumentSortBtnIcon);
        _refresher.SetColorSchemeColors(Resource.Color.general_accent);

        // Pull-to-refresh uses the same RefreshData path as every other reload.
        _refresher.Refresh += async (_, _) => { await RefreshData(); };

        SecureDocumentsFilterBtn.Text = SecureDocumentOverviewPageViewModel.FilterBtnText;
        SecureDocumentsFilterBtn.ContentDescription = SecureDocumentOverviewPageViewModel.FilterBtnText.ToLower();

        SetSortButtonIconAndText(PageViewModel.Sorts.ChosenSortType);

        // A hidden fragment does not load on a scheduler tick; it only marks ShouldRefresh, so it
        // catches up on the next resume.
        PageViewModel.RefreshDocumentOverviewTaskScheduler.RepeatEvent += async () =>
        {
            if (_isShowing)
            {
                await RefreshData();
            }
            else
            {
                ShouldRefresh = true;
            }
        };

        // In choose mode, item clicks go to the selection handler; otherwise they open the
        // document, and per-item actions are dispatched by OnDocumentActionClicked.
        if (_documentChooseMode)
        {
            SecureDocumentsRecycleViewAdapter = new SecureDocumentOverviewChooseModeAdapter(Activity, PageViewModel, _selectingDocumentArguments, ShouldShowHeader);
            SecureDocumentsRecycleViewAdapter.OnItemClick += OnItemSelectionChanged;
        }
        else
        {
            // The cast is needed because OnActionClicked exists only on
            // SecureDocumentOverviewAdapter, not on the base adapter type.
            SecureDocumentsRecycleViewAdapter =
                new SecureDocumentOverviewAdapter(Activity, PageViewModel, ProfileManager.Instance.IsGuardian());
            ((SecureDocumentOverviewAdapter)SecureDocumentsRecycleViewAdapter).OnActionClicked +=
                OnDocumentActionClicked;
            SecureDocumentsRecycleViewAdapter.OnItemClick += OnSecureDocumentClicked;
        }
        _secureDocumentsLayoutManager = new OutOfBoundCatchingLinearLayoutManager(Context);
        _secureDocumentsRecycleView.SetAdapter(SecureDocumentsRecycleViewAdapter);
        _secureDocumentsRecycleView.SetLayoutManager(_secureDocumentsLayoutManager);
        
        var itemDecoration =
            new TellaRa.Droid.Utils.Decorators.DividerWithoutFirstAndLastLineItemDecorator(
                AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.divider));
        _secureDocumentsRecycleView.AddItemDecoration(itemDecoration);
        // Every scroll event runs OnLoadMoreScrollCheck, which decides whether to fetch the next
        // page.
        _secureDocumentsRecycleView.AddOnScrollListener(new ScrollDownDetector
        {
            OnScrolledDelegate = OnLoadMoreScrollCheck
        });

        // These three subscriptions are removed in OnDestroy.
        DocumentMessagingCenter.SubscribeDocumentChange(this, OnDocumentSourceChanged);
        NotificationMessagingCenter.SubscribeNotificationChange(this, OnNotificationsChange);
        FilterProfileBarMessagingCenter.Subscribe(this, OnInstProfileFilterChanged);
        // The view model keeps this fragment as its presenter, which is how the export callbacks
        // below are reached.
        PageViewModel.SetPresenter(this);
    }
    
    
    /// <summary>
    /// Only the association-mode subscription is released here; the messaging-center subscriptions
    /// live until OnDestroy.
    /// </summary>
    public override void OnDestroyView()
    {
        _associationModeSubscription?.Dispose();
        base.OnDestroyView();
    }
    
    /// <summary>
    /// Pull-to-refresh is turned off while an association change is being persisted, and on again
    /// for every other mode.
    /// </summary>
    private void OnAssociationModeChange(AssociationModeEnum mode)
    {
        if (mode == AssociationModeEnum.PersistingChange)
        {
            _refresher.Enabled = false;
        }
        else
        {
            _refresher.Enabled = true;
        }
    }
    
    private void OnGroupFilteringChanged()
    {
        _groupFilterDidChanged = true;
    }
    
    /// <summary>
    /// A group filter change does not reload on its own. When the filter layout is Gone and a
    /// change is pending, the flag is cleared and exactly one OnFilteringChanged runs; for example,
    /// two group toggles followed by closing the panel give a single reload.
    /// </summary>
    protected void ChangeFilterWhenCloseFilterLayout()
    {
        if (FilteringLayout?.Visibility == ViewStates.Gone && _groupFilterDidChanged)
        {
            _groupFilterDidChanged = false;
            OnFilteringChanged();
        }
    }

    /// <summary>
    /// The sender is the tapped view, or null when the call comes from an action-sheet item. Only
    /// More and Delete receive it, and action values without a case are ignored.
    /// </summary>
    private void OnDocumentActionClicked(SecureDocumentSimpleViewModel document,
        OverviewSecureDocumentActionEnum @enum, View sender)
    {
        switch (@enum)
        {
            case OverviewSecureDocumentActionEnum.Edit:
                OnSecureDocumentEditClicked(document);
                break;
            case OverviewSecureDocumentActionEnum.UpdateLockStatus:
                OnLockDocumentClicked(document);
                break;
            case OverviewSecureDocumentActionEnum.Share:
                OnSecureDocumentShareClicked(document);
                break;
            case OverviewSecureDocumentActionEnum.ViewRevision:
                OnSecureDocumentRevisionClicked(document);
                break;
            case OverviewSecureDocumentActionEnum.ExportPdf:
                OnSecureDocumentExportPdfClicked(document);
                break;
            case OverviewSecureDocumentActionEnum.More:
                OnMoreActionClicked(sender, document);
                break;
            case OverviewSecureDocumentActionEnum.RemoveAssociation:
                OnRemoveAssociation(document);
                break;
            case OverviewSecureDocumentActionEnum.Delete:
                OnDeleteActionClicked(sender, document);
                break;
        }
    }

    /// <summary>
    /// Only the SecureDocumentOverviewFragment subclass can open the remove-associations view;
    /// other subclasses ignore this action.
    /// </summary>
    private void OnRemoveAssociation(SecureDocumentSimpleViewModel document)
    {
        if (this is SecureDocumentOverviewFragment secureDocumentOverviewFragment)
        {
            secureDocumentOverviewFragment.OpenRemoveAssociationsView(new List<SecureDocumentSimpleViewModel> { document });
        }
    }

    /// <summary>
    /// Asks for confirmation first. The list reloads only when the soft delete returns true; if the
    /// user cancels or the delete returns another result, nothing changes.
    /// </summary>
    private async void OnDeleteActionClicked(View a, SecureDocumentSimpleViewModel document)
    {
        if (await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
                new ConfirmBoxTexts
                {
                    Title = "WARNING".Translate(),
                    Description = SecureDocumentSimpleViewModel.DeleteSecureFileMessage(document.Title),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                }))
        {
            var result = await SecureDocumentSimpleViewModel.SoftDeleteDocument(document.Id);
            if (result == true)
            {
                await RefreshData();
            }
        }
    }

    /// <summary>
    /// Each sheet item calls back into OnDocumentActionClicked with a null sender and the
    /// document's action.
    /// </summary>
    private void OnMoreActionClicked(View callerView, SecureDocumentSimpleViewModel document)
    {
        var items = document.GetMoreActions().Select(action => new ActionSheetItem(document.GetTextForAction(action),
            () => { OnDocumentActionClicked(document, action, null); })).ToArray();

            Droid.CustomViews.AndroidActionSheet.AndroidActionSheet.ShowActionSheet(items, callerView);
    }

    /// <summary>
    /// The loading overlay stays visible while the lock status update is awaited; documents not
    /// found in the current list are ignored.
    /// </summary>
    private async void OnLockDocumentClicked(SecureDocumentSimpleViewModel document)
    {
        if (PageViewModel.Documents.IndexOf(document) == -1)
        {
            return;
        }

        StartLoading();
        await document.UpdateLockStatus();
        StopLoading();
    }

    /// <summary>
    /// The first delegate opens a modal dialog on the main thread with its confirm button disabled
    /// and its progress bar shown. The second asks the view model to track the export of the given
    /// ids. Cancelling the dialog dismisses it and stops the export scheduler.
    /// </summary>
    protected void StartExportingDocuments(IEnumerable<long> secureDocumentIds)
    {
        _singleTaskExecutionManager.RunTask(_ =>
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _exportDialog = new CustomDialog(Context, new ConfirmBoxTexts
                {
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    Description = SecureDocumentOverviewPageViewModel.ExportDialogMessage,
                    OKBtnTxt = SecureDocumentOverviewPageViewModel.ExportDownloadBtnText,
                    Title = SecureDocumentOverviewPageViewModel.ExportDialogTitle
                });
                _exportDialog.OnCancel += (_, _) => { DismissExportDialog(); };
                _exportDialog.Show();
                _exportDialog.ConfirmBtn.Enabled = false;
                _exportDialog.ProgressBar.Visibility = ViewStates.Visible;
            });
            return Task.CompletedTask;
        }, async _ => { await PageViewModel.TrackExportingSecureDocuments(secureDocumentIds); });
    }

    protected async void RemoveAssociation(IEnumerable<long> secureDocumentIds)
    {
        await PageViewModel.RemoveOwnSharings(secureDocumentIds);
    }
    
    /// <summary>
    /// Has no effect without selecting arguments; otherwise it republishes the selection and lets
    /// the select-mode host activity update its OK button.
    /// </summary>
    protected virtual void OnItemSelectionChanged(SecureDocumentSimpleViewModel document)
    {
        if (_selectingDocumentArguments == null)
        {
            return;
        }

        UpdateSelectingList();

        if (Activity is SecureDocumentsOverviewSelectModeActivity selectModeActivity)
        {
            selectModeActivity.SetOkButtonVisibility();
        }
    }

    /// <summary>
    /// Intersects the adapter's selected ids with its current items, so selected ids no longer in
    /// the source are dropped. For example, ids {3, 7} with items 1 to 5 give a result holding only
    /// document 3. With a non-choose adapter, an empty list is still sent.
    /// </summary>
    protected void UpdateSelectingList()
    {
        if (_selectingDocumentArguments == null)
        {
            return;
        }

        var adapter = SecureDocumentsRecycleViewAdapter as SecureDocumentOverviewChooseModeAdapter;
        var selectingIds = adapter?.IsSelectingList;
        var allItems = adapter?.DocumentSource;
        
        var intersectingDocs = allItems?
            .Where(d => selectingIds?.Contains(d.SecureDocumentDto.Id) ?? false)
            .ToList();

        var result = new SecureDocumentSelectingResultModel
        {
            Documents = intersectingDocs ?? new List<SecureDocumentSimpleViewModel>()
        };

        OnSelectionChanged?.Invoke(result);
    }

    /// <summary>
    /// A profile filter change closes the filter panel and reloads while showing; otherwise it
    /// defers the reload through ShouldRefresh.
    /// </summary>
    private void OnInstProfileFilterChanged(object sender)
    {
        if (_isShowing)
        {
            ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout, false);
            MainThread.InvokeOnMainThreadAsync(async () => { await RefreshData(); });
        }
        else
        {
            ShouldRefresh = true;
        }
    }

    /// <summary>
    /// Document changes reported through the messaging center reload the list only while showing;
    /// otherwise they are deferred.
    /// </summary>
    private void OnDocumentSourceChanged(object arg1, DocumentMessagingCenter.DocumentChangeArguments arg2)
    {
        if (_isShowing)
        {
            MainThread.InvokeOnMainThreadAsync(async () => { await RefreshData(); });
        }
        else
        {
            ShouldRefresh = true;
        }
    }

    /// <summary>
    /// Visibility changes are posted to the main thread so these can be called after an await on
    /// any thread.
    /// </summary>
    private void StartLoading()
    {
        MainThread.BeginInvokeOnMainThread(() => { _progressBar.Visibility = ViewStates.Visible; });
    }

    private void StopLoading()
    {
        MainThread.BeginInvokeOnMainThread(() => { _progressBar.Visibility = ViewStates.Gone; });
    }

    private void OnFilterShouldBeClosed()
    {
        ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout, false);
    }

    /// <summary>
    /// RefreshData does not await the load it queues, so select-all is cleared and the selection is
    /// reset and republished right after the load is queued. When in selecting mode, RefreshData's
    /// completion also handles the selection.
    /// </summary>
    private async void OnFilteringChanged()
    {
        ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout, false);
        await RefreshData();

        if (_selectingDocumentArguments != null &&
            _selectingDocumentArguments.SelectingMode != SecureDocumentSelectingMode.Disabled)
        {
            PageViewModel.IsSelectAllObservable.Value = false;
        }
        ResetSelectionState();
        UpdateSelectingList();
    }
    
    /// <summary>
    /// Clears the selected ids and redraws every row; it does nothing for the normal-mode adapter.
    /// </summary>
    private void ResetSelectionState() {
        if (SecureDocumentsRecycleViewAdapter is SecureDocumentOverviewChooseModeAdapter adapter) {
            adapter.IsSelectingList.Clear();
            MainThread.BeginInvokeOnMainThread(adapter.NotifyDataSetChanged);
        }
    }

    /// <summary>
    /// A null show toggles the panel. For example, if the layout is Gone, show becomes true, so the
    /// panel becomes Visible, the button text and icons turn blue, and the list is hidden from
    /// accessibility. Passing false always closes the panel and restores the tab colour.
    /// </summary>
    protected void ToggleFilterAndSortVisibility(Button view, ViewGroup relatedView, bool? show = null)
    {
        show ??= relatedView.Visibility == ViewStates.Gone;
        relatedView.Visibility = show.GetValueOrDefault() ? ViewStates.Visible : ViewStates.Gone;
        var colorCode = new Android.Graphics.Color(
            AndroidX.Core.Content.ContextCompat.GetColor(Context,
                show.Value ? Resource.Color.camtasia_blue : Resource.Color.tab_color));
        view.SetTextColor(colorCode);

        foreach (var drawable in view.GetCompoundDrawables().Where(x => x != null))
        {
            drawable.SetTint((int)colorCode);
        }

        // While a panel is open, accessibility services cannot reach the list items behind it.
        _secureDocumentsRecycleView.ImportantForAccessibility =
            show.GetValueOrDefault() ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Yes;

        // Runs on every toggle, including filter toggles, and colours the sort icon from the
        // actual SortingLayout visibility.
        UpdateSortDropdownIconColor();
    }

    private void UpdateSortDropdownIconColor()
    {
        ColorStateList color =
            ColorUtils.GetColorList(
                ColorUtils.GetColor(Activity,
                    SortingLayout.IsVisible()
                        ? Resource.Color.camtasia_blue
                        : Resource.Color.general_blueish_grey));
        _sortBtnIcon.ImageTintList = color;
    }

    /// <summary>
    /// Does nothing if the sort button is not bound yet or sortData is null. Descending shows the
    /// descending icon, and any other order shows the ascending one.
    /// </summary>
    private void SetSortButtonIconAndText(ISort sortData)
    {
        if (SecureDocumentsSortBtn != null && sortData != null)
        {
            SecureDocumentsSortBtn.Text = sortData.Text;
            var drawableIcon = Resources.GetDrawable(
                sortData.SortOrder == SortOrderEnum.Descending
                    ? Resource.Drawable.icon_descending_order_24dp
                    : Resource.Drawable.icon_ascending_order_24dp,
                Context?.Theme);
            SecureDocumentsSortBtn.SetCompoundDrawablesWithIntrinsicBounds(null, null, drawableIcon, null);
            SecureDocumentsSortBtn.ContentDescription =
                SecureDocumentOverviewPageViewModel.GetSortButtonAccessibilityText(sortData);
        }
    }

    /// <summary>
    /// The details activity's static IsDirty flag is cleared here once it has been turned into
    /// ShouldRefresh, so the same change does not cause another reload on a later resume.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
        _isShowing = true;
        if (TellaRa.Droid.Activities.Document.SecureDocuments.Details.SecureDocumentDetailsActivity.IsDirty)
        {
            ShouldRefresh = true;
            TellaRa.Droid.Activities.Document.SecureDocuments.Details.SecureDocumentDetailsActivity.IsDirty = false;
        }
        // HandleLoadingData still reloads only when ShouldRefresh is set.
        if (_documentChooseMode || ShouldRefresh)
        {
            HandleLoadingData();
        }
    }

    /// <summary>
    /// Returning to this main module marks it as showing and loads any deferred refresh.
    /// </summary>
    public override void OnMainModuleResume()
    {
        base.OnMainModuleResume();
        _isShowing = true;
        HandleLoadingData();
    }

    public override void OnMainModulePause()
    {
        base.OnMainModulePause();
        _isShowing = false;
    }

    public override void OnPause()
    {
        base.OnPause();
        _isShowing = false;
    }

    /// <summary>
    /// ShouldRefresh is cleared after RefreshData returns, which happens once the load is queued,
    /// not when it finishes.
    /// </summary>
    private async void HandleLoadingData()
    {
        if (ShouldRefresh)
        {
            await RefreshData();
            ShouldRefresh = false;
        }
    }

    /// <summary>
    /// Removes the messaging-center subscriptions made in OnViewCreated.
    /// </summary>
    public override void OnDestroy()
    {
        DocumentMessagingCenter.Unsubscribe(this);
        NotificationMessagingCenter.Unsubscribe(this);
        FilterProfileBarMessagingCenter.Unsubscribe(this);
        base.OnDestroy();
    }

    /// <summary>
    /// Like OnFilteringChanged, but it also updates the sort button text, icon and accessibility
    /// text before reloading.
    /// </summary>
    private async void OnSortChanged(ISort sortData)
    {
        ToggleFilterAndSortVisibility(SecureDocumentsSortBtn, SortingLayout, false);
        SetSortButtonIconAndText(sortData);

        await RefreshData();

        if (_selectingDocumentArguments != null &&
            _selectingDocumentArguments.SelectingMode != SecureDocumentSelectingMode.Disabled)
        {
            PageViewModel.IsSelectAllObservable.Value = false;
        }
        ResetSelectionState();
        UpdateSelectingList();
    }

    private void OnSortShouldBeClosed()
    {
        ToggleFilterAndSortVisibility(SecureDocumentsSortBtn, SortingLayout, false);
    }

    /// <summary>
    /// Loads more when the last visible row is the last document (for example, row 19 of 20), or
    /// when scrolling down with the first row still visible. Every such event calls ShouldLoadMore,
    /// and PageViewModel.ShouldLoadMore decides whether a page is fetched.
    /// </summary>
    protected virtual async void OnLoadMoreScrollCheck(int dx, int dy)
    {
        var firstVisiblePosition = _secureDocumentsLayoutManager.FindFirstVisibleItemPosition();
        var lastVisiblePosition = _secureDocumentsLayoutManager.FindLastVisibleItemPosition();
        var hasScrollToTop = dy > 0
                             && firstVisiblePosition == 0;
        var hasReachedTheEnd = lastVisiblePosition == PageViewModel.Documents.Count - 1;
        if (hasScrollToTop || hasReachedTheEnd)
        {
            await ShouldLoadMore();
        }
    }

    /// <summary>
    /// Shows the spinner, queues the view model reload, and returns a completed task without
    /// waiting. The completion delegate hides the spinner and refreshes the filter search data on
    /// the main thread. In selecting mode, it then resets and republishes the selection.
    /// </summary>
    private Task RefreshData()
    {
        MainThread.BeginInvokeOnMainThread(() => { _refresher.Refreshing = true; });

        _singleTaskExecutionManager.RunTask(
            async _ => { await PageViewModel.RefreshData(); },
            _ =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Only this main-thread block is skipped when the check rejects the fragment;
                    // the selection handling after it still runs.
                    if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                    {
                        return;
                    }

                    _filteringFragment?.RefreshSearchData();
                    _refresher.Refreshing = false;
                });

                if (_selectingDocumentArguments != null &&
                    _selectingDocumentArguments.SelectingMode != SecureDocumentSelectingMode.Disabled)
                {
                    // While association mode is PersistingChange, the selection survives the
                    // reload; in every other mode it is cleared first.
                    if (SecureDocumentSimpleViewModel.AssociationMode.Value !=
                        AssociationModeEnum.PersistingChange)
                    {
                        ResetSelectionState();
                    }
                    UpdateSelectingList();
                }

                return Task.CompletedTask;
            });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Fetches the next page only when the view model allows it. If select-all is on in selecting
    /// mode, the newly loaded rows are selected too and the selection is republished; for example,
    /// 20 selected rows plus 20 loaded give 40.
    /// </summary>
    protected virtual async Task ShouldLoadMore()
    {
        if (PageViewModel.ShouldLoadMore)
        {
            _refresher.Refreshing = true;
            await PageViewModel.LoadMoreData();
            _refresher.Refreshing = false;
            if (_selectingDocumentArguments != null &&
                _selectingDocumentArguments.SelectingMode != SecureDocumentSelectingMode.Disabled)
            {
                if (SecureDocumentsRecycleViewAdapter is SecureDocumentOverviewChooseModeAdapter adapter &&
                    PageViewModel.IsSelectAllObservable.Value)
                {
                    adapter.NotifySelectAll();
                    OnSelectionChanged?.Invoke(adapter.GetSelectedSecureDocuments());
                }
            }
        }
    }

    /// <summary>
    /// The loading overlay covers the time spent resolving the document type and starting its
    /// activity.
    /// </summary>
    private async void OnSecureDocumentClicked(SecureDocumentSimpleViewModel document)
    {
        StartLoading();
        await SecureDocumentNavigationHelpers.StartActivityForDocument(document.Id,
            document.SecureDocumentDto.DocumentTypeEnum, Context);
        StopLoading();
    }

    /// <summary>
    /// Loads the full details first, because only internal documents can be edited. The form opens
    /// only if CheckIfEditable passes; other document types just stop the loading overlay.
    /// </summary>
    private async void OnSecureDocumentEditClicked(SecureDocumentSimpleViewModel document)
    {
        StartLoading();
        var documentDto =
            await SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(document.Id,
                document.SecureDocumentDto.DocumentTypeEnum);
        if (Activity == null)
        {
            return;
        }

        if (documentDto is InternalSecureDocumentDetailsDto internalDocumentDto)
        {
            var documentEditionViewModel = new InternalDocumentEditionViewModel(internalDocumentDto);
            if (!await documentEditionViewModel.CheckIfEditable())
            {
                StopLoading();
                return;
            }

            var intent = InternalSecureDocumentFormActivity.NewIntent(Activity,
                new InternalDocumentEditionViewModel(internalDocumentDto));
            StartActivity(intent);
        }

        StopLoading();
    }

    /// <summary>
    /// Follows the same pattern as editing: it fetches details, checks editability on an internal
    /// document, and opens the share form with a new sharing view model.
    /// </summary>
    private async void OnSecureDocumentShareClicked(SecureDocumentSimpleViewModel document)
    {
        StartLoading();
        var documentDto =
            await SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(document.Id,
                document.SecureDocumentDto.DocumentTypeEnum);
        if (documentDto is InternalSecureDocumentDetailsDto internalDocumentDto)
        {
            var isEditable = await new SecureDocumentSharingViewModel(internalDocumentDto).CheckIfEditable();
            if (!isEditable)
            {
                StopLoading();
                return;
            }

            if (Activity != null)
            {
                StartActivity(SecureDocumentShareWithFormActivity.NewIntent(Context,
                    new SecureDocumentSharingViewModel(internalDocumentDto)));
            }
        }

        StopLoading();
    }

    /// <summary>
    /// Uses the list item's DTO directly, with no details request.
    /// </summary>
    private void OnSecureDocumentRevisionClicked(SecureDocumentSimpleViewModel document)
    {
        StartActivity(SecureDocumentViewRevisionActivity.NewIntent(Context,
            new DocumentRevisionPageViewModel(document.SecureDocumentDto)));
    }

    private void OnSecureDocumentExportPdfClicked(SecureDocumentSimpleViewModel document)
    {
        StartExportingDocuments(new List<long> { document.Id });
    }

    /// <summary>
    /// All notification entry points funnel into UpdateNotifications.
    /// </summary>
    private async void OnNotificationsChange(object o, NotificationMessagingCenter.NotificationChangeArguments args)
    {
        await UpdateNotifications();
    }

    public async Task OnUpdateAppNotifications(NotificationType notificationType)
    {
        await UpdateNotifications();
    }

    public async void LoadAppNotificationsOnStart()
    {
        await UpdateNotifications();
    }

    public async void OnDeleteAppNotifications(object sender, NotificationMessagingCenter.NotificationChangeArguments arg)
    {
        await UpdateNotifications();
    }

    /// <summary>
    /// Rebinds the notification data in the view model, then redraws every row on the main thread.
    /// The adapter can still be null if this runs before the view exists.
    /// </summary>
    private async Task UpdateNotifications()
    {
        await PageViewModel.BindNotification();
        MainThread.BeginInvokeOnMainThread(() => SecureDocumentsRecycleViewAdapter?.NotifyDataSetChanged());
    }

    /// <summary>
    /// Enables the download button and attaches the handler that opens the exported file.
    /// </summary>
    public void OnExportSuccess(SecureDocumentExportDto exportDto)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _exportDialog.ProgressBar.SetProgress(101, true);
            _exportDialog.ConfirmBtn.Enabled = true;
            _exportDialog.OnConfirm += (_, _) => { OnDownloadButtonClicked(_exportDialog.ConfirmBtn, exportDto); };
        });
    }

    /// <summary>
    /// Closes the dialog, which also stops export tracking, before showing the error dialog.
    /// </summary>
    public void OnExportFail()
    {
        MainThread.InvokeOnMainThreadAsync(async () =>
        {
            DismissExportDialog();
            await SecureDocumentOverviewPageViewModel.ShowExportErrorDialog();
        });
    }

    /// <summary>
    /// If the fragment should no longer continue, the dialog is closed and tracking stops.
    /// Otherwise the displayed value is computed from the bar's current value and the reported
    /// progress.
    /// </summary>
    public void OnExportProgressChanged(int progress)
    {
        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
        {
            DismissExportDialog();
            return;
        }

        MainThread.BeginInvokeOnMainThread(() =>
        {
            var displayingNumber = PageViewModel.CalculateFakeSmoothingProgress(_exportDialog.ProgressBar.Progress, progress);
            _exportDialog.ProgressBar.SetProgress(displayingNumber, true);
        });
    }

    /// <summary>
    /// Closes the dialog, then opens FileViewActivity with a one-file download argument made from
    /// the export's file name and URL.
    /// </summary>
    private void OnDownloadButtonClicked(object a, SecureDocumentExportDto exportDto)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            DismissExportDialog();
            var intent = FileViewActivity.NewIntent(new DownloadFileBatchActivityArguments(
                Context,
                FileViewActivity.GetDownloadPath(),
                string.Empty,
                null,
                new DownloadFileActivityArguments(exportDto.FileName, exportDto.FileUrl)));
            StartActivity(intent);
        });
    }

    /// <summary>
    /// Every step is null-conditional, so this can run more than once. It also stops and clears the
    /// export scheduler, so no further progress is tracked.
    /// </summary>
    private void DismissExportDialog()
    {
        _exportDialog?.Dismiss();
        _exportDialog = null;
        PageViewModel?.RefreshExportJobTaskScheduler?.Stop();
        if (PageViewModel?.RefreshExportJobTaskScheduler != null)
        {
            PageViewModel.RefreshExportJobTaskScheduler = null;
        }
    }
}
