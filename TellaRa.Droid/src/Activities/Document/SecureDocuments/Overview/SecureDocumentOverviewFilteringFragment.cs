/*
 * Keeps a search field and a sectioned list in step with one DocumentOverviewFilterViewModel. Each
 * text change reloads the view model's searched entries and rebuilds the rows. Each tapped entry
 * goes to the view model's ChooseItem before the owner is told through one of the events. The
 * nested FilterAdapter flattens the sections into title rows and entry rows that share one layout,
 * and FilterRowViewHolder shows one part or the other. Built through the parameterless
 * constructor, the panel has no view model, so RefreshSearchData returns at once and the list
 * stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using I18NPortable;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

/// <summary>
/// Filter panel of the document overview: a search field over four sections (filters, groups,
/// children, categories). Groups can be picked together and are applied when the panel closes;
/// a pick in the other sections applies at once. Tapping outside the list asks to close it.
/// </summary>
public class SecureDocumentOverviewFilteringFragment : Fragment
{
    private readonly DocumentOverviewFilterViewModel _filterViewModel;
    private readonly FilterAdapter _adapter = new FilterAdapter();
    private EditText _searchEditText;

    public SecureDocumentOverviewFilteringFragment()
    {
    }

    public SecureDocumentOverviewFilteringFragment(DocumentOverviewFilterViewModel filterViewModel)
    {
        _filterViewModel = filterViewModel;
    }

    public event Action OnFilteringChanged;

    public event Action OnFilteringShouldBeClosed;

    public event Action OnGroupFilteringChanged;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.fragment_secure_document_overview_filtering, container, false);
        _searchEditText = view.FindViewById<EditText>(Resource.Id.secure_document_filtering_search);
        _searchEditText.Hint = DocumentOverviewFilterViewModel.SearchPlaceholderText;
        // Runs on every edit, so each keystroke starts its own LoadFilterData; the rows shown are
        // set by whichever of those loads finishes last.
        _searchEditText.AfterTextChanged += (_, _) => RefreshSearchData();

        var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.secure_document_filtering_list);
        recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
        recyclerView.SetAdapter(_adapter);
        // Assigned before RefreshSearchData fills the adapter, so every row that can be tapped
        // already reaches OnItemChosen.
        _adapter.OnItemChosen = OnItemChosen;

        var remainingView = view.FindViewById(Resource.Id.secure_document_filtering_remaining_view);
        remainingView.ContentDescription = "ACCESS_CLOSE".Translate();
        // The fragment only raises the event; closing the panel is left to the subscriber.
        remainingView.Click += (_, _) => OnFilteringShouldBeClosed?.Invoke();

        // First fill, using the field's current text.
        RefreshSearchData();
        return view;
    }

    /// <summary>
    /// Loads the sections again for the current search text, e.g. after the overview reloaded
    /// its filters.
    /// </summary>
    public async void RefreshSearchData()
    {
        // _searchEditText is set only in OnCreateView, so a call made before the view exists, or
        // made without a view model, does nothing.
        if (_filterViewModel == null || _searchEditText == null)
            return;
        await _filterViewModel.LoadFilterData(_searchEditText.Text);
        // The fragment may have been detached while the load ran, and then the adapter is not
        // touched.
        if (!IsAdded)
            return;
        // The order of this array is the order of the sections on screen. SetSections drops a
        // section whose entries are null or empty, title included.
        _adapter.SetSections(new (string, IEnumerable<ISelection>)[]
        {
            (DocumentOverviewFilterViewModel.FilterLabelText, _filterViewModel.SearchedOriginalPossibleFilters),
            (DocumentOverviewFilterViewModel.GroupLabelText, _filterViewModel.SearchedOriginalPossibleGroups),
            (DocumentOverviewFilterViewModel.ChildLabelText, _filterViewModel.SearchedOriginalPossibleInstProfiles),
            (DocumentOverviewFilterViewModel.CategoryLabelText, _filterViewModel.SearchedOriginalPossibleCategories)
        });
    }

    private void OnItemChosen(ISelection item)
    {
        // NotifyDataSetChanged redraws every row, so each check mark follows IsSelected as
        // ChooseItem has now left it.
        _filterViewModel.ChooseItem(item);
        _adapter.NotifyDataSetChanged();
        // Only DocumentFilterRegardingGroup entries raise OnGroupFilteringChanged; any other entry
        // raises OnFilteringChanged.
        if (item is DocumentFilterRegardingGroup)
            OnGroupFilteringChanged?.Invoke();
        else
            OnFilteringChanged?.Invoke();
    }

    /// <summary>
    /// One row per section title (a null item) and per entry; an empty section shows no title.
    /// </summary>
    private class FilterAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// A title row has a null Item and an entry row has a null Title. Example: 2 filters, no
        /// groups and 1 child give 5 rows: title, entry, entry, title, entry.
        /// </summary>
        private readonly List<(string Title, ISelection Item)> _rows = new();
        public Action<ISelection> OnItemChosen;

        public void SetSections(IEnumerable<(string Title, IEnumerable<ISelection> Items)> sections)
        {
            _rows.Clear();
            foreach (var (title, items) in sections)
            {
                // A null entry list counts as empty, so that section is skipped.
                var entries = items?.ToList() ?? new List<ISelection>();
                if (entries.Count == 0)
                    continue;
                _rows.Add((title, null));
                _rows.AddRange(entries.Select(item => ((string)null, item)));
            }
            NotifyDataSetChanged();
        }

        public override int ItemCount => _rows.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = new FilterRowViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.secure_document_filtering_item, parent, false));
            // The handler is set once per holder and reads holder.Item at tap time, so a title
            // row, whose Item is null, ignores taps.
            holder.ItemView.Click += (_, _) =>
            {
                if (holder.Item != null)
                    OnItemChosen?.Invoke(holder.Item);
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            => ((FilterRowViewHolder)holder).SetData(_rows[position].Title, _rows[position].Item);
    }

    private class FilterRowViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _sectionTitleTextView;
        private readonly TextView _itemTextView;
        private readonly ImageView _selectedImageView;

        public FilterRowViewHolder(View itemView) : base(itemView)
        {
            _sectionTitleTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_filtering_section_title);
            _itemTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_filtering_item_text);
            _selectedImageView = itemView.FindViewById<ImageView>(Resource.Id.secure_document_filtering_item_selected);
        }

        public ISelection Item { get; private set; }

        public void SetData(string sectionTitle, ISelection item)
        {
            Item = item;
            // Whether item is null decides which of the two texts is visible, because both row
            // kinds share one layout.
            _sectionTitleTextView.SetVisibility(item == null);
            _sectionTitleTextView.Text = sectionTitle;
            _itemTextView.SetVisibility(item != null);
            _itemTextView.Text = item?.Text;
            _selectedImageView.SetVisibility(item?.IsSelected == true);
            // A screen reader reads the entry's AccessibilityText, or the section title on a title
            // row.
            ItemView.ContentDescription = item?.AccessibilityText ?? sectionTitle;
        }
    }
}
