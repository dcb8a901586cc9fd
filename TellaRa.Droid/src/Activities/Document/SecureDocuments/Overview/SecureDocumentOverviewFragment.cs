/*
 * Shows the secure-document overview and lets the user pick several documents to share, export or
 * remove associations from. The filter, sort and "more" panels are kept mutually exclusive. Each
 * "more" action records which menu row started it and launches a selection activity for a result,
 * passing a shared delegate object. OnActivityResult reads the chosen documents from that delegate
 * and routes them by the recorded row. A select-all row, shown only in a selecting mode, is kept
 * in step with the page view model's IsSelectAllObservable and the choose-mode adapter's current
 * selection.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using TellaRa.Enums.Document;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using System;
using Android.Widget;
using TellaRa.Droid.Activities.Document.SecureDocuments.Form;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Document.Edition;
using System.Threading.Tasks;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using System.Linq;
using TellaRa.Utils;
using System.Collections.Generic;
using Android.Graphics;
using TellaRa.Droid.Activities.Document.SecureDocuments.Overview.DocumentChooseMode;
using TellaRa.Droid.Views.AulaCheckbox;
using Android.Content;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview
{
    public class SecureDocumentOverviewFragment : SecureDocumentBaseFragment
    {
        /// <summary>
        /// Request code for the selection activity; OnActivityResult ignores any result that does
        /// not carry this code.
        /// </summary>
        public const int SecureDocumentsOverviewSelectModeActivityRequestCode = 1;

        /// <summary>
        /// Delegate created by each OpenDocumentsSelectionMode call and handed to the selection
        /// activity. OnActivityResult reads the picked documents from its Result, so a new launch
        /// replaces the previous result.
        /// </summary>
        private SecureDocumentsOverviewSelectModeActivityDelegate _shareDocumentsResult;
        private LinearLayout _moreContainerLinearLayout;
        private LinearLayout _multipleShareLinearLayout;
        private TextView _multipleShareTextView;
        private LinearLayout _multipleExportLinearLayout;
        private LinearLayout _multipleRemoveAssociationLinearLayout;
        private TextView _multipleExportTextView;
        private ImageView _moreButton;
        /// <summary>
        /// Menu row that started the current selection. OnActivityResult compares it by reference
        /// against the three row fields to decide between share, export and remove-association.
        /// </summary>
        private LinearLayout _selectedMoreItemLinearLayout;
        private LinearLayout _selectAllContainer;
        private AulaCheckbox _selectAllCheckbox;
        private TextView _selectAllTextView;
        /// <summary>
        /// Subscription to IsSelectAllObservable, disposed in OnDestroyView so the observer stops
        /// updating views that no longer exist.
        /// </summary>
        private IDisposable _selectAllChangedSubscription;

        protected override string MainModuleType => "documents";

        public SecureDocumentOverviewFragment() { }

        public SecureDocumentOverviewFragment(bool documentChooseMode, SecureDocumentSelectingArguments selectingDocumentArguments, bool shouldShowHeader = false) : base(documentChooseMode, selectingDocumentArguments, shouldShowHeader) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState) => inflater.Inflate(Resource.Layout.fragment_secure_document_overview, container, false);

        public override void OnViewCreated(View view, Bundle? savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The handler is removed before it is added, so repeated OnViewCreated calls with the
            // same adapter leave one subscription instead of stacking duplicates.
            if (SecureDocumentsRecycleViewAdapter is SecureDocumentOverviewChooseModeAdapter secureDocumentOverviewChooseModeAdapter)
            {
                secureDocumentOverviewChooseModeAdapter.OnItemRemoved -= OnItemRemoved;
                secureDocumentOverviewChooseModeAdapter.OnItemRemoved += OnItemRemoved;
            }

            _moreContainerLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.secureDocumentMoreContainerLinearLayout);

            _moreButton = view.FindViewById<ImageView>(Resource.Id.secureDocumentsMoreBtn);
            _moreButton.Click += OnMoreButtonClicked;
            _moreButton.ContentDescription = SecureDocumentOverviewPageViewModel.MoreBtnText;
            // The more button appears only when no selecting arguments were given and the view
            // model allows more options, so it never shows inside a selection screen.
            _moreButton.SetVisibility(_selectingDocumentArguments == null && SecureDocumentOverviewPageViewModel.ShouldShowMoreOptions);

            // Tapping the open panel's container runs the same toggle as the button, so it closes
            // the panel again.
            _moreContainerLinearLayout.Click += OnMoreButtonClicked;

            // Opening the filter first closes the sort panel and the more panel, so at most one of
            // the three is visible.
            SecureDocumentsFilterBtn.Click += (_, _) =>
            {
                ToggleFilterAndSortVisibility(SecureDocumentsSortBtn, SortingLayout, false);
                _moreContainerLinearLayout.Visibility = ViewStates.Gone;
                ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout);
                ChangeFilterWhenCloseFilterLayout();
            };

            // Mirrors the filter handler: the filter and more panels are closed before the sort
            // panel is toggled.
            SecureDocumentsSortBtn.Click += (_, _) =>
            {
                ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout, false);
                _moreContainerLinearLayout.Visibility = ViewStates.Gone;
                ToggleFilterAndSortVisibility(SecureDocumentsSortBtn, SortingLayout);
            };

            SetupSelectAllSection(view);

            _multipleShareTextView = view.FindViewById<TextView>(Resource.Id.secureDocumentMoreShareItemTextView);
            _multipleShareTextView.Text = SecureDocumentOverviewPageViewModel.MultipleShareBtnText;

            _multipleShareLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.secureDocumentMultipleShareLinearLayout);
            _multipleShareLinearLayout.Click += OnMultipleShareClicked;
            _multipleShareLinearLayout.SetVisibility(SecureDocumentOverviewPageViewModel.AllowToShareDocuments);

            _multipleExportTextView = view.FindViewById<TextView>(Resource.Id.secureDocumentMoreExportItemTextView);
            _multipleExportTextView.Text = SecureDocumentOverviewPageViewModel.MultipleExportBtnText;

            _multipleExportLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.secureDocumentMultipleExportLinearLayout);
            _multipleExportLinearLayout.SetVisibility(SecureDocumentOverviewPageViewModel.AllowToExportDocuments);
            _multipleExportLinearLayout.Click += OnMultipleExportClicked;

            _multipleExportTextView = view.FindViewById<TextView>(Resource.Id.secureDocumentMoreRemoveAssociationTextView);
            _multipleExportTextView.Text = SecureDocumentOverviewPageViewModel.MultipleRemoveAssociationBtnText;

            _multipleRemoveAssociationLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.secureDocumentMultipleRemoveAssociationLinearLayout);
            _multipleRemoveAssociationLinearLayout.SetVisibility(SecureDocumentOverviewPageViewModel.AllowToShareDocuments);
            _multipleRemoveAssociationLinearLayout.Click += OnMultipleRemoveAssociationClicked;

            SecureDocumentCreateBtn = view.FindViewById<ImageView>(Resource.Id.secureDocumentsIndexCreateBtn);
            // Starts the form activity with a fresh InternalDocumentEditionViewModel, so the form
            // begins as a new internal document rather than an edit.
            SecureDocumentCreateBtn.Click += (_, _) =>
            {
                HandlingStressClickHelper.Run(() =>
                {
                    var intent = InternalSecureDocumentFormActivity.NewIntent(Context, new InternalDocumentEditionViewModel());
                    StartActivity(intent);
                });
            };
            // The create button's visibility follows PageViewModel.AllowToCreate, read once when
            // the view is created.
            SecureDocumentCreateBtn.SetVisibility(PageViewModel.AllowToCreate);
        }

        /// <summary>
        /// After the adapter drops an item, the remaining selection is republished and the
        /// select-all label is recomputed so its counts match.
        /// </summary>
        private void OnItemRemoved()
        {
            if (SecureDocumentsRecycleViewAdapter is not SecureDocumentOverviewChooseModeAdapter secureDocumentOverviewChooseModeAdapter) return;
            OnSelectionChanged?.Invoke(secureDocumentOverviewChooseModeAdapter.GetSelectedSecureDocuments());
            UpdateSelectAllTextAndCheckBoxAccessibility();
        }

        private void SetupSelectAllSection(View view)
        {
            _selectAllContainer = view.FindViewById<LinearLayout>(Resource.Id.secureDocumentSelectAllContainer);
            _selectAllCheckbox = view.FindViewById<AulaCheckbox>(Resource.Id.secureDocumentSelectAllCheckbox);
            _selectAllTextView = view.FindViewById<TextView>(Resource.Id.secureDocumentSelectAllTextView);
            // The select-all row appears only in a selecting mode other than Disabled. A plain
            // overview never shows it.
            _selectAllContainer.SetVisibility(_selectingDocumentArguments is { SelectingMode: not SecureDocumentSelectingMode.Disabled });
            _selectAllCheckbox.OnSelectedChanged += OnSelectAllCheckBoxToggled;
            UpdateSelectAllTextAndCheckBoxAccessibility();
            // The text is copied into the checkbox's content description, so hiding the text view
            // from accessibility stops a screen reader from announcing it twice.
            _selectAllTextView.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            var observer = new Observer<bool>();
            observer.OnNextAction += OnSelectAllObservableChanged;
            // If PageViewModel is null, the null-conditional leaves the subscription null; the
            // null-conditional Dispose in OnDestroyView allows for that.
            _selectAllChangedSubscription = PageViewModel?.IsSelectAllObservable.Subscribe(observer);
        }

        /// <summary>
        /// The new value comes from flipping the observable, not from the isSelected argument. The
        /// adapter then clears its selection if needed and redraws for select-all. The label and
        /// the OnSelectionChanged event are updated last, so both see the adapter's new selection.
        /// </summary>
        private void OnSelectAllCheckBoxToggled(bool isSelected)
        {
            if (PageViewModel == null) return;
            PageViewModel.IsSelectAllObservable.Value = !PageViewModel.IsSelectAllObservable.Value;
            var secureDocumentOverviewChooseModeAdapter = SecureDocumentsRecycleViewAdapter as SecureDocumentOverviewChooseModeAdapter;
            secureDocumentOverviewChooseModeAdapter?.ClearSelectedSecureDocumentsIfNeeded();
            secureDocumentOverviewChooseModeAdapter?.NotifySelectAll();
            UpdateSelectAllTextAndCheckBoxAccessibility();
            OnSelectionChanged?.Invoke(secureDocumentOverviewChooseModeAdapter.GetSelectedSecureDocuments());
        }

        /// <summary>
        /// Pushes observable changes onto the checkbox so it follows the view model.
        /// </summary>
        private void OnSelectAllObservableChanged(bool isSelectAll)
        {
            _selectAllCheckbox.IsSelected = isSelectAll;
            UpdateSelectAllTextAndCheckBoxAccessibility();
        }

        /// <summary>
        /// The label is refreshed before the base handling runs, so counts shown match the item
        /// that just changed.
        /// </summary>
        protected override void OnItemSelectionChanged(SecureDocumentSimpleViewModel document)
        {
            UpdateSelectAllTextAndCheckBoxAccessibility();
            base.OnItemSelectionChanged(document);
        }

        /// <summary>
        /// After another page loads with select-all on in a selecting mode, the label is recomputed
        /// so its counts include the new page.
        /// </summary>
        protected override async Task ShouldLoadMore()
        {
            await base.ShouldLoadMore();
            if (_selectingDocumentArguments is { SelectingMode: not SecureDocumentSelectingMode.Disabled }
                && SecureDocumentsRecycleViewAdapter is SecureDocumentOverviewChooseModeAdapter
                && PageViewModel.IsSelectAllObservable.Value)
                UpdateSelectAllTextAndCheckBoxAccessibility();
        }

        /// <summary>
        /// Both early returns make this a no-op outside choose mode or without a view model, so
        /// callers need not check first.
        /// </summary>
        private void UpdateSelectAllTextAndCheckBoxAccessibility()
        {
            if (PageViewModel == null)
                return;
            var secureDocumentOverviewChooseModeAdapter = SecureDocumentsRecycleViewAdapter as SecureDocumentOverviewChooseModeAdapter;
            if (secureDocumentOverviewChooseModeAdapter == null)
                return;
            var selectedDocuments = secureDocumentOverviewChooseModeAdapter.GetSelectedSecureDocuments();
            // The view model returns the full message plus the selected-count and total-count
            // substrings, which are then bolded inside the displayed text.
            var (message, selectedFilesSubString, totalFilesSubString) = PageViewModel.GetSelectedFilesTextAndBoldSubStrings(selectedDocuments);
            _selectAllTextView.Text = message;
            AndroidHtmlUtils.BoldSubStrings(_selectAllTextView, new[] { selectedFilesSubString, totalFilesSubString });
            // The checkbox is announced with a lower-cased copy of the label, since the label
            // itself is hidden from accessibility.
            _selectAllCheckbox.ContentDescription = _selectAllTextView.Text.ToLower();
        }

        /// <summary>
        /// Filter and sort are forced closed (false) before the more panel toggles, keeping the
        /// three panels exclusive.
        /// </summary>
        private void OnMoreButtonClicked(object sender, EventArgs eventArgs)
        {
            ToggleFilterAndSortVisibility(SecureDocumentsFilterBtn, FilteringLayout, false);
            ToggleFilterAndSortVisibility(SecureDocumentsSortBtn, SortingLayout, false);
            ShowHideMoreLayout();
        }

        private void ShowHideMoreLayout()
        {
            // Plain toggle: a visible panel is hidden; a gone or invisible panel is shown.
            _moreContainerLinearLayout.Visibility =
                _moreContainerLinearLayout.Visibility == ViewStates.Visible
                        ? ViewStates.Gone
                        : ViewStates.Visible;
        }

        private void OnMultipleExportClicked(object sender, EventArgs e)
        {
            // The row is recorded before launching, because the result arrives later in
            // OnActivityResult.
            _selectedMoreItemLinearLayout = _multipleExportLinearLayout;
            ShowHideMoreLayout();
            // Export mode accepts external documents as well as internal ones and does not require
            // edit rights.
            OpenDocumentsSelectionMode(new SecureDocumentSelectingArguments()
            {
                IsOnlyForInternalDocument = false,
                OnlyCanEdit = false,
                SelectingMode = SecureDocumentSelectingMode.SecureDocumentExport
            }, SecureDocumentOverviewPageViewModel.MultipleExportBtnText);
        }

        private void OnMultipleRemoveAssociationClicked(object sender, EventArgs e)
        {
            OpenRemoveAssociationsView();
        }

        /// <summary>
        /// Public entry that can preselect documents. Menu-driven calls pass null and close the
        /// menu. Calls with a list leave the panel untouched, since it was not opened for them.
        /// </summary>
        public void OpenRemoveAssociationsView(List<SecureDocumentSimpleViewModel> documents = null)
        {
            _selectedMoreItemLinearLayout = _multipleRemoveAssociationLinearLayout;

            if (documents == null)
                ShowHideMoreLayout();
            // Remove-association uses RemoveAssociation mode limited to editable documents. Any passed-in
            // documents are preselected.
            OpenDocumentsSelectionMode(new SecureDocumentSelectingArguments()
            {
                OnlyCanEdit = true,
                SelectingMode = SecureDocumentSelectingMode.RemoveAssociation,
                SelectedDocuments = documents
            }, SecureDocumentSelectingArguments.RemoveAssociationTitle);
        }

        /// <summary>
        /// Sharing is restricted to internal documents the user can edit; no SelectingMode is set
        /// here.
        /// </summary>
        private void OnMultipleShareClicked(object sender, EventArgs e)
        {
            _selectedMoreItemLinearLayout = _multipleShareLinearLayout;
            ShowHideMoreLayout();
            OpenDocumentsSelectionMode(new SecureDocumentSelectingArguments()
            {
                IsOnlyForInternalDocument = true,
                OnlyCanEdit = true,
            }, SecureDocumentOverviewPageViewModel.MultipleShareBtnText);
        }

        /// <summary>
        /// async void because the framework calls this override directly. The awaited sharing flow
        /// runs after the method has already returned to its caller.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Leaves early unless this request code came back with Ok, or when the result holds
            // zero documents. A null Result fails the zero-count test and falls through to the
            // routing below.
            if (!(requestCode == SecureDocumentsOverviewSelectModeActivityRequestCode && resultCode == (int)Android.App.Result.Ok) || _shareDocumentsResult.Result?.Documents.Count == 0) return;
            if (_selectedMoreItemLinearLayout == _multipleShareLinearLayout)
            {
                await StartSharingDocuments();
            }
            else if (_selectedMoreItemLinearLayout == _multipleExportLinearLayout)
            {
                // A missing result becomes an empty id sequence, so StartExportingDocuments always
                // gets a non-null sequence.
                var documentIds = _shareDocumentsResult.Result?.Documents.Select(document => document.Id) ?? Array.Empty<long>();
                StartExportingDocuments(documentIds);
            }
            else if (_selectedMoreItemLinearLayout == _multipleRemoveAssociationLinearLayout)
            {
                var documentIds = _shareDocumentsResult.Result?.Documents.Select(document => document.Id) ?? Array.Empty<long>();
                RemoveAssociation(documentIds);
            }
            else
                throw new ArgumentException("The selected item is not handled");
        }

        public void OpenDocumentsSelectionMode(SecureDocumentSelectingArguments arguments, string pageTitle)
        {
            // A new delegate per launch carries the arguments into the activity and later holds
            // its result for OnActivityResult.
            _shareDocumentsResult = new SecureDocumentsOverviewSelectModeActivityDelegate(arguments);

            var intent = SecureDocumentsOverviewSelectModeActivity.NewIntent(Context, _shareDocumentsResult, true, pageTitle);
            StartActivityForResult(intent, SecureDocumentsOverviewSelectModeActivityRequestCode);
        }

        private async Task StartSharingDocuments()
        {
            // If the view model's validation of the picked documents fails, the method stops and
            // no share form opens.
            if (!await SecureDocumentOverviewPageViewModel.ValidateSharingSecureDocuments(_shareDocumentsResult.Result)) return;

            // The sharing view model is built from the same result before the share-with form
            // activity starts.
            var intent = SecureDocumentShareWithFormActivity.NewIntent(Context, await SecureDocumentSharingViewModel.CreateSharingViewModel(_shareDocumentsResult.Result));
            StartActivity(intent);
        }

        public override void OnDestroyView()
        {
            // Disposed before base teardown so the observer cannot touch the checkbox or text view
            // after the view is gone.
            _selectAllChangedSubscription?.Dispose();
            base.OnDestroyView();
        }
    }
}
