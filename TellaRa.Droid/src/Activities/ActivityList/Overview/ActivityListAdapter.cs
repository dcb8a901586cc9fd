/*
 * Phone activity list adapter. It reuses all section, binding and click logic of
 * BaseActivityListAdapter and only supplies the row holder, inflated from the phone item layout
 * without being attached to the parent.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.ComeGoStaff.Overview;
using TellaRa.ViewModels.ComeGo.ActivityList;

namespace TellaRa.Droid.Activities.ActivityList.Overview
{
    internal class ActivityListAdapter : BaseActivityListAdapter
    {
        public ActivityListAdapter(ActivityListOverviewFragment owner, ActivityListPageViewModel viewModel) : base(owner, viewModel)
        {
        }

        protected override BaseActivityItemViewHolder CreateItemViewHolder(ViewGroup parent)
        {
            return new ActivityItemViewHolder(
                LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.view_activitylist_item, parent, false));
        }
    }
}
