/*
 * Feeds the phone week overview list as one section of ShownChildrenCount rows from
 * ComeGoEmployeeWeekOverviewPhoneViewModel. When the view model reports no data, or is null, every
 * row uses the no-data layout and label. Otherwise the view model fills each row through GetCell.
 * Binding the last row starts loading the next page, and the section header is a thin blank
 * spacer.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;
using System;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview
{
   public class WeekOverviewPhoneListAdapter : CustomViews.RecycleViewSectionAdapter
	{
		private readonly ComeGoEmployeeWeekOverviewPhoneViewModel _weekOverviewVm;
		private const int NO_DATA_CELL_VIEW_TYPE = 0;
		private const int NORMAL_DATA_CELL_VIEW_TYPE = 1;
		/// <summary>
		/// Wraps the next-page loads that OnBindViewHolderForCell starts.
		/// </summary>
		private readonly Utils.HandlingStressClickHelper _stressClickHelper = new Utils.HandlingStressClickHelper();

		public WeekOverviewPhoneListAdapter(ComeGoEmployeeWeekOverviewPhoneViewModel weekOverviewVm)
		{
			_weekOverviewVm = weekOverviewVm;
		}

		public override int ItemsInSectionCount(int section)
		{
			return _weekOverviewVm?.ShownChildrenCount ?? 0;
		}

		public override int SectionCount()
		{
			return 1;
		}

		public override int GetItemViewTypeForCell(IndexPath position)
		{
			// A null view model is treated as having no data.
			if (_weekOverviewVm?.NoDataToShow ?? true)
			{
				return NO_DATA_CELL_VIEW_TYPE;
			}
			return NORMAL_DATA_CELL_VIEW_TYPE;
		}

		protected override void OnBindViewHolderForCell(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, IndexPath indexPath)
		{
			if (_weekOverviewVm?.NoDataToShow ?? true)
			{
				(holder as NoDataWeekOverviewItemViewHolder)?.SetNoDataLabel((_weekOverviewVm as ComeGoEmployeeWeekOverviewViewmodel)?.NoDataLabel ?? String.Empty);
				return;
			}
			if (holder is PhoneWeekOverviewItemViewHolder weekOverviewHolder)
			{
				_weekOverviewVm?.GetCell(indexPath.Row, weekOverviewHolder);
				//init paginate
				if (indexPath.Row == (_weekOverviewVm?.ShownChildrenCount ?? 0) - 1)
				{
					_stressClickHelper.Run(async () => await ((_weekOverviewVm as ComeGoEmployeeWeekOverviewViewmodel)?.LoadNextPage() ?? System.Threading.Tasks.Task.CompletedTask));
				}
			}
		}

		protected override void OnBindViewHolderForSection(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int section)
		{
			
		}

		protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolderForCell(Android.Views.ViewGroup parent, int viewType)
		{
			if (viewType == NO_DATA_CELL_VIEW_TYPE)
			{
				return new NoDataWeekOverviewItemViewHolder(Android.Views.LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.ComeGo_StaffWeekOverview_CustomNoDataItemView, parent, false));
			}
			else
			{
				return new PhoneWeekOverviewItemViewHolder(Android.Views.LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.ComeGo_StaffWeekOverview_CustomListItemView, parent, false));
			}
		}

		protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolderForSection(Android.Views.ViewGroup parent, int viewType)
		{
			// A blank, full-width view 2dp high takes the place of a section header.
			var layoutParams = new Android.Widget.LinearLayout.LayoutParams(Android.Widget.LinearLayout.LayoutParams.MatchParent, Utils.MeasureUnitUtils.ConvertDpToPixels(2));
			return new CustomViews.EmptyViewHolder(new Android.Views.View(parent.Context)
			{
				LayoutParameters = layoutParams
			});
		}
	}
}
