/*
 * Bottom-sheet fragment that shows the filter options of a
 * ViewOtherMasterDataSortAndFilterViewModel. Row clicks update the view model through the shared
 * filtering adapter; this fragment then rebinds every row and raises OnFilteringChanged. A tap on
 * the area outside the list raises OnFilteringShouldBeClosed. The fragment does not close itself
 * on either event, so the host has to subscribe to both and create the fragment with the
 * view-model constructor.
 */
using System;

using Android.OS;
using Android.Runtime;
using Android.Views;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage;

using I18NPortable;

namespace TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterData
{
    public class ViewOtherMasterDataFilteringFragment : Fragment
    {
        /// <summary>
        /// Null only when the fragment was built with the parameterless constructor; OnCreateView
        /// checks for that before using it.
        /// </summary>
        private readonly ViewOtherMasterDataSortAndFilterViewModel _filterViewModel;

        private ViewGroup _remainingView;
        private RecyclerView _recycleView;
        private OutOfBoundCatchingLinearLayoutManager _recycleViewLayoutManager;
        private ViewOtherMasterDataFilteringAdapter _recycleViewAdapter;

        public event Action OnFilteringChanged;
        public event Action OnFilteringShouldBeClosed;

        /// <summary>
        /// The system uses this constructor when it recreates the fragment, and such an instance
        /// takes the removal path in OnCreateView.
        /// </summary>
        public ViewOtherMasterDataFilteringFragment() : base()
        {
        }

        /// <summary>
        /// The view model is passed in the constructor, so a fragment that the system recreates
        /// through the parameterless one has none and takes itself away.
        /// </summary>
        public ViewOtherMasterDataFilteringFragment(ViewOtherMasterDataSortAndFilterViewModel filterViewModel) : base()
        {
            _filterViewModel = filterViewModel;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_filterViewModel == null)
            {
                // Recreated by the system without its view model, so the sheet cannot be shown.
                ParentFragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
                return null;
            }

            // From here on the view model is known to be non-null, and the adapter reads it for
            // every row.
            View view = inflater.Inflate(Resource.Layout.activity_view_other_master_data_filer_fragment, container, false);

            _recycleView = view.FindViewById<RecyclerView>(Resource.Id.recyclerview);
            _recycleViewLayoutManager = new OutOfBoundCatchingLinearLayoutManager(Context);
            _recycleView.SetLayoutManager(_recycleViewLayoutManager);

            _recycleViewAdapter = new ViewOtherMasterDataFilteringAdapter(_filterViewModel);
            _recycleView.SetAdapter(_recycleViewAdapter);

            _remainingView = view.FindViewById<ViewGroup>(Resource.Id.aula_bottom_sheet_remaining_view);
            _remainingView.ContentDescription = "ACCESS_CLOSE".Translate();
            // A tap outside the list only asks the host to close the sheet; it changes no filter
            // state.
            _remainingView.Click += OnRemainingViewClicked;

            // Subscribed on each view creation with a new adapter, so only the current adapter's
            // clicks reach this handler.
            _recycleViewAdapter.OnFilteringChanged += OnFilteringChangedInvoke;
            return view;
        }

        private void OnRemainingViewClicked(object sender, EventArgs e)
        {
            OnFilteringShouldBeClosed?.Invoke();
        }

        private void OnFilteringShouldBeClosedInvoke(object sender, EventArgs e)
        {
            OnFilteringShouldBeClosed?.Invoke();
        }

        private void OnFilteringChangedInvoke()
        {
            // Rebinds every row, not only the clicked one, so each arrow again follows its item's
            // IsSelected after ChangeFiltering.
            _recycleViewAdapter.NotifyDataSetChanged();
            OnFilteringChanged?.Invoke();
        }
    }
}
