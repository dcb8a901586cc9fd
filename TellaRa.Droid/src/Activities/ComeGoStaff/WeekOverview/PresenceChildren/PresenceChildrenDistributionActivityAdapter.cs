/*
 * Feeds a two-section RecyclerView from PresenceChildrenDistributionViewModel. Section 0 holds
 * overall summary rows and section 1 holds one row per presence interval. Both lists are taken
 * from the view model when the adapter is built. The base section adapter then asks for section
 * and row counts and calls the bind methods with an IndexPath of section and row. Rows in both
 * sections share one row layout and ContentViewHolder, and a visible header appears only above the
 * interval section.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;
using System;
using System.Collections.Generic;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview.PresenceChildren
{
	public class PresenceChildrenDistributionActivityAdapter : CustomViews.RecycleViewSectionAdapter
	{
		/// <summary>
		/// Section indexes. The value 0 is also the only cell view type OnCreateViewHolderForCell
		/// accepts.
		/// </summary>
		private const int OVERALL_SECTION = 0;
		private const int INTERVAL_SECTION = 1;
		private readonly PresenceChildrenDistributionViewModel _viewModel;
		private List<PresenceIntervalModel> _intervalItems;
		private List<OverallItemModel> _overallItems;

		public PresenceChildrenDistributionActivityAdapter(PresenceChildrenDistributionViewModel viewModel)
		{
			_viewModel = viewModel;
			GetLists();
		}

		private void GetLists()
		{
			_intervalItems = _viewModel.IntervalList;
			_overallItems = _viewModel.OverallList;
		}

		public override int SectionCount()
		{
			return 2;
		}

		/// <summary>
		/// A null list counts as an empty section with no rows. Any section number other than 0 or
		/// 1 throws.
		/// </summary>
		public override int ItemsInSectionCount(int section)
		{
			return section switch
			{
				OVERALL_SECTION => _overallItems?.Count ?? 0,
				INTERVAL_SECTION => _intervalItems?.Count ?? 0,
				_ => throw new ArgumentException("There is no valid section to handle"),
			};
		}

		/// <summary>
		/// Only view type 0 inflates the shared row layout; any other cell view type throws
		/// ArgumentException.
		/// </summary>
		protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolderForCell(Android.Views.ViewGroup parent, int viewType)
		{
			return viewType switch
			{
				OVERALL_SECTION => new ContentViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ComeGo_StaffWeekOverview_ChildrenPresenceDistribution_ListItem, parent, false)),
				_ => throw new ArgumentException("There is no valid section to handle"),
			};
		}

		protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolderForSection(Android.Views.ViewGroup parent, int viewType)
		{
			return new HeaderViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ComeGo_StaffWeekOverview_ChildrenPresenceDistribution_ListItemHeader, parent, false));
		}

		protected override void OnBindViewHolderForCell(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, IndexPath indexPath)
		{
			if (holder is ContentViewHolder contentViewHolder)
			{
				contentViewHolder.IndexPath = indexPath;
				// The separator line is first reset to visible because holders are recycled, then
				// hidden on the last row of each section. For example, with three intervals, rows
				// 0 and 1 keep the line and row 2 hides it.
				var lastItemBorder = contentViewHolder.ItemView.FindViewById<Android.Views.View>(Resource.Id.comego_staff_presence_children_borderline);
				lastItemBorder.Visibility = Android.Views.ViewStates.Visible;
				switch (indexPath.Section)
				{
					case OVERALL_SECTION:
						var overallItem = _overallItems[indexPath.Row];
						if (indexPath.Row == _overallItems.Count - 1)
						{
							lastItemBorder.Visibility = Android.Views.ViewStates.Gone;
						}
						contentViewHolder.SetDataForOverallItem(overallItem.LeftText, overallItem.RightText, overallItem.LeftTextAccessibility);
						break;

					case INTERVAL_SECTION:
						var intervalItem = _intervalItems[indexPath.Row];
						if (indexPath.Row == _intervalItems.Count - 1)
						{
							lastItemBorder.Visibility = Android.Views.ViewStates.Gone;
						}
						contentViewHolder.SetDataForIntervalItem(intervalItem);
						break;

					default:
						break;
				}
			}
			else
			{
				// Any holder that is not a ContentViewHolder throws.
				throw new ArgumentException("There is no valid section to handle");
			}
		}

		protected override void OnBindViewHolderForSection(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int section)
		{
			var headerHolder = (HeaderViewHolder)holder;

			// Header holders can be reused for either section, so each branch sets both visibility
			// and size. The overall header is hidden and given a 0×0 size so nothing shows above
			// the summary rows. The interval header gets full width and a 50dp height.
			if (section == OVERALL_SECTION)
            {
                headerHolder.ItemView.Visibility = Android.Views.ViewStates.Gone;
                headerHolder.ItemView.LayoutParameters = new RecyclerView.LayoutParams(0, 0);
			}
            else
            {
                var p = new RecyclerView.LayoutParams(RecyclerView.LayoutParams.MatchParent, (int)50f.GetPxFromDp(headerHolder.ItemView.Context));
                headerHolder.ItemView.Visibility = Android.Views.ViewStates.Visible;
                headerHolder.ItemView.LayoutParameters = p;
            }
			// The interval header text is set in both branches; on the collapsed overall header it
			// stays out of view.
			headerHolder.SetText(_viewModel.IntervalSectionHeaderText);
		}

		private class ContentViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
		{
			private readonly Android.Widget.TextView _tvLeftText;
			private readonly Android.Widget.TextView _tvRightText;
			public IndexPath IndexPath;

			public ContentViewHolder(Android.Views.View itemView) : base(itemView)
			{
				_tvLeftText = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.comego_staff_presence_children_listitem_titletext);
				_tvRightText = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.comego_staff_presence_children_listitem_contenttext);
			}

			public void SetDataForIntervalItem(PresenceIntervalModel interval)
			{
				// Both branches set the style because a recycled holder keeps the previous row's
				// typeface. Only the current interval is shown in bold.
				if (interval.IsCurrent)
				{
					_tvLeftText.SetTypeface(_tvLeftText.Typeface, TypefaceStyle.Bold);
					_tvRightText.SetTypeface(_tvRightText.Typeface, TypefaceStyle.Bold);
				}
				else
				{
					_tvLeftText.SetTypeface(_tvLeftText.Typeface, TypefaceStyle.Normal);
					_tvRightText.SetTypeface(_tvRightText.Typeface, TypefaceStyle.Normal);
				}

				// The start and end times are joined with " - ", and a null child count shows as
				// empty text.
				_tvLeftText.Text = $"{interval.StartTime} - {interval.EndTime}";
				_tvRightText.Text = interval.NumberOfChildren ?? "";
			}

			public void SetDataForOverallItem(string leftText, string rightText, string leftTextAccessibility)
			{
				_tvLeftText.Text = leftText ?? "";
				_tvRightText.Text = rightText ?? "";
				// Only the left text gets an accessibility description. Null inputs become empty
				// strings.
				_tvLeftText.ContentDescription = leftTextAccessibility ?? "";
			}
		}

		private class HeaderViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
		{
			private readonly Android.Widget.TextView _tvTextView;

			public HeaderViewHolder(Android.Views.View itemView) : base(itemView)
			{
				_tvTextView = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.comego_staff_presence_children_listitem_headeritem_text);
			}

			public void SetText(string text)
			{
				_tvTextView.Text = text;
			}
		}
	}
}
