/*
 * Shared adapter for the activity list: one section holding either a single no-data cell or one
 * row per child. Subclasses only create the row holder, and the tablet subclass also replaces the
 * section view with a header. This class wires row clicks to the owning fragment once per holder
 * and binds rows from a snapshot list, including edit-mode selection. It raises OnLoadMoreDelegate
 * as binding nears the end of the list. The snapshot changes only in ResetData, so that must run
 * whenever the view model's activities change.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.ActivityList;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Utils;
using Android.Content;
using TellaRa.Droid.Activities.ComeGoStaff.Overview;

namespace TellaRa.Droid.Activities.ActivityList.Overview
{
    internal abstract class BaseActivityListAdapter : RecycleViewSectionAdapter
    {
        protected const int NO_DATA_CELL_VIEW_TYPE = 0;
        protected const int NORMAL_DATA_CELL_VIEW_TYPE = 1;
        /// <summary>
        /// Distance from the end at which binding requests more data; see OnBindViewHolderForCell.
        /// </summary>
        private const int PRE_LOAD_COUNT = 5;

        protected ActivityListPageViewModel _viewModel;
        protected ActivityListOverviewFragment _owner;

        public Func<ChildActivityItemViewModel, bool> OnSelectChildDelegate;
        /// <summary>
        /// Set when a row or section holder is created and later passed to BindData, so it is
        /// available by the time any row is bound.
        /// </summary>
        protected Context context;

        protected List<ChildActivityItemViewModel> _activities = new List<ChildActivityItemViewModel>();

        protected abstract BaseActivityItemViewHolder CreateItemViewHolder(ViewGroup parent);

        protected BaseActivityListAdapter(ActivityListOverviewFragment owner, ActivityListPageViewModel viewModel)
        {
            _viewModel = viewModel;
            _owner = owner;
        }

        public override int SectionCount()
        {
            return 1;
        }

        /// <summary>
        /// An empty list still reports one item so the no-data cell can appear.
        /// GetItemViewTypeForCell applies the same emptiness test.
        /// </summary>
        public override int ItemsInSectionCount(int section)
        {
            if(!_activities.Any()) {
                return 1;
            } else {
                return _activities.Count;
            }

        }

        public override int GetItemViewTypeForCell(IndexPath position)
        {
            if (!_activities.Any()) {
                return NO_DATA_CELL_VIEW_TYPE;
            } else {
                return NORMAL_DATA_CELL_VIEW_TYPE;
            }
        }

        /// <summary>
        /// Handlers are attached once here and read holder.ViewModel when they fire, so after
        /// recycling they act on the currently bound child. The sub-cell handler toggles the view
        /// model before reapplying visibility, because ExpandOrCollapseActivityView reads IsShown.
        /// </summary>
        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            if (viewType == NO_DATA_CELL_VIEW_TYPE) {
                var vh = NoDataCellViewHolderManager.CreateNoDataViewHolder(parent);
                vh.NoDataTextView.Text = _viewModel.NoDataLabel;
                vh.NoDataTextView.SetPadding(10, 15, 0, 0);
                return vh;
            }

            context = parent.Context;

            BaseActivityItemViewHolder holder = CreateItemViewHolder(parent);

            holder.ItemOverview.Click += (o, e) =>
            {
                _owner.OnChildRowClicked(holder.ViewModel);
            };

            holder.ItemView.Click += (o, e) =>
            {
                _owner.OnChildRowClicked(holder.ViewModel);
            };

            holder.ActivityNoteIv.Click += async (o, e) =>
            {
                await holder.ViewModel.ShowCommentPopup();
            };

            holder.ActivityListSubCellLayout.Click += (o, e) =>
            {
                holder.ViewModel.Toggle();
                holder.ExpandOrCollapseActivityView();
            };

            holder.ProfilePicture.Click += (sender, args) =>
            {
                _owner.OnProfilePictureOfChildClicked(holder.ViewModel);
            };

            return holder;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            // The base section view is a blank, full-width strip 2 dp high.
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, MeasureUnitUtils.ConvertDpToPixels(2));
            var view = new View(parent.Context);
            view.LayoutParameters = layoutParams;
            context = parent.Context;

            return new EmptyViewHolder(view);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // Covers the no-data cell: with an empty list that cell is row 0, and 0 <= 0, so no
            // row binding happens.
            if(_activities.Count <= indexPath.Row)
            {
                return;
            }
            var row = (BaseActivityItemViewHolder)holder;
            if (_viewModel.IsEditMode)
            {
                var isSelected = _viewModel.IsPresenceConfigurationIdSelected(_activities[indexPath.Row]);
                row.BindData(_activities[indexPath.Row], context, isEditMode: true, isSelected: isSelected);
            }
            else
            {
                row.BindData(_activities[indexPath.Row], context, isEditMode: false, isSelected: false);
            }

            // Requests more data when the bound position is PRE_LOAD_COUNT + 1 before ItemCount.
            // For example, with ItemCount 30 it fires only when position 24 is bound.
            if ((GetPosition(indexPath) == ItemCount - PRE_LOAD_COUNT - 1) && OnLoadMoreDelegate != null)
                OnLoadMoreDelegate();
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
        }

        public void ResetData()
        {
            // Copies the view model's list. Later changes there are not seen until this is called
            // again.
            _activities = _viewModel.Activities?.ToList();
        }

        public event Action OnLoadMoreDelegate;
    }
}
