/*
 * Bottom-sheet fragment that combines a sort section and a filter section over one
 * ViewOtherMasterDataSortAndFilterViewModel. The OrderingView shows the view model's sort types,
 * and the list below reuses the filtering adapter. A chosen sort and a changed filter both raise
 * the single OnSortOrFilterChanged event, and a tap outside the content raises
 * OnSortShouldBeClosed. The host decides what to reload and when to close, and it must build the
 * fragment with the view-model constructor, because an instance without a view model removes
 * itself before showing anything.
 */
using System;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.OrderingView;
using TellaRa.Interfaces;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage;

using I18NPortable;

using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterData
{
    public class ViewOtherMasterDataSortingFragment : Fragment
    {
        private ViewGroup _remainingView;
        private ViewOtherMasterDataSortAndFilterViewModel _sortingViewModel;
        private OrderingView _orderingView;

        private TextView _filterLabel;
        private RecyclerView _filterRecycleView;
        private OutOfBoundCatchingLinearLayoutManager _filterRecycleViewLayoutManager;
        private ViewOtherMasterDataFilteringAdapter _filterRecycleViewAdapter;

        /// <summary>
        /// The system uses this constructor when it recreates the fragment; the view model stays
        /// null, so OnCreateView takes the removal path.
        /// </summary>
        public ViewOtherMasterDataSortingFragment() : base()
        {
        }

        /// <summary>
        /// This one view model feeds both the sort options and the filter rows.
        /// </summary>
        public ViewOtherMasterDataSortingFragment(ViewOtherMasterDataSortAndFilterViewModel sortingViewModel) : base()
        {
            _sortingViewModel = sortingViewModel;
        }

        public event Action OnSortOrFilterChanged;
        public event Action OnSortShouldBeClosed;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_sortingViewModel == null)
            {
                // Recreated by the system without its view model, so the sheet cannot be shown.
                ParentFragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
                return null;
            }

            View view = inflater.Inflate(Resource.Layout.activity_view_other_master_data_sorting_fragment, container, false);

            _filterLabel = view.FindViewById<TextView>(Resource.Id.aula_lblFilter);
            _filterLabel.Text = ViewOtherMasterDataPageViewModel.FILTER_BTN_TEXT;

            _orderingView = view.FindViewById<OrderingView>(Resource.Id.aula_orderingView);
            // OfType keeps only the entries that implement ISort, so any other item in
            // PossibleSortTypes is not offered.
            _orderingView.SetData(_sortingViewModel.PossibleSortTypes.OfType<ISort>().ToList());
            _orderingView.IgnoreOrderingType = true;

            // Choosing a sort item only notifies the host through OnFilterItemChosen.
            _orderingView.OnFilterItemChosenDelegate += OnFilterItemChosen;

            _filterRecycleView = view.FindViewById<RecyclerView>(Resource.Id.aula_SortItemsRecyclerView);
            _filterRecycleViewLayoutManager = new OutOfBoundCatchingLinearLayoutManager(Context);
            _filterRecycleView.SetLayoutManager(_filterRecycleViewLayoutManager);

            // The same adapter type as in the filtering sheet, bound to this view model, so filter
            // clicks here call ChangeFiltering on it in the same way.
            _filterRecycleViewAdapter = new ViewOtherMasterDataFilteringAdapter(_sortingViewModel);
            _filterRecycleView.SetAdapter(_filterRecycleViewAdapter);
            _filterRecycleViewAdapter.OnFilteringChanged += OnFilteringChangedInvoke;

            _remainingView = view.FindViewById<ViewGroup>(Resource.Id.aula_bottom_sheet_remaining_view);
            _remainingView.ContentDescription = "ACCESS_CLOSE".Translate();
            _remainingView.Click += OnRemainingViewClicked;

            return view;
        }

        private void OnRemainingViewClicked(object sender, EventArgs e)
        {
            OnSortShouldBeClosed?.Invoke();
        }

        /// <summary>
        /// The chosen ISort is not passed on; the host is only told that the sort or filter
        /// changed.
        /// </summary>
        private void OnFilterItemChosen(ISort obj)
        {
            OnSortOrFilterChanged?.Invoke();
        }

        private void OnFilteringChangedInvoke()
        {
            // Rebinds all filter rows so their arrows follow the selection after ChangeFiltering,
            // then notifies the host through the shared event.
            _filterRecycleViewAdapter.NotifyDataSetChanged();
            OnSortOrFilterChanged?.Invoke();
        }
    }
}
