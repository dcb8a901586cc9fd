/*
 * Runs the out-of-school section of the activity edit form. It resolves its views from the
 * activity, registers itself as presenter on the page view model's out-of-school data, and shows a
 * grid of activity types through an OutOfSchoolSelectionAdapter. InitControls must run before
 * BindData and OnViewResized, because those use the adapter and RecyclerView that it creates.
 * BindData fetches the types asynchronously and then redraws the grid. The column count follows
 * orientation, both at start-up and on resize.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.OutOfSchool;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using View = Android.Views.View;
using Orientation = Android.Content.Res.Orientation;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.OutOfSchoolSectionWrapper
{
    using Configuration = Android.Content.Res.Configuration;
	public class OutOfSchoolSectionWrapper : ContentSectionWrapper, IComeGoActivityEditFormOutOfSchoolPresenter
	{
		/// <summary>
		/// Evaluated on each access, so it always returns the current OutOfSchoolActivity from
		/// EditableData.
		/// </summary>
		public ComeGoActivityEditFormOutOfSchoolActivityTypeData OutOfSchoolTypeData => 
			Activity.PageViewModel.EditableData.OutOfSchoolActivity;

		private ViewGroup _containerView;
		public override ViewGroup ContainerView => _containerView;

		private TextView _headerContainerLabel;
		public override TextView HeaderContainerLabel => _headerContainerLabel;
		
		private OutOfSchoolSelectionAdapter _outOfSchoolSelectionAdapter;
		private RecyclerView _outOfSchoolSelectionView; 

		public OutOfSchoolSectionWrapper(ComeGoActivityEditFormActivity activity) : base(activity)
		{
		}

		public override void InitControls()
		{
			var act = Activity;
			
			_containerView = act.FindViewById<ViewGroup>(Resource.Id.out_of_school_content);
			_headerContainerLabel = act.FindViewById<TextView>(Resource.Id.out_of_school_header_title);
			_outOfSchoolSelectionView = act.FindViewById<RecyclerView>(Resource.Id.out_of_school_selection_recycler_view);
			
			OutOfSchoolTypeData.SetPresenter(this);

			HeaderContainerLabel.Text = ComeGoActivityEditFormOutOfSchoolActivityTypeData.SECTION_TITLE;
			// Accessibility services read ContentDescription instead of the visible text; here it
			// is the section title in lower case, using the current culture.
			HeaderContainerLabel.ContentDescription = ComeGoActivityEditFormOutOfSchoolActivityTypeData.SECTION_TITLE.ToLower();
			
			_outOfSchoolSelectionView.NestedScrollingEnabled = false;
			// The adapter starts empty, so the grid shows nothing until BindData loads its data.
			_outOfSchoolSelectionAdapter = new OutOfSchoolSelectionAdapter(this);
			_outOfSchoolSelectionView.SetAdapter(_outOfSchoolSelectionAdapter);
			
			SetLayoutManagerOnOrientation(Activity.Resources.Configuration.Orientation);
		}

		public override void OnViewResized(Configuration config)
		{
			base.OnViewResized(config);
			SetLayoutManagerOnOrientation(config.Orientation);
		}
		
		private void SetLayoutManagerOnOrientation(Orientation orientation)
		{
			// Portrait uses 2 columns, while landscape or any other orientation uses 3, and a new
			// GridLayoutManager is created on each call.
			var spanCount = orientation == Orientation.Portrait ? 2 : 3;
			_outOfSchoolSelectionView.SetLayoutManager(new GridLayoutManager(Activity, spanCount));
		}

		/// <summary>
		/// Declared async void, so callers cannot await it. The adapter is notified only after the
		/// data arrives, because BoundData only swaps the array.
		/// </summary>
		public override async void BindData()
		{
			base.BindData();
			
			await _outOfSchoolSelectionAdapter.BoundData();
			_outOfSchoolSelectionAdapter.NotifyDataSetChanged();
		}
	}
}
