/*
 * Feeds the tablet week overview list as one section, where row 0 is a header row and each later
 * row is filled from ComeGoEmployeeWeekOverviewTabletViewModel. The view type chosen in
 * GetItemViewTypeForCell decides which holder OnCreateViewHolderForCell inflates, and
 * OnBindViewHolderForCell casts to that same holder type. When there is no data, every row uses
 * the no-data layout. Binding the last row asks the view model for the next page.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;
using System;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview
{
	public class WeekOverviewTabletListAdapter : CustomViews.RecycleViewSectionAdapter
	{
		private ComeGoEmployeeWeekOverviewTabletViewModel _weekOverviewVM;
		private const int HEADER_CELL = 0;
		private const int TABLET_CELL = 1;
		private const int NO_DATA_CELL_VIEW_TYPE = 2;
		private readonly Utils.HandlingStressClickHelper _stressClickHelper = new Utils.HandlingStressClickHelper();

		public WeekOverviewTabletListAdapter(ComeGoEmployeeWeekOverviewTabletViewModel weekOverviewVM)
		{
			_weekOverviewVM = weekOverviewVM;
		}

		public override int ItemsInSectionCount(int section)
		{
			return _weekOverviewVM.ShownChildrenCountTablet;
		}

		public override int SectionCount()
		{
			return 1;
		}

		protected override void OnBindViewHolderForCell(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, IndexPath indexPath)
		{
			// A no-data holder gets its label when it is created, so there is nothing to bind
			// here.
			if (holder is NoDataWeekOverviewItemViewHolder)
			{
				return;
			}
			// The header takes row 0, so child rows shift by one: row 3 binds view model item 2.
			// These casts depend on GetItemViewTypeForCell choosing the header type only for row
			// 0.
			if (indexPath.Row == 0)
			{
				var headerHolder = (TabletWeekOverviewHeaderItemViewHolder)holder;
				_weekOverviewVM.GetCell(indexPath.Row, headerHolder);
			}
			else
			{
				var tabletHolder = (TabletWeekOverviewItemViewHolder)holder;
				_weekOverviewVM.GetCell(indexPath.Row - 1, tabletHolder);
			}

			//init paginate
			if (indexPath.Row == (_weekOverviewVM?.ShownChildrenCountTablet ?? 0) - 1)
			{
				_stressClickHelper.Run(async () => await _weekOverviewVM.LoadNextPage());
			}
		}

		protected override void OnBindViewHolderForSection(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int section)
		{

		}

		protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolderForCell(Android.Views.ViewGroup parent, int viewType)
		{

			switch (viewType)
			{
				case NO_DATA_CELL_VIEW_TYPE:
					var viewHolder = new NoDataWeekOverviewItemViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ComeGo_StaffWeekOverview_CustomNoDataItemView, parent, false));
					// The label is set only at creation, so a recycled no-data holder keeps the
					// label it had when it was created.
					viewHolder.SetNoDataLabel(_weekOverviewVM.NoDataLabel);
					return viewHolder;
				case HEADER_CELL:
					return new TabletWeekOverviewHeaderItemViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ComeGo_StaffWeekOverview_CustomListItemHeaderView, parent, false));
				case TABLET_CELL:
					return new TabletWeekOverviewItemViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ComeGo_StaffWeekOverview_CustomListItemView, parent, false));
				default:
					return default;
			}
		}

		protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolderForSection(Android.Views.ViewGroup parent, int viewType)
		{
			var layoutParams = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.MatchParent, Utils.MeasureUnitUtils.ConvertDpToPixels(2));
			return new CustomViews.EmptyViewHolder(new Android.Views.View(parent.Context)
			{
				LayoutParameters = layoutParams
			});
		}

		public override int GetItemViewTypeForCell(IndexPath position)
		{
			// The no-data check comes first, so it wins over the header at row 0. A null view
			// model counts as no data.
			if (_weekOverviewVM?.NoDataToShow ?? true)
			{
				return NO_DATA_CELL_VIEW_TYPE;
			}
			if (position.Row == 0)
			{
				return HEADER_CELL;
			}
			return TABLET_CELL;
		}
	}
}
