/*
 * Flattens the shared view model into one list of rows. Each displayed section becomes a facet
 * title row, and only the chosen facet also adds its loaded items after its title. View types come
 * from ItemTypes, keyed by each item's runtime type, with 0 kept for facet rows.
 * OnCreateViewHolder maps a view type number back to a layout and a holder class, and
 * OnBindViewHolder casts the row at the position to the holder's kind. Holders report tap
 * positions, which the adapter turns back into row objects for the activity's callbacks. The rows
 * change only when Refresh is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.GlobalSearch;
using TellaRa.ViewModels.GlobalSearch.Items;
using TellaRa.ViewModels.GlobalSearch.Sections;

namespace TellaRa.Droid.Activities.Search
{
    /// <summary>
    /// The global search results: a title row for each facet that has hits, and under the chosen
    /// facet its loaded results, each in the row of its kind.
    /// </summary>
    public class GlobalSearchAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept apart from the item view types 1 to 8 in ItemTypes. The default branch of
        /// OnCreateViewHolder builds a facet holder for it.
        /// </summary>
        private const int FacetType = 0;
        /// <summary>
        /// Each result type maps to its view type number and layout, and the numbers must match the
        /// cases in OnCreateViewHolder. For example, a SearchResultGroupViewModel gives view type 4
        /// and cell_search_group, which builds a SearchGroupViewHolder. Refresh drops any item
        /// whose type is not listed here.
        /// </summary>
        private static readonly Dictionary<Type, (int ViewType, int Layout)> ItemTypes = new()
        {
            { typeof(SearchResultPostViewModel), (1, Resource.Layout.cell_search_post) },
            { typeof(SearchResultMessageViewModel), (2, Resource.Layout.cell_search_message) },
            { typeof(SearchResultEventViewModel), (3, Resource.Layout.cell_search_event) },
            { typeof(SearchResultGroupViewModel), (4, Resource.Layout.cell_search_group) },
            { typeof(SearchResultProfileViewModel), (5, Resource.Layout.cell_search_profile) },
            { typeof(SearchResultMediaViewModel), (6, Resource.Layout.cell_search_media) },
            { typeof(SearchResultSecureDocumentViewModel), (7, Resource.Layout.cell_search_secure_document) },
            { typeof(SearchResultCommonFileViewModel), (8, Resource.Layout.cell_search_common_file) }
        };

        private readonly GlobalSearchViewModel _viewModel;
        private readonly Action<object> _onRowClicked;
        private readonly Action<SearchResultGroupViewModel> _onGroupStatusClicked;
        /// <summary>
        /// A snapshot of the rows. Refresh replaces the whole list and never changes it in place.
        /// </summary>
        private List<object> _rows = new();

        /// <summary>
        /// Passed to every result holder's SetData so the holder can mark the term.
        /// </summary>
        public string SearchText { get; set; } = string.Empty;

        public GlobalSearchAdapter(GlobalSearchViewModel viewModel, Action<object> onRowClicked, Action<SearchResultGroupViewModel> onGroupStatusClicked)
        {
            _viewModel = viewModel;
            _onRowClicked = onRowClicked;
            _onGroupStatusClicked = onGroupStatusClicked;
        }

        /// <summary>
        /// Rebuilds the rows from the displayed sections and the chosen facet's data.
        /// </summary>
        public void Refresh()
        {
            var rows = new List<object>();
            // A null DisplaySections gives an empty list.
            foreach (var section in _viewModel.DisplaySections ?? new List<GlobalSearchSectionViewModel>())
            {
                rows.Add(section);
                // Only the section that is the chosen facet is followed by its items.
                if (section == _viewModel.ChosenFacet)
                {
                    // GetDataAt is called for every index below DataCount. Example: with DataCount
                    // 3 and items that are a post, null and an unlisted type, only the post is
                    // added.
                    rows.AddRange(Enumerable.Range(0, section.DataCount).Select(section.GetDataAt).Where(x => x != null && ItemTypes.ContainsKey(x.GetType())));
                }
            }
            // The new list replaces the old one before the notification, so every row is bound
            // again from the new snapshot.
            _rows = rows;
            NotifyDataSetChanged();
        }

        public override int ItemCount => _rows.Count;

        /// <summary>
        /// Every row that is not a section passed the ItemTypes filter in Refresh, so the lookup
        /// finds its type.
        /// </summary>
        public override int GetItemViewType(int position) =>
            _rows[position] is GlobalSearchSectionViewModel ? FacetType : ItemTypes[_rows[position].GetType()].ViewType;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A reverse lookup over ItemTypes. For example, view type 7 gives
            // cell_search_secure_document.
            var layout = viewType == FacetType ? Resource.Layout.cell_search_facet : ItemTypes.Values.First(x => x.ViewType == viewType).Layout;
            var view = LayoutInflater.From(parent.Context).Inflate(layout, parent, false);
            // Positions outside the rows are ignored. These include the -1 that RecyclerView
            // reports for a holder that is not laid out.
            Action<int> onClick = position =>
            {
                if (position >= 0 && position < _rows.Count)
                {
                    _onRowClicked(_rows[position]);
                }
            };
            switch (viewType)
            {
                case 1: return new SearchPostViewHolder(view, onClick);
                case 2: return new SearchMessageViewHolder(view, onClick);
                case 3: return new SearchEventViewHolder(view, onClick);
                // The group holder also gets a second callback. It casts the row at the reported
                // position to a group result and passes it to the status handler.
                case 4: return new SearchGroupViewHolder(view, onClick, position => _onGroupStatusClicked((SearchResultGroupViewModel)_rows[position]));
                case 5: return new SearchProfileViewHolder(view, onClick);
                case 6: return new SearchMediaViewHolder(view, onClick);
                case 7: return new SearchSecureDocumentViewHolder(view, onClick);
                case 8: return new SearchCommonFileViewHolder(view, onClick);
                default: return new FacetViewHolder(view, onClick);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder)
            {
                // A facet row only shows its section's title.
                case FacetViewHolder facet: facet.Title.Text = ((GlobalSearchSectionViewModel)_rows[position]).FacetTitle; break;
                case SearchPostViewHolder post: post.SetData((SearchResultPostViewModel)_rows[position], SearchText); break;
                case SearchMessageViewHolder message: message.SetData((SearchResultMessageViewModel)_rows[position], SearchText); break;
                case SearchEventViewHolder calendarEvent: calendarEvent.SetData((SearchResultEventViewModel)_rows[position], SearchText); break;
                case SearchGroupViewHolder group: group.SetData((SearchResultGroupViewModel)_rows[position], SearchText); break;
                case SearchProfileViewHolder profile: profile.SetData((SearchResultProfileViewModel)_rows[position], SearchText); break;
                case SearchMediaViewHolder media: media.SetData((SearchResultMediaViewModel)_rows[position], SearchText); break;
                case SearchSecureDocumentViewHolder document: document.SetData((SearchResultSecureDocumentViewModel)_rows[position], SearchText); break;
                case SearchCommonFileViewHolder commonFile: commonFile.SetData((SearchResultCommonFileViewModel)_rows[position], SearchText); break;
            }
        }

        /// <summary>
        /// This holder does not derive from GlobalSearchViewHolder, so it wires its own tap to
        /// report its layout position.
        /// </summary>
        private class FacetViewHolder : RecyclerView.ViewHolder
        {
            public TextView Title { get; }

            public FacetViewHolder(View view, Action<int> onClick) : base(view)
            {
                Title = view.FindViewById<TextView>(Resource.Id.tvGlobalSearchFacet);
                view.Click += (sender, e) => onClick(LayoutPosition);
            }
        }
    }
}
