/*
 * Drives the album detail media grid: adapter position 0 is a header (album info, sort and filter
 * dropdowns, select-many switch), and every later position shows Attachments[position - 1]. The
 * adapter listens to the view model's Attachments collection and turns each change into
 * RecyclerView notifications shifted by one for the header. The header holder reports sort and
 * filter picks through the adapter's private callbacks, which clear the selection and then raise
 * the public events. Media holders report taps as attachment indexes through OnClick. Header and
 * media cells share the selection state in the view model's SelectedMedia, keyed by attachment
 * row, and changes there trigger rebinds so both stay in step.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AulaFilterAndSortView;
using TellaRa.Droid.CustomViews.AulaSwitch;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Enums;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery;
using System.Collections.Generic;
using System.Collections.Specialized;
using TellaRa.CustomViews.AulaFilterAndSort;
using Google.Android.Material.Card;
using Microsoft.Maui.ApplicationModel;
using Math = System.Math;

namespace TellaRa.Droid.Activities.Gallery.Adapters
{
    public class MediaAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Read only when the header holder is created in OnCreateViewHolder, so it must be
        /// assigned before the first layout; a later assignment does not reach an existing header.
        /// </summary>
        public Action OnSelectManySwitchToggled;

        /// <summary>
        /// Sets how early OnLoadMoreDelegate fires. With 40 attachments it fires when binding
        /// position 34 (40 - 5 - 1), while six more positions, 35 to 40, remain below it.
        /// </summary>
        private const int PRE_LOAD_COUNT = 5;
        private readonly AlbumDetailPageViewModel _albumViewModel;
        private readonly Context _context;
        /// <summary>
        /// Set in OnAttachedToRecyclerView. Collection changes are posted through this view, so
        /// while it is null they produce no notification at all.
        /// </summary>
        private RecyclerView _parentRecyclerView;

        public event Action OnLoadMoreDelegate;
        public event Action<int> OnViewMediaAction;
        public event Action<bool, View> OnShowHideGreyArea;
        public event Action<FilterAndSortType, SortOrderEnum> OnSortChanged;
        public event Action<FilterAndSortType> OnFilterChanged;

        public MediaAdapter(Context context, AlbumDetailPageViewModel viewModel)
        {
            _albumViewModel = viewModel;
            _context = context;
            _albumViewModel.Attachments.CollectionChanged -= OnMediasOnCollectionChanged;
            // Any later Add, Remove or other change to Attachments is forwarded through
            // OnMediasOnCollectionChanged.
            _albumViewModel.Attachments.CollectionChanged += OnMediasOnCollectionChanged;
        }

        private void OnMediasOnCollectionChanged(object a, NotifyCollectionChangedEventArgs args)
        {
            // Drops the change entirely when ServiceOperationUtils.CheckIfShouldContinue returns
            // false for this context.
            if (!ServiceOperationUtils.CheckIfShouldContinue(_context)) return;

            if (args == null) return;
            // Hops to the main thread and then posts onto the RecyclerView's queue, so the
            // notification runs after any layout pass that is under way rather than during it.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _parentRecyclerView?.Post(() =>
                {
                    switch (args.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            var newItemsCount = args.NewItems != null ? args.NewItems.Count : 0;
                            // The +1 skips the header. Adding 3 items at index 10 of Attachments
                            // notifies positions 11 to 13; a null NewItems notifies a count of 0.
                            NotifyItemRangeInserted(args.NewStartingIndex + 1, newItemsCount);
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            // Same header offset as Add; a null OldItems gives a count of 0.
                            NotifyItemRangeRemoved(args.OldStartingIndex + 1, args.OldItems?.Count ?? 0);
                            break;
                        case NotifyCollectionChangedAction.Replace:
                        case NotifyCollectionChangedAction.Move:
                        case NotifyCollectionChangedAction.Reset:
                            // These actions have no single range to report, so every position is
                            // rebound, including the header.
                            NotifyDataSetChanged();
                            break;
                    }
                });
            });
        }

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            base.OnAttachedToRecyclerView(recyclerView);
            _parentRecyclerView = recyclerView;
        }

        /// <summary>
        /// The position received here is the attachment index (adapter position - 1) stored by
        /// MediaViewHolder.SetClickListener, not the adapter position.
        /// </summary>
        private void OnClick(int position)
        {
            OnViewMediaAction?.Invoke(position);
        }

        private void ShowHideGreyArea(bool isShow, View dropdownView)
        {
            OnShowHideGreyArea?.Invoke(isShow, dropdownView);
        }

        private void SortChanged(FilterAndSortType filterType, SortOrderEnum sortOrder)
        {
            // SelectedMedia is keyed by row index, and re-sorting changes which item sits at each
            // row, so the selection is cleared before listeners reload.
            _albumViewModel.SelectedMedia.Clear();
            OnSortChanged?.Invoke(filterType, sortOrder);
        }
        
        private void FilterChanged(FilterAndSortType filterType)
        {
            // Cleared for the same reason as in SortChanged: filtering changes which item each row
            // index refers to.
            _albumViewModel.SelectedMedia.Clear();
            OnFilterChanged?.Invoke(filterType);
        }

        public override int GetItemViewType(int position)
        {
            // OnCreateViewHolder depends on these values: 0 inflates the header layout and 1 the
            // media cell layout.
            return position == 0 ? 0 : 1;
        }

        public override int ItemCount =>
            (_albumViewModel.Attachments?.Count ?? 0) + 1;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (position == 0)
            {
                // If the holder is of another type, the header position is left unbound.
                if (holder is MediaViewHeaderHolder mediaViewHeaderHolder)
                    mediaViewHeaderHolder.BindData(_albumViewModel);
            }
            else
            {
                if (holder is not MediaViewHolder viewHolder) return;
                
                // Adapter position 1 maps to attachment 0, because position 0 is the header.
                var mediaData = _albumViewModel.Attachments[position - 1];
                viewHolder.MediaTitle.Text = string.IsNullOrEmpty(mediaData.Title) ? " " : mediaData.Title;
                // Without tag relation models the relation view is set to Gone.
                if (mediaData.TagsRelationImageModels != null)
                    viewHolder.RelationImage.SetData(mediaData.TagsRelationImageModels, 3, false, true, false);
                else
                    viewHolder.RelationImage.Visibility = ViewStates.Gone;
                
                // Compares the adapter position, which includes the header, with Count -
                // PRE_LOAD_COUNT - 1. It fires on every bind of that position, including rebinds.
                if (position == (_albumViewModel.Attachments.Count - PRE_LOAD_COUNT - 1)) OnLoadMoreDelegate?.Invoke();
                
                viewHolder.SetData(_albumViewModel, position - 1, _albumViewModel.Attachments[position - 1]);
                // Stores the attachment index, so taps report the item bound most recently even
                // after the holder is recycled.
                viewHolder.SetClickListener(position - 1);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == 0)
            {
                var headerView = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.item_media_view_header, parent, false);
                // Hands over the adapter's private callbacks and the value
                // OnSelectManySwitchToggled has at this moment.
                return new MediaViewHeaderHolder(this, headerView, ShowHideGreyArea, SortChanged, FilterChanged, OnSelectManySwitchToggled);
            }

            var view = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.item_media_view, parent, false);
            return new MediaViewHolder(this, view, OnClick);
        }
    }

    /// <summary>
    /// Header cell: shows album info when the view model is an
    /// AlbumDetailPageNavigatedFromAlbumViewModel, owns the sort and filter dropdowns, and toggles
    /// select-many mode on the shared view model.
    /// </summary>
    public class MediaViewHeaderHolder : RecyclerView.ViewHolder
    {
        private LinearLayout _layoutTopInfo;
        private AulaImageAbbreviation _authorImage;
        private TextView _albumTitle;
        private TextView _albumAuthorAndDate;
        private LinearLayout _layoutTags;
        private TextView _sharedWithTitle;
        private RecipientsGroupTextView _sharedWith;

        private ImageButton _imgButtonViewMore;
        private AulaFilterAndSortDropdown _sortButton;
        private AulaFilterAndSortDropdown _filterButton;
        private readonly AulaSwitch _aulaSwitch;
        private readonly TextView _aulaSwitchText;
        private readonly MediaAdapter _parent;
        private LinearLayout _sortAndFilterBar;
        private LinearLayout _sortDropdown;
        private LinearLayout _filterDropdown;
        private RecyclerView _rvSortOptions;
        private RecyclerView _rvFilterOptions;
        private FilterAndSortDropdownAdapter _sortDropdownAdapter;
        private FilterAndSortDropdownAdapter _filterDropdownAdapter;
        private FilterAndSortType _sortType = FilterAndSortType.SortMediaCreatedDate;
        private SortOrderEnum _sortOrder = SortOrderEnum.Descending;
        private Action<bool, View> ShowHideGreyArea;
        private Action<FilterAndSortType, SortOrderEnum> SortChanged;
        private Action<FilterAndSortType> FilterChanged;
        private readonly Action _onSelectManySwitchToggled;

        private AlbumDetailPageViewModel _viewModel;
        /// <summary>
        /// Taken from the view model only on the first bind (??=). After that each dropdown click
        /// replaces them with the list returned by SetSelected, so the chosen entry survives header
        /// rebinds.
        /// </summary>
        private List<FilterAndSortCellViewModel> _filterDropdownItems;
        private List<FilterAndSortCellViewModel> _sortingDropdownItems;
        
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        public MediaViewHeaderHolder(MediaAdapter parent, View itemView, Action<bool, View> showHideGreyArea, Action<FilterAndSortType, SortOrderEnum> sortChanged, Action<FilterAndSortType> filterChanged, Action onSelectManySwitchToggled) : base(itemView)
        {
            _parent = parent;
            _layoutTopInfo = itemView.FindViewById<LinearLayout>(Resource.Id.layoutProductTopInfo);
            _authorImage = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.avatar_view);
            _albumTitle = itemView.FindViewById<TextView>(Resource.Id.media_album_title);
            _albumAuthorAndDate = itemView.FindViewById<TextView>(Resource.Id.album_author_and_date_label);
            _layoutTags = itemView.FindViewById<LinearLayout>(Resource.Id.layoutTags);
            _sharedWithTitle = itemView.FindViewById<TextView>(Resource.Id.media_shared_with_title);
            _sharedWith = itemView.FindViewById<RecipientsGroupTextView>(Resource.Id.media_shared_with);
            _sharedWith.ContentDescription = AlbumDetailPageViewModel.AccessShareWithHint;
            _sortButton = itemView.FindViewById<AulaFilterAndSortDropdown>(Resource.Id.media_sort_btn);
            _filterButton = itemView.FindViewById<AulaFilterAndSortDropdown>(Resource.Id.media_filter_btn);
            _filterDropdown = itemView.FindViewById<LinearLayout>(Resource.Id.media_filter_layout);
            _sortDropdown = itemView.FindViewById<LinearLayout>(Resource.Id.media_sort_layout);
            _sortAndFilterBar = itemView.FindViewById<LinearLayout>(Resource.Id.media_sort_and_filter_bar);
            // Both dropdown layouts hold a RecyclerView with the same id, so each one is looked up
            // inside its own container; a lookup on itemView would return the first match for
            // both.
            _rvFilterOptions = _filterDropdown.FindViewById<RecyclerView>(Resource.Id.rv_sort_options);
            _rvSortOptions = _sortDropdown.FindViewById<RecyclerView>(Resource.Id.rv_sort_options);
            ShowHideGreyArea = showHideGreyArea;
            SortChanged = sortChanged;
            FilterChanged = filterChanged;
            _onSelectManySwitchToggled = onSelectManySwitchToggled;
            // These buttons only toggle the dropdown layouts; the actual choice is made in the
            // dropdown adapters' item callbacks.
            _sortButton.OnButtonClicked = ShowSortLayoutClick;
            _filterButton.OnButtonClicked = ShowFilterLayoutClick;
            _aulaSwitch = itemView.FindViewById<AulaSwitch>(Resource.Id.media_select_many_mode_switch);
            _aulaSwitchText = itemView.FindViewById<TextView>(Resource.Id.media_select_many_switch_text);

            _aulaSwitch.CheckedChange -= OnAulaSwitchOnClick;
            // Removing first keeps this handler attached only once to the switch of this holder.
            _aulaSwitch.CheckedChange += OnAulaSwitchOnClick;
        }

        /// <summary>
        /// Runs when the switch changes. It updates the view model's mode, hides the sort bar in
        /// select-many mode, rebinds all cells, and then notifies the adapter's owner.
        /// </summary>
        private void OnAulaSwitchOnClick(object sender, EventArgs args)
        {
            // Before the first BindData there is no view model to update, so the change is
            // ignored.
            if (_viewModel == null) return;
            // Does nothing when the switch already matches the view model, so a programmatic
            // update of the switch is not handled as a user toggle.
            if (_viewModel.IsSelectManyMode == _aulaSwitch?.Checked) return;
            
            // Closes any open dropdown and the grey overlay before the sort bar is hidden.
            HideSortFilterGreyArea();
            _viewModel.IsSelectManyMode = _aulaSwitch?.Checked ?? false;
            // Leaving select-many mode discards all selected media.
            if (!_viewModel.IsSelectManyMode)
                _viewModel.SelectedMedia?.Clear();
            _sortAndFilterBar.SetVisibility(!_viewModel.IsSelectManyMode);
            // A full rebind is needed because every media cell shows or hides its checkbox
            // according to IsSelectManyMode.
            _parent.NotifyDataSetChanged();
            _onSelectManySwitchToggled?.Invoke();
        }
        
        private void SetSwitchLayoutVisibility(bool isVisible)
        {
            _aulaSwitchText.SetVisibility(isVisible);
            _aulaSwitch.SetVisibility(isVisible);
        }

        /// <summary>
        /// Called each time position 0 is bound, so it must reapply every visibility, because the
        /// holder can be rebound after the mode or the view model changes.
        /// </summary>
        public void BindData(AlbumDetailPageViewModel viewModel)
        {
            _viewModel = viewModel;
            _sortAndFilterBar.SetVisibility(!_viewModel.IsSelectManyMode);
            // The switch and its label are hidden while IsSelectionMode is set.
            SetSwitchLayoutVisibility(!_viewModel.IsSelectionMode);
            _aulaSwitchText.Text = _viewModel.SelectManyString;
            _aulaSwitchText.SetImportantForAccessibility(false);
            // Syncs the switch with the view model without OnAulaSwitchOnClick running, so binding
            // does not trigger a rebind loop through NotifyDataSetChanged.
            _aulaSwitch.SetCheckedWithoutInvokingCheckedChangedHandler(_viewModel.IsSelectManyMode, OnAulaSwitchOnClick);
            _aulaSwitch.SetImportantForAccessibility(true);
            _aulaSwitch.ContentDescription = _aulaSwitchText.Text;
            // Only this view model type carries album details and dropdown lists; any other hides
            // the top info block here and the sort bar and switch below.
            if (_viewModel is AlbumDetailPageNavigatedFromAlbumViewModel headerViewModel)
            {
                if (headerViewModel.Album?.CreatorAvatar != null)
                    _authorImage.SetProfileImageOrInitials(headerViewModel.Album.CreatorAvatar, true);
                _albumTitle.Text = headerViewModel.Description;
                _albumTitle.SetVisibility(!string.IsNullOrEmpty(headerViewModel.Description));
                _albumAuthorAndDate.Text = headerViewModel.Album?.CreationInfoString;
                _albumAuthorAndDate.SetVisibility(headerViewModel.Album?.ShouldHideCreationLabel == false);
                _sharedWithTitle.Text = AlbumDetailPageViewModel.SharedWithLabel;
                _sharedWith.Setup(headerViewModel.GetRecipientLabelViewModel, null, null);
                _layoutTags.SetVisibility(!headerViewModel.ShouldHideTagView);
            }
            else
            {
                _layoutTopInfo.Visibility = ViewStates.Gone;
            }

            BindFilterAndSortDataFromViewmodel();
        }

        /// <summary>
        /// The dropdown adapters and layout managers are rebuilt on every bind, but they reuse the
        /// stored item lists, so the highlighted entry is kept.
        /// </summary>
        private void BindFilterAndSortDataFromViewmodel()
        {
            if (_viewModel is AlbumDetailPageNavigatedFromAlbumViewModel vm)
            {
                // SetDropdownList runs on every bind, but its lists are used only while the stored
                // lists are still null.
                vm.SetDropdownList();
                //Sortdropdown items
                _sortingDropdownItems ??= vm.SortDropdownList;
                _sortDropdownAdapter = new(OnItemSortingClicked, _sortingDropdownItems);
                _rvSortOptions.SetAdapter(_sortDropdownAdapter);
                _rvSortOptions.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(ItemView.Context, LinearLayoutManager.Vertical, false));
                
                //filterDropdown items
                _filterDropdownItems ??= vm.FilterDropdownList;
                _filterDropdownAdapter = new(OnItemFilteringClicked, _filterDropdownItems);
                _rvFilterOptions.SetAdapter(_filterDropdownAdapter);
                _rvFilterOptions.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(ItemView.Context, LinearLayoutManager.Vertical, false));
                
                _sortButton.SetupTextAndImage(_viewModel.SortType, _viewModel.SortOrder, _viewModel.CurrentSortTypeText);
                // Filters have no direction, so the filter button is always set up with
                // SortOrderEnum.None.
                _filterButton.SetupTextAndImage(_viewModel.FilterType, SortOrderEnum.None, _viewModel.CurrentFilterTypeText);
            }
            else
            {
                // Overrides the visibilities set earlier in BindData, so for non-album view models
                // the bar and switch stay hidden.
                _sortAndFilterBar.SetVisibility(false);
                SetSwitchLayoutVisibility(false);
            }
        }

        /// <summary>
        /// The sortOrder argument is not used: the button, dropdown and event all use
        /// _viewModel.SortOrder, read after SortType has been assigned.
        /// </summary>
        private void OnItemSortingClicked(FilterAndSortType sortType, SortOrderEnum sortOrder)
        {
            _stressClickHelper.Run(() =>
            {
                _viewModel.SortType = sortType;
                _sortButton.UpdateType(sortType, _viewModel.SortOrder, _viewModel.CurrentSortTypeText);
                // SetSelected returns the updated list, which is kept so later rebinds show this
                // entry as selected.
                _sortingDropdownItems = _sortDropdownAdapter.SetSelected(sortType, _viewModel.SortOrder);
                _sortDropdownAdapter.NotifyDataSetChanged();
                // Closes the dropdown before SortChanged reaches the adapter, which clears the
                // selection and raises OnSortChanged.
                HideSortFilterGreyArea();
                SortChanged?.Invoke(sortType, _viewModel.SortOrder);
            });
        }

        /// <summary>
        /// Same sequence as sorting, except that the button always gets SortOrderEnum.None and
        /// FilterChanged carries only the type.
        /// </summary>
        private void OnItemFilteringClicked(FilterAndSortType filterType, SortOrderEnum sortOrder)
        {
            _stressClickHelper.Run(() =>
            {
            _viewModel.FilterType = filterType;
            _filterButton.UpdateType(filterType, SortOrderEnum.None, _viewModel.CurrentFilterTypeText);
            _filterDropdownItems = _filterDropdownAdapter.SetSelected(filterType,sortOrder);
            _filterDropdownAdapter.NotifyDataSetChanged();
            HideSortFilterGreyArea();
            FilterChanged?.Invoke(filterType);
            });
        }

        private void HideSortFilterGreyArea()
        {
            // Passes ItemView so the listener knows which header the overlay belongs to.
            ShowHideGreyArea?.Invoke(false, ItemView);
            HideFilterSortLayout();
        }

        private void ShowSortLayoutClick()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Read before anything changes. If the sort dropdown is open, shouldShow is false,
                // so both dropdowns close and the grey area is hidden; if it is closed, the filter
                // dropdown closes and sort opens.
                var shouldShow = _sortDropdown.Visibility == ViewStates.Gone;
                ShowHideLayoutFilter(false);
                ShowHideLayoutSort(shouldShow);
                ShowHideGreyArea?.Invoke(shouldShow, ItemView);
            });
        }

        private void ShowFilterLayoutClick()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Mirrors ShowSortLayoutClick, so at most one of the two dropdowns is open at a
                // time.
                var shouldShow = _filterDropdown.Visibility == ViewStates.Gone;
                ShowHideLayoutSort(false);
                ShowHideLayoutFilter(shouldShow);
                ShowHideGreyArea?.Invoke(shouldShow, ItemView);    
            });
        }

        private void ShowHideLayoutFilter(bool shouldShow)
        {
            _filterDropdown.Visibility = shouldShow ? ViewStates.Visible : ViewStates.Gone;
            // Keeps the button's highlight in step with whether its dropdown is visible.
            _filterButton.ColorTextAndButtons(shouldShow);
        }

        private void ShowHideLayoutSort(bool shouldShow)
        {
            _sortDropdown.Visibility = shouldShow ? ViewStates.Visible : ViewStates.Gone;
            _sortButton.ColorTextAndButtons(shouldShow);
        }

        /// <summary>
        /// Public so the owner can close both dropdowns from outside; it leaves the grey area
        /// alone, unlike HideSortFilterGreyArea.
        /// </summary>
        public void HideFilterSortLayout()
        {
            ShowHideLayoutSort(false);
            ShowHideLayoutFilter(false);
        }
    }

    /// <summary>
    /// Media grid cell: shows the thumbnail, the new-media border and the select-many checkbox, and
    /// writes selection changes into the view model's SelectedMedia.
    /// </summary>
    public class MediaViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// When true, the checkbox stays hidden even in select-many mode; nothing in this adapter
        /// sets it.
        /// </summary>
        public bool IgnoreSelection { get; set; } = false;
        private readonly AulaMediaControl MediaControl;
        public readonly TextView MediaTitle;
        public readonly CustomViews.RelationsView.RelationsView RelationImage;

        private readonly View _itemView;
        private readonly Action<int> _listener;
        /// <summary>
        /// Attachment index of the current binding, read when an event fires rather than captured
        /// in the handlers, so a recycled holder reports its current item.
        /// </summary>
        private int _position;
        /// <summary>
        /// Makes sure the click and checkbox handlers are attached only once per holder, however
        /// often it is rebound.
        /// </summary>
        private bool _hasListener = false;
        private readonly AulaCheckbox _aulaCheckbox;

        private AlbumDetailPageViewModel _viewModel;
        private AulaMediaResultViewModel _mediaData;

        private readonly RecyclerView.Adapter _parent;
        private readonly View _checkedOverlay;
        private readonly NewIndicatorView _newIndicatorView;
        private readonly MaterialCardView _rootContainer;
        
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        public MediaViewHolder(RecyclerView.Adapter parent, View itemView, Action<int> listener) : base(itemView)
        {
            // With a null parent or view the holder keeps all fields null; SetClickListener and
            // SetData then return early on their null checks.
            if (parent == null || itemView == null) return;
            _rootContainer = itemView.FindViewById<MaterialCardView>(Resource.Id.mediaRootContainer);
            MediaControl = itemView.FindViewById<AulaMediaControl>(Resource.Id.mediaControl);
            MediaTitle = itemView.FindViewById<TextView>(Resource.Id.media_title);
            RelationImage = itemView.FindViewById<CustomViews.RelationsView.RelationsView>(Resource.Id.media_relation_image);
            _aulaCheckbox = itemView.FindViewById<AulaCheckbox>(Resource.Id.aulaCheckbox);
            if (_aulaCheckbox != null)
            {
                _aulaCheckbox.CustomUncheckMark = Resource.Drawable.ic_checkmark_outline;
            }
            _checkedOverlay = itemView.FindViewById<View>(Resource.Id.media_checked_overlay);
            // The overlay starts hidden; SetData shows it only for visible, selected checkboxes.
            _checkedOverlay?.SetVisibility(false);
            _newIndicatorView = itemView.FindViewById<NewIndicatorView>(Resource.Id.media_new_indicator);
            _listener = listener;
            _itemView = itemView;
            _parent = parent;
        }

        public void SetClickListener(int position)
        {
            // Without the view or the checkbox, neither the position nor any handler is set.
            if (_itemView == null || _aulaCheckbox == null) return;
            _position = position;

            if (_hasListener) return;
            
            _itemView.Click += OnItemClick;
            _aulaCheckbox.OnSelectedChanged += OnCheckBoxSelectedChange;
            _hasListener = true;
        }

        /// <summary>
        /// Checkbox changes count only in select-many mode; they update SelectedMedia and then
        /// report the index to the listener.
        /// </summary>
        private void OnCheckBoxSelectedChange(bool isSelected)
        {
            if ((_viewModel?.IsSelectManyMode ?? false) == true)
            {
                UpdateMediaSelectedState(_position);
                _listener?.Invoke(_position);
            }
        }

        /// <summary>
        /// In select-many mode a tap toggles the checkbox and updates the selection; otherwise it
        /// refreshes the new-media indicator and reports the index through the stress-click helper.
        /// </summary>
        private void OnItemClick(object sender, EventArgs e)
        {
            if (_aulaCheckbox == null) return;
            if (_viewModel?.IsSelectManyMode == true)
            {
                _aulaCheckbox.IsSelected = !_aulaCheckbox.IsSelected;
                // Clears the new-media border while selecting, so the selected overlay is not
                // combined with it.
                _rootContainer.StrokeColor = (int)ColorUtils.GetColor(ItemView.Context, Android.Resource.Color.Transparent);
                UpdateMediaSelectedState(_position);
                _listener?.Invoke(_position);
            }
            else
            {
                MarkNewMediaIfNeeded();
                _stressClickHelper.Run(() =>{_listener?.Invoke(_position);});
            }
        }

        /// <summary>
        /// Adds or removes this cell's entry in SelectedMedia, keyed by IndexPath(row = attachment
        /// index, section 0), to match the checkbox state.
        /// </summary>
        private void UpdateMediaSelectedState(int position)
        {
            if (_aulaCheckbox == null || _viewModel == null) return;
            
            if (_aulaCheckbox.IsSelected)
            {
                _viewModel.SelectedMedia[IndexPath.FromRowSection(position, 0)] = _mediaData;
                _checkedOverlay?.SetVisibility(true);
            }
            else
            {
                _viewModel.SelectedMedia.Remove(IndexPath.FromRowSection(position, 0));
                _checkedOverlay?.SetVisibility(false);
            }
            // Rebinds the header so it reflects the changed selection.
            _parent?.NotifyItemChanged(0);
        }

        public void SetData(AlbumDetailPageViewModel viewModel, int position,
            AulaMediaResultViewModel mediaData)
        {
            // Without the checkbox or the overlay nothing is bound, so the view model and media
            // data keep their previous values.
            if (_aulaCheckbox == null || _checkedOverlay == null) return;
            _viewModel = viewModel;
            _mediaData = mediaData;
            MediaControl.SetupCachingManager(CacheType.small);
            MediaControl.SetData(mediaData, null, ThumbnailSizeEnum.ExtraLarge);
            // Restores the checkbox from the view model, so a recycled holder does not carry over
            // the previous item's state.
            _aulaCheckbox.IsSelected = _viewModel.IsSelected(IndexPath.FromRowSection(position, 0));
            _aulaCheckbox.SetVisibility(_viewModel.IsSelectManyMode && !IgnoreSelection);
            // The overlay is reset first and shown only when the checkbox is both visible and
            // selected.
            _checkedOverlay.SetVisibility(false);
            if (_aulaCheckbox.IsVisible() && _aulaCheckbox.IsSelected)
            {
                _checkedOverlay.SetVisibility(true);
            }
            
            MarkNewMediaIfNeeded();
            
            ItemView.ContentDescription = _mediaData.GetAccessLabel();
        }

        /// <summary>
        /// New media outside select-many mode gets a 1dp border in the main color, rounded up to
        /// whole pixels (at density 2.75, 1dp is 2.75 px, so 3); every other case makes the border
        /// transparent.
        /// </summary>
        private void MarkNewMediaIfNeeded()
        {
                _newIndicatorView.SetVisibility(_mediaData.IsNewMedia);
                if (_mediaData.IsNewMedia)
                {
                    if (_viewModel?.IsSelectManyMode != true)
                    {
                        _rootContainer.StrokeWidth = (int)Math.Ceiling(Utils.Utils.GetPxFromDp(1,ItemView.Context));
                        _rootContainer.StrokeColor = (int)ColorUtils.GetColor(ItemView.Context, Resource.Color.main);
                        return;
                    }
                }
                _rootContainer.StrokeColor = (int)ColorUtils.GetColor(ItemView.Context, Android.Resource.Color.Transparent);
        }
    }
}
