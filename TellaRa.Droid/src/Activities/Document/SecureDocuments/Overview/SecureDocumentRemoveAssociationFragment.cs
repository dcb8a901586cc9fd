/*
 * Shows the secure document list in a choose mode for removing associations, driven by the static,
 * shared SecureDocumentSimpleViewModel.AssociationMode. In Select mode, filter and sort stay
 * visible and documents are picked with a select-all checkbox. In Confirm mode, the list is
 * replaced by the preselected documents, filters and the checkbox are hidden, a question label
 * appears, and paging stops. The select-all checkbox is kept in step with the page view model's
 * IsSelectAllObservable. Each selection change is reported through OnSelectionChanged. Both
 * subscriptions made in OnViewCreated are disposed in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Configuration;
using TellaRa.Droid.Activities.Document.SecureDocuments.Overview.DocumentChooseMode;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

public class SecureDocumentRemoveAssociationFragment : SecureDocumentBaseFragment
{
    /// <summary>
    /// A single observer per fragment, and its handler is attached once per OnViewCreated. The
    /// subscription is kept separately so it can be disposed.
    /// </summary>
    private readonly Observer<AssociationModeEnum> _associationModeObserver = new Observer<AssociationModeEnum>();
    private IDisposable? _associationModeSubscription;
    private IDisposable? _selectAllChangedSubscription;
    private TextView _questionLabel = null!;
    private AulaCheckbox _selectAllCheckbox = null!;
    private LinearLayout _selectAllSectionContainer = null!;
    private LinearLayout _filterLayout = null!;
    private TextView _selectAllTextView = null!;
    private TooltipButton _helpTooltipButton = null!;

    public SecureDocumentRemoveAssociationFragment()
    {
    }

    public SecureDocumentRemoveAssociationFragment(
        bool documentChooseMode,
        SecureDocumentSelectingArguments selectingDocumentArguments,
        bool shouldShowHeader = false) : base(documentChooseMode, selectingDocumentArguments, shouldShowHeader)
    {
    }

    public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Android.OS.Bundle? savedInstanceState)
    {
        View? view = inflater.Inflate(Resource.Layout.fragment_secure_document_questions, container, false);
        return view;
    }

    public override void OnViewCreated(View view, Android.OS.Bundle? savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        _filterLayout = View?.FindViewById<LinearLayout>(Resource.Id.secure_document_filter_layout)!;
        _selectAllCheckbox = View?.FindViewById<AulaCheckbox>(Resource.Id.select_all_checkbox)!;
        _selectAllSectionContainer = View?.FindViewById<LinearLayout>(Resource.Id.select_all_container)!;
        _helpTooltipButton = View?.FindViewById<TooltipButton>(Resource.Id.help_tooltip_button)!;

        _helpTooltipButton.Setup(AulaInfoUrls.AulaInfoSecureFilesRemoveAssociationUrl);

        // A direct cast, so the base fragment must have created a
        // SecureDocumentOverviewChooseModeAdapter, or this throws.
        SecureDocumentOverviewChooseModeAdapter adapter =
            (SecureDocumentOverviewChooseModeAdapter)SecureDocumentsRecycleViewAdapter!;

        // Removing the handler before adding it keeps it attached once if OnViewCreated runs again
        // on the same adapter.
        adapter.OnItemRemoved -= OnItemRemoved;
        adapter.OnItemRemoved += OnItemRemoved;

        // Mode is set before subscribing so the observer starts from the filter-header state. It
        // may be switched to Confirm below.
        SecureDocumentSimpleViewModel.AssociationMode.Value = AssociationModeEnum.Select;
        _associationModeSubscription = SecureDocumentSimpleViewModel.AssociationMode.Subscribe(_associationModeObserver);
        _associationModeObserver.OnNextAction += OnAssociationModeChange;
        _selectAllTextView = view.FindViewById<TextView>(Resource.Id.secure_file_delete_selectall_textview)!;
        _questionLabel = view.FindViewById<TextView>(Resource.Id.secure_file_questions_text)!;
        _questionLabel.Text = SecureDocumentSimpleViewModel.RemoveAssociationSecureFileMessage;

        // The question is shown only once the mode becomes Confirm.
        Utils.Utils.SetVisibility(_questionLabel, false);

        // The filter and sort buttons mirror each other. Each calls the other panel's toggle with
        // false before toggling its own. Only the filter path then calls
        // ChangeFilterWhenCloseFilterLayout.
        SecureDocumentsFilterBtn!.Click += (_, _) =>
        {
            ToggleFilterAndSortVisibility(SecureDocumentsSortBtn, SortingLayout, false);
            ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout);
            ChangeFilterWhenCloseFilterLayout();
        };

        SecureDocumentsSortBtn!.Click += (_, _) =>
        {
            ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout, false);
            ToggleFilterAndSortVisibility(SecureDocumentsSortBtn, SortingLayout);
        };

        // This makes sure these documents are selected when viewing the fragment.
        if (_selectingDocumentArguments?.SelectedDocuments?.Any() == true)
        {
            // Confirm mode swaps the adapter source for just the preselected documents and marks
            // every one of their ids as selected.
            SecureDocumentSimpleViewModel.AssociationMode.Value = AssociationModeEnum.Confirm;
            adapter.DocumentSource = new RangeObservableCollection<SecureDocumentSimpleViewModel>(_selectingDocumentArguments.SelectedDocuments ?? new List<SecureDocumentSimpleViewModel>());
            adapter.IsSelectingList = _selectingDocumentArguments.SelectedDocuments?.Select(document => document.Id).ToList() ?? new List<long>();
            
            UpdateSelectingList();
        }
        
        // Runs after any switch to Confirm, so the first select-all text is built from the
        // preselected documents.
        SetupSelectAllSection();
        ShouldRefresh = true;
    }

    /// <summary>
    /// Raised by the adapter when an item is removed. It reports the remaining selection and
    /// refreshes the select-all text.
    /// </summary>
    private void OnItemRemoved()
    {
        if (SecureDocumentsRecycleViewAdapter is not SecureDocumentOverviewChooseModeAdapter adapter)
            return;
        OnSelectionChanged?.Invoke(adapter.GetSelectedSecureDocuments());
        UpdateSelectAllTextAndCheckBoxAccessibility();
    }

    /// <summary>
    /// Disposing first stops the shared mode and select-all observables from calling into this
    /// fragment's views after they are destroyed.
    /// </summary>
    public override void OnDestroyView()
    {
        _associationModeSubscription?.Dispose();
        _selectAllChangedSubscription?.Dispose();
        base.OnDestroyView();
    }

    /// <summary>
    /// None and Select differ only in that Select also refreshes the select-all text. Confirm hides
    /// the filters and redraws every row for the new mode. _questionLabel is null-checked because
    /// the handler is attached before the label is looked up.
    /// </summary>
    private void OnAssociationModeChange(AssociationModeEnum mode)
    {
        switch (mode)
        {
            case AssociationModeEnum.None:
                UpdateSelectAllCheckboxVisibility();
                UpdateFilterAndSortLayoutVisibility(true);
                if (_questionLabel != null)
                    Utils.Utils.SetVisibility(_questionLabel, false);
                break;
            case AssociationModeEnum.Select:
                UpdateSelectAllCheckboxVisibility();
                UpdateFilterAndSortLayoutVisibility(true);
                UpdateSelectAllTextAndCheckBoxAccessibility();
                if (_questionLabel != null)
                    Utils.Utils.SetVisibility(_questionLabel, false);
                break;
            case AssociationModeEnum.Confirm:
                UpdateSelectAllCheckboxVisibility();
                UpdateFilterAndSortLayoutVisibility(false);
                UpdateSelectAllTextAndCheckBoxAccessibility();
                SecureDocumentsRecycleViewAdapter?.NotifyDataSetChanged();
                if (_questionLabel != null)
                    Utils.Utils.SetVisibility(_questionLabel, true);
                break;
        }
    }

    private void UpdateFilterAndSortLayoutVisibility(bool isVisible)
    {
        if (_filterLayout == null)
            return;
        Utils.Utils.SetVisibility(_filterLayout, isVisible);
    }

    /// <summary>
    /// The checkbox is shown in every mode except Confirm. Nothing changes while the activity is
    /// missing or finishing.
    /// </summary>
    private void UpdateSelectAllCheckboxVisibility()
    {
        if (Activity is { IsFinishing: false })
        {
            Utils.Utils.SetVisibility(_selectAllCheckbox, SecureDocumentSimpleViewModel.AssociationMode.Value != AssociationModeEnum.Confirm);
        }
    }

    private void SetupSelectAllSection()
    {
        _selectAllCheckbox.OnSelectedChanged += OnSelectAllCheckboxToggled;
        UpdateSelectAllTextAndCheckBoxAccessibility();

        Observer<bool> observer = new Observer<bool>();
        observer.OnNextAction += OnSelectAllObservableChanged;
        // If PageViewModel is null, nothing is subscribed, and the checkbox no longer follows
        // outside changes to select-all.
        _selectAllChangedSubscription = PageViewModel?.IsSelectAllObservable.Subscribe(observer);
    }

    private void OnSelectAllObservableChanged(bool isSelectAll)
    {
        _selectAllCheckbox.IsSelected = isSelectAll;
        UpdateSelectAllTextAndCheckBoxAccessibility();
    }

    /// <summary>
    /// The page view model builds the text together with up to two substrings to show in bold. The
    /// checkbox reuses the same text, lower-cased, as its accessibility description. Nothing
    /// changes without a page view model or a choose-mode adapter.
    /// </summary>
    private void UpdateSelectAllTextAndCheckBoxAccessibility()
    {
        if (PageViewModel is null)
            return;

        if (SecureDocumentsRecycleViewAdapter is not SecureDocumentOverviewChooseModeAdapter adapter)
            return;

        SecureDocumentSelectingResultModel selectingResultModel = adapter.GetSelectedSecureDocuments();
        
        (string textContent, string firstBoldText, string? secondBoldText) =
            PageViewModel.GetSelectedFilesTextAndBoldSubStrings(selectingResultModel);

        _selectAllTextView.Text = textContent;
        AndroidHtmlUtils.BoldSubStrings(_selectAllTextView, firstBoldText, secondBoldText);

        _selectAllCheckbox.ContentDescription = _selectAllTextView.Text.ToLower();
    }

    /// <summary>
    /// isSelected is ignored, and the new state is the negation of the stored flag. The flag is
    /// flipped before the adapter calls, so they run after the new value is stored.
    /// </summary>
    private void OnSelectAllCheckboxToggled(bool isSelected)
    {
        if (PageViewModel is null)
            return;

        PageViewModel.IsSelectAllObservable.Value = !PageViewModel.IsSelectAllObservable.Value;

        if (SecureDocumentsRecycleViewAdapter is not SecureDocumentOverviewChooseModeAdapter adapter)
            return;
        
        adapter.ClearSelectedSecureDocumentsIfNeeded();
        adapter.NotifySelectAll();

        UpdateSelectAllTextAndCheckBoxAccessibility();

        OnSelectionChanged?.Invoke(adapter.GetSelectedSecureDocuments());
    }

    /// <summary>
    /// No paging in Confirm mode, because the list holds only the preselected documents.
    /// </summary>
    protected override async Task ShouldLoadMore()
    {
        // After base loading, select-all is applied again and the selecting list and text are
        // refreshed, so they cover the items just loaded.
        SecureDocumentOverviewChooseModeAdapter? adapter = SecureDocumentsRecycleViewAdapter as SecureDocumentOverviewChooseModeAdapter;

        if (SecureDocumentSimpleViewModel.AssociationMode.Value is AssociationModeEnum.Confirm)
            return;
        
        await base.ShouldLoadMore();
        adapter?.NotifySelectAll();
        UpdateSelectingList();
        UpdateSelectAllTextAndCheckBoxAccessibility();
    }

    protected override void OnItemSelectionChanged(SecureDocumentSimpleViewModel document)
    {
        // The text is refreshed before the base handling runs.
        UpdateSelectAllTextAndCheckBoxAccessibility();
        base.OnItemSelectionChanged(document);
    }

    /// <summary>
    /// In Confirm mode, reaching either end of the list calls ShouldLoadMore, which
    /// returns at once in that mode. isAtFirstItem requires dy &gt; 0, meaning a downward scroll
    /// while item 0 is still visible. An empty list counts as being at the last item because its
    /// count - 1 is -1.
    /// </summary>
    protected override async void OnLoadMoreScrollCheck(int dx, int dy)
    {
        if (SecureDocumentSimpleViewModel.AssociationMode.Value is AssociationModeEnum.Confirm)
        {
            int firstVisibleItemPosition = _secureDocumentsLayoutManager!.FindFirstVisibleItemPosition();
            int lastVisibleItemPosition = _secureDocumentsLayoutManager.FindLastVisibleItemPosition();
            bool isAtFirstItem = dy > 0 && firstVisibleItemPosition == 0;
            // For example, with 5 documents a last visible position of 4 meets 4 >= 4. With no
            // adapter the bound is -1, so even the -1 returned when no item is visible counts as
            // the last item.
            bool isAtLastItem = lastVisibleItemPosition >= (SecureDocumentsRecycleViewAdapter?.DocumentSource.Count ?? 0) - 1;
            if (isAtFirstItem || isAtLastItem)
            {
                await ShouldLoadMore();
            }
        }
        else
        {
            base.OnLoadMoreScrollCheck(dx, dy);
        }
    }
}
