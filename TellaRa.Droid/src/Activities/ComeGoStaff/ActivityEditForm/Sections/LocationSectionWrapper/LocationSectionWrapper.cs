/*
 * Runs the location section of the activity edit form. It resolves the header and grid views from
 * the activity, registers itself as presenter on the page view model's location data, and fills
 * the grid through a LocationSelectionAdapter. InitControls must precede BindData and
 * OnViewResized, because both use the adapter or RecyclerView that it creates. BindData loads
 * locations asynchronously and then refreshes the grid.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Location;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using TellaRa.ViewModels.ComeGo.ActivityList;
using View = Android.Views.View;
using Orientation = Android.Content.Res.Orientation;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.LocationSectionWrapper
{
    using Configuration = Android.Content.Res.Configuration;
	public class LocationSectionWrapper : ContentSectionWrapper, IComeGoActivityEditFormLocationPresenter
	{
		/// <summary>
		/// Evaluated on each access, so it always returns the current Location from EditableData.
		/// </summary>
		public ComeGoActivityEditFormLocationData LocationData => 
			Activity.PageViewModel.EditableData.Location;

		private ViewGroup _containerView;
		public override ViewGroup ContainerView => _containerView;

		private TextView _headerContainerLabel;
        public override TextView HeaderContainerLabel => _headerContainerLabel;

        private LocationSelectionAdapter _locationSelectionAdapter;
		private RecyclerView _locationSelectionView;

		public LocationSectionWrapper(ComeGoActivityEditFormActivity activity) : base(activity)
		{
		}

		public override void InitControls()
		{
			var act = Activity;
			
			_containerView = act.FindViewById<ViewGroup>(Resource.Id.location_content);
			_headerContainerLabel = act.FindViewById<TextView>(Resource.Id.location_header_title);
			_locationSelectionView = act.FindViewById<RecyclerView>(Resource.Id.location_selection_recycler_view);
			// Registers this wrapper with the location data before the adapter is created and the
			// title is set.
			LocationData.SetPresenter(this);
			HeaderContainerLabel.Text = ComeGoActivityEditFormLocationData.SECTION_TITLE;
			_locationSelectionAdapter = new LocationSelectionAdapter(this);
			_locationSelectionView.SetAdapter(_locationSelectionAdapter);
			// Turns off nested scrolling for the grid RecyclerView.
			_locationSelectionView.NestedScrollingEnabled = false;
			SetLayoutManagerOnOrientation(Activity.Resources.Configuration.Orientation);
		}

		public override void OnViewResized(Configuration config)
		{
			base.OnViewResized(config);
			SetLayoutManagerOnOrientation(config.Orientation);
		}
		
		private void SetLayoutManagerOnOrientation(Orientation orientation)
		{
			// Portrait uses 2 columns, while landscape or any other orientation uses 3. A new
			// GridLayoutManager replaces the previous one each time.
			var spanCount = orientation == Orientation.Portrait ? 2 : 3;
			_locationSelectionView.SetLayoutManager(new GridLayoutManager(Activity, spanCount));
		}

		/// <summary>
		/// Declared async void, so the caller continues as soon as the fetch starts; the grid
		/// updates only when it completes.
		/// </summary>
		public override async void BindData()
		{
			base.BindData();
			
			await _locationSelectionAdapter.BoundData();
			// Required because BoundData only replaces the adapter's array; without it, the
			// RecyclerView keeps the old item count.
			_locationSelectionAdapter.NotifyDataSetChanged();
		}
	}
}
