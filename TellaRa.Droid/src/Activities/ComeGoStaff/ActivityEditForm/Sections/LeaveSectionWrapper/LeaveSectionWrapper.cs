/*
 * Runs the leave section of the activity edit form. It looks up its views from the hosting
 * activity and fills a grid of leave types through a LeaveTypeSelectionAdapter. It also runs an
 * add-vacation form with two linked date pickers, a description editor and cancel and save
 * buttons. InitControls must run first, because BindData and OnViewResized use the adapter and
 * RecyclerView that it creates. It registers itself as presenter on the leave data in the page
 * view model. BindData loads the leave types asynchronously, then copies the stored vacation dates
 * into the pickers.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.LeaveType;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using View = Android.Views.View;
using Orientation = Android.Content.Res.Orientation;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.LeaveSectionWrapper
{
    using Configuration = Android.Content.Res.Configuration;
	public class LeaveSectionWrapper : ContentSectionWrapper, IComeGoActivityEditFormLeaveTypeDataPresenter
	{
		/// <summary>
		/// Read from the page view model on every access rather than cached, so it always reflects
		/// the current EditableData.
		/// </summary>
		public ComeGoActivityEditFormLeaveTypeData LeaveTypeData => 
			Activity.PageViewModel.EditableData.LeaveData;

		/// <summary>
		/// The overridden view properties return these fields, which stay null until InitControls
		/// assigns them.
		/// </summary>
		private ViewGroup _containerView;
		public override ViewGroup ContainerView => _containerView;

		private TextView _headerContainerLabel;
		public override TextView HeaderContainerLabel => _headerContainerLabel;
		
		/// <summary>
		/// All of the following views are resolved once in InitControls and used only after that
		/// call.
		/// </summary>
		private LeaveTypeSelectionAdapter _leaveTypeAdapter;
		private RecyclerView _leaveTypeSelectionView;
		private ViewGroup _addNewVacationContainerView;
		private TextView _addNewVacationFromTypeLabel;
		private DateTimePickerEditor _addNewVacationFromEditor;
		private TextView _addNewVacationToTypeLabel;
		private DateTimePickerEditor _addNewVacationToEditor;
		private TextView _addNewVacationDescriptionTitle;
		private CustomViews.Editor.AndroidAulaEditor _addNewVacationDescriptionEditor;
		private Button _addNewVacationCancelButton;
		private Button _addNewVacationSaveButton;

		public LeaveSectionWrapper(ComeGoActivityEditFormActivity activity) : base(activity)

		{
		}

		/// <summary>
		/// Every lookup searches the activity's inflated layout, so the content view must already
		/// be set. A missing id makes FindViewById return null, and the Text assignments below
		/// would then throw.
		/// </summary>
		public override void InitControls()
		{
			var act = Activity;

			_containerView = act.FindViewById<ViewGroup>(Resource.Id.leave_content);
			_headerContainerLabel = act.FindViewById<TextView>(Resource.Id.leave_header_title);
			_leaveTypeSelectionView = act.FindViewById<RecyclerView>(Resource.Id.leave_selection_recycler_view);
			_addNewVacationContainerView = act.FindViewById<ViewGroup>(Resource.Id.leave_add_new_vacation_content);
			_addNewVacationFromTypeLabel = act.FindViewById<TextView>(Resource.Id.leave_add_new_vacation_from_title);
			_addNewVacationFromEditor = act.FindViewById<DateTimePickerEditor>(Resource.Id.leave_add_new_vacation_from_editor);
			_addNewVacationToTypeLabel = act.FindViewById<TextView>(Resource.Id.leave_add_new_vacation_to_title);
			_addNewVacationToEditor = act.FindViewById<DateTimePickerEditor>(Resource.Id.leave_add_new_vacation_to_editor);
			_addNewVacationDescriptionTitle = act.FindViewById<TextView>(Resource.Id.leave_add_new_vacation_description_title);
			_addNewVacationDescriptionEditor = act.FindViewById<CustomViews.Editor.AndroidAulaEditor>(Resource.Id.leave_add_new_vacation_description_editor);
			_addNewVacationCancelButton = act.FindViewById<Button>(Resource.Id.leave_add_new_vacation_cancel_button);
			_addNewVacationSaveButton = act.FindViewById<Button>(Resource.Id.leave_add_new_vacation_save_button);
			_addNewVacationFromTypeLabel.Text = ComeGoActivityEditFormLeaveTypeData.VACATION_START_FROM_TITLE;
			_addNewVacationFromEditor.PickerType = DateTimePickerType.Date;
			// Both pickers get the VacationFrom stored at this moment as their minimum date. It is
			// read only once here, so later changes to VacationFrom do not move it.
			_addNewVacationFromEditor.MinimumDate = LeaveTypeData.AddVacation.VacationFrom;
			_addNewVacationToTypeLabel.Text = ComeGoActivityEditFormLeaveTypeData.VACATION_END_TITLE;
			_addNewVacationToEditor.PickerType = DateTimePickerType.Date;
			_addNewVacationToEditor.MinimumDate = LeaveTypeData.AddVacation.VacationFrom;
			// The two pickers reference each other: "from" is Smaller relative to "to", and "to"
			// is Greater relative to "from". Both editors must therefore be looked up before these
			// assignments.
			_addNewVacationFromEditor.RelatedDatePickerParams = new RelatedDatePickerParams[]
			{
				new() { ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller, RelatedDatePicker = _addNewVacationToEditor }
			};
			_addNewVacationToEditor.RelatedDatePickerParams = new RelatedDatePickerParams[]
			{
				new() { ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater, RelatedDatePicker = _addNewVacationFromEditor }
			};
			// Registers this wrapper as the presenter of the leave data, so the data can call this
			// wrapper's public presenter methods.
			LeaveTypeData.SetPresenter(this);
			HeaderContainerLabel.Text = ComeGoActivityEditFormLeaveTypeData.SECTION_TITLE;
			// The adapter reads LeaveTypeData back through this wrapper. It starts with an empty
			// array, so the grid shows no cells until BindData completes.
			_leaveTypeAdapter = new LeaveTypeSelectionAdapter(this);
			_leaveTypeSelectionView.SetAdapter(_leaveTypeAdapter);
			_leaveTypeSelectionView.NestedScrollingEnabled = false;
			// Picks the initial column count from the orientation the activity has at start-up.
			SetLayoutManagerOnOrientation(Activity.Resources.Configuration.Orientation);

			_addNewVacationDescriptionTitle.Text = ComeGoActivityEditFormLeaveTypeData.VACATION_DESCRIPTION_TITLE;
			_addNewVacationCancelButton.Text = ComeGoActivityEditFormLeaveTypeData.BUTTON_CANCEL;
			_addNewVacationSaveButton.Text = ComeGoActivityEditFormLeaveTypeData.BUTTON_SAVE;
			_addNewVacationCancelButton.Click += OnCancelVacationBtnClicked;
			_addNewVacationSaveButton.Click += OnSaveVacationBtnClicked;
		}

		/// <summary>
		/// On a configuration change the layout manager is replaced, so the column count follows
		/// the new orientation.
		/// </summary>
		public override void OnViewResized(Configuration config)
		{
			base.OnViewResized(config);
			SetLayoutManagerOnOrientation(config.Orientation);
		}
		
		private void SetLayoutManagerOnOrientation(Orientation orientation)
		{
			// Portrait gives 2 columns; landscape or any other orientation value gives 3. A fresh
			// GridLayoutManager is created on every call.
			var spanCount = orientation == Orientation.Portrait ? 2 : 3;
			_leaveTypeSelectionView.SetLayoutManager(new GridLayoutManager(Activity, spanCount));
		}
		
		/// <summary>
		/// Declared async void, so callers cannot await it. base.BindData runs synchronously, and
		/// control returns to the caller at the first await. The grid refresh and the date copy
		/// happen only after the leave types arrive.
		/// </summary>
		public override async void BindData()
		{
			base.BindData();

			await _leaveTypeAdapter.BoundData();
			// BoundData only swaps the adapter's array, so this notification is needed for the
			// RecyclerView to pick up the new count and cells.
			_leaveTypeAdapter.NotifyDataSetChanged();
			// The dates are copied only after the awaited load, so they reflect the model at that
			// later point.
			_addNewVacationFromEditor.DateTime = LeaveTypeData.AddVacation.VacationFrom;
			_addNewVacationToEditor.DateTime = LeaveTypeData.AddVacation.VacationTo;
		}

		public void ToggleVacationFormVisibility(bool isVisible)
		{
			// Gone removes the form from layout entirely, so the space it took collapses, unlike
			// Invisible.
			_addNewVacationContainerView.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Copies the current picker dates and description text from the views into AddVacation,
		/// overwriting what the model held. This is the view-to-model direction; BindData handles
		/// model-to-view.
		/// </summary>
		public void BindDataFromViewToModel()
		{
			LeaveTypeData.AddVacation.VacationFrom = _addNewVacationFromEditor.DateTime.Value;
			LeaveTypeData.AddVacation.VacationTo = _addNewVacationToEditor.DateTime.Value;
			LeaveTypeData.AddVacation.Comment = _addNewVacationDescriptionEditor.EditText.Text;
		}
		
		private void OnCancelVacationBtnClicked(object sender, EventArgs e)
		{
			// Clears the selection in the data, then redraws every cell, so no leave type still
			// shows as selected.
			LeaveTypeData.ResetSelectedData();
			_leaveTypeAdapter.NotifyDataSetChanged();
		}

		/// <summary>
		/// Event handlers must return void, hence async void. The upload is awaited, but nothing
		/// else runs after it here.
		/// </summary>
		private async void OnSaveVacationBtnClicked(object sender, EventArgs e)
		{
			await LeaveTypeData.UploadAddVacationData();
		}
	}
}
