/*
 * Lists the view model's FilterProfileTypeSource as indented filter rows. A click passes the row's
 * item to the view model's ChangeFiltering and then raises OnFilteringChanged. The adapter does
 * not redraw itself, so its owner has to refresh it; both master-data fragments do this with
 * NotifyDataSetChanged.
 */
using System;

using Android.Views;

using AndroidX.RecyclerView.Widget;

using TellaRa.Enums.Profile;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ContactList;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage;

using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterData
{
    internal class ViewOtherMasterDataFilteringAdapter : RecyclerView.Adapter
    {
        private ViewOtherMasterDataSortAndFilterViewModel _viewModel;

        public event Action OnFilteringChanged;

        public ViewOtherMasterDataFilteringAdapter(ViewOtherMasterDataSortAndFilterViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// The count is read from the view model on every call, so it follows changes to the source
        /// list once the owner notifies the adapter.
        /// </summary>
        public override int ItemCount => _viewModel.FilterProfileTypeSource.Count;

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            // The cast holds because OnCreateViewHolder always creates this holder type.
            ViewOtherMasterDataFilterViewHolder viewHolder = (ViewOtherMasterDataFilterViewHolder)holder;

            var item = _viewModel.FilterProfileTypeSource[position];

            viewHolder.BindData(item);

            // Boy and Girl rows are indented two levels (40 dp); all other rows are indented one
            // level (20 dp).
            if (item.FilteringProfile == ContactListFilteringProfileTypeEnum.Boy
                || item.FilteringProfile == ContactListFilteringProfileTypeEnum.Girl)
            {
                viewHolder.SetIndent(2);
            }
            else
            {
                viewHolder.SetIndent();
            }
        }
        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(TellaRa.Droid.Resource.Layout.view_contact_list_filter_item_cell, parent, false);
            ViewOtherMasterDataFilterViewHolder viewHolder = new ViewOtherMasterDataFilterViewHolder(view);

            // The handler reads viewHolder.Data at click time, not at creation, so a recycled
            // holder reports the item it was last bound to.
            view.Click += (obj, sender) => OnItemClickInvoke(viewHolder.Data);

            return viewHolder;
        }

        private void OnItemClickInvoke(ISelection data)
        {
            // The as-cast passes null for items that are not ContactListFilterUserType.
            _viewModel.ChangeFiltering(data as ContactListFilterUserType);
            OnFilteringChanged?.Invoke();
        }
    }
}
