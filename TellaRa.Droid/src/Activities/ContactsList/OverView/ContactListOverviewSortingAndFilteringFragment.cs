/*
 * Overlay panel for the contact list offering sort options and, when the view model allows,
 * filtering by user type. An OrderingView handles sorting and a RecyclerView lists filter items;
 * choices leave the panel through three events: sort changed, filter changed, and a close request
 * when the area outside the panel is tapped. The owner passes in the view model and the id of a
 * view that the panel's parts should come before in screen-reader traversal.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.CustomViews.OrderingView;
using TellaRa.Interfaces;
using TellaRa.ViewModels.ContactList;
using I18NPortable;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace TellaRa.Droid.Activities.ContactsList.OverView
{
	public class ContactListOverviewSortingAndFilteringFragment : Fragment
	{
		/// <summary>
		/// Null when the fragment was created through the parameterless constructor.
		/// </summary>
		private ContactListSortingAndFilterProfilesTypeViewModel viewModel;
		public event Action<ContactListSortType> OnSortChanged;
		public event Action<Object, EventArgs> OnSortShouldBeClosed;
        public event Action<ContactListFilterUserType> OnFilterChanged;

		private ViewGroup _remainingView;
		private OrderingView _orderingView;
		private RecyclerView _filterLayout;
		private TextView _filterLabel;
		private LinearLayout _filterContainerView;
		private ContactListFilterAdapter _adapter;
        /// <summary>
        /// Id of the view that the panel's lists and labels are placed before in accessibility
        /// traversal.
        /// </summary>
        private int _traverseBeforeId;

		/// <summary>
		/// Used when Android recreates the fragment; it leaves viewModel null, which OnCreateView
		/// handles.
		/// </summary>
		public ContactListOverviewSortingAndFilteringFragment()
		{
		}

        public ContactListOverviewSortingAndFilteringFragment(ContactListSortingAndFilterProfilesTypeViewModel viewModel, int traverseBeforeId)
		{
			this.viewModel = viewModel;
            _traverseBeforeId = traverseBeforeId;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Returns no view and schedules its own removal; state loss is allowed because the
			// state may already be saved at this point.
			if (viewModel == null)
			{
				// Recreated by the system without its view model, so the panel cannot be shown.
				ParentFragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
				return null;
			}

			View rootView = inflater.Inflate(Resource.Layout.Sort_And_Filter_Overview, container, false);
			_orderingView = rootView.FindViewById<OrderingView>(Resource.Id.OrderingView);
			_remainingView = rootView.FindViewById<ViewGroup>(Resource.Id.RemainingViewCloseAccess);
			_remainingView.ContentDescription = "ACCESS_CLOSE".Translate();
			_filterLayout = rootView.FindViewById<RecyclerView>(Resource.Id.filterContainer);
            _filterLabel = rootView.FindViewById<TextView>(Resource.Id.filterLabel);
            _filterContainerView = rootView.FindViewById<LinearLayout>(Resource.Id.filterViewContainer);
            _filterLabel.Text = ContactListSortingAndFilterProfilesTypeViewModel.FilterButtonText;
			// The adapter and all views must exist before LoadData, which writes into them.
			_adapter = new ContactListFilterAdapter();
            _adapter.OnFilterItemClicked += OnFilterItemChosen;
			_orderingView.OnFilterItemChosenDelegate += OnSortItemChosen;
			_remainingView.Click += OnRemainingViewClicked;

			LoadData(viewModel);
			_filterLayout.SetAdapter(_adapter);
			_filterLayout.SetLayoutManager(new CustomViews.OutOfBoundCatchingLinearLayoutManager(Context));
            // Each focusable part of the panel is set to be read before the given view.
            _filterLayout.AccessibilityTraversalBefore = _traverseBeforeId;
            _orderingView.ContentRecycleView.AccessibilityTraversalBefore = _traverseBeforeId;
            _filterLabel.AccessibilityTraversalBefore = _traverseBeforeId;
            _orderingView.TitleLabel.AccessibilityTraversalBefore = _traverseBeforeId;
            return rootView;
		}

		/// <summary>
		/// Needs OnCreateView to have run, since it uses the views and adapter created there. The
		/// filter section shows only when ShouldShowFilteringOnUserType is true, and sort entries
		/// that do not implement ISort are dropped.
		/// </summary>
		public void LoadData(ContactListSortingAndFilterProfilesTypeViewModel vm)
		{
            _filterContainerView.Visibility = viewModel.ShouldShowFilteringOnUserType ? ViewStates.Visible : ViewStates.Gone;
			_orderingView.SetData(vm.PossibleSortTypes.OfType<ISort>().ToList());
			_adapter.UserTypes = vm.FilterProfileTypeSource;
			_adapter.NotifyDataSetChanged();
		}

		private void OnFilterItemChosen(ContactListFilterUserType obj)
		{
			OnFilterChanged?.Invoke(obj);
		}

		private void OnRemainingViewClicked(object sender, EventArgs e)
		{
			// The click's sender and arguments are forwarded so the owner can close the panel.
			OnSortShouldBeClosed?.Invoke(sender, e);
		}

		private void OnSortItemChosen(ISort obj)
		{
			// Throws InvalidCastException if the chosen ISort is not a ContactListSortType.
			OnSortChanged?.Invoke((ContactListSortType)obj);
		}

	}
}
