/*
 * Supplies vacation rows to a RecyclerView from a list set through SetData, binding each row with
 * VacationItemViewHolder. Binding the last row raises OnLoadMoreDelegate so the owner can fetch
 * more. A tap on any row passes that row's view model to the owning VacationListOverviewFragment.
 */
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.ComeGoStaff.VacationList;
using TellaRa.ViewModels.ComeGo.ChildrenVacation;

namespace TellaRa.Droid.Activities.ActivityList.VacationList
{
    class VacationListAdapter : RecyclerView.Adapter
    {
        List<ChildVacationItemViewModel> _activities = new List<ChildVacationItemViewModel>();
        readonly VacationListOverviewFragment _parentFragment;

        public event System.Action OnLoadMoreDelegate;

        public VacationListAdapter(VacationListOverviewFragment vacationListOverviewFragment)
        {
            _parentFragment = vacationListOverviewFragment;
        }

        public void SetData(IEnumerable<ChildVacationItemViewModel> data)
        {
            // Copies into a new list, so later changes to the caller's sequence do not reach the
            // adapter. It does not notify the RecyclerView itself.
            _activities = new List<ChildVacationItemViewModel>(data);
        }

        public override int ItemCount => _activities.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
			if (_activities.Count <= position)
			{
                return;
			}

			VacationItemViewHolder vacationItemViewHolder = holder as VacationItemViewHolder;
			vacationItemViewHolder.BindData(_activities[position]);
            // With 20 rows, binding position 19 fires the event. It fires again each time that
            // last row is rebound.
            if (position == ItemCount - 1)
            {
                OnLoadMoreDelegate?.Invoke();
            }
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vacation_list_view_holder, parent, false);
			var holder = new VacationItemViewHolder(view);
			// The handler reads holder.ViewModel at tap time, so a recycled holder reports
			// whichever row it was last bound to.
			view.Click += (o, e) =>
			{
                _parentFragment.OnChildRowClicked(holder.ViewModel);
            };

            return holder;
		}
	}
}
