/*
 * Tablet activity list adapter. Rows come from the tablet item layout, and the section view is a
 * header with three column titles instead of the base class's thin blank separator. The header
 * holder sets its titles once at creation from view-model constants, so binding the section has
 * nothing further to do.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.ComeGoStaff.Overview;
using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels.ComeGo.ActivityList;

namespace TellaRa.Droid.Activities.ActivityList.Overview
{
    internal class ActivityListTabletAdapter : BaseActivityListAdapter
    {
        public ActivityListTabletAdapter(ActivityListOverviewFragment owner, ActivityListPageViewModel viewModel) : base(owner, viewModel)
        {
        }

        protected override BaseActivityItemViewHolder CreateItemViewHolder(ViewGroup parent)
        {
            return new ActivityItemTabletViewHolder(
                LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.view_activitylist_tablet_item, parent, false));
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            View header = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.view_activitylist_tablet_header, parent, false);
            // Stored here as well as when rows are created, so the context is set whichever holder
            // is created first. OnBindViewHolderForCell passes it on to BindData.
            context = parent.Context;
            return new ActivityListTabletHeaderViewHolder(header);
        }
    }

    /// <summary>
    /// Holder for the tablet column header. Its three texts are constants set once in the
    /// constructor, so it never needs rebinding.
    /// </summary>
    internal class ActivityListTabletHeaderViewHolder : RecyclerView.ViewHolder
    {
        private TextView _nameHeader;
        private TextView _statusHeader;
        private TextView _activityHeader;

        public ActivityListTabletHeaderViewHolder(View itemView) : base(itemView)
        {
            _nameHeader = itemView.FindViewById<TextView>(Resource.Id.activity_list_tablet_header_name);
            _statusHeader = itemView.FindViewById<TextView>(Resource.Id.activity_list_tablet_header_status);
            _activityHeader = itemView.FindViewById<TextView>(Resource.Id.activity_list_tablet_header_activities);

            _nameHeader.Text = ActivityListPageViewModel.TABLET_NAME_HEADER;
            _statusHeader.Text = ActivityListPageViewModel.TABLET_STATUS_HEADER;
            _activityHeader.Text = ActivityListPageViewModel.TABLET_ACTIVITY_HEADER;
        }
    }
}
