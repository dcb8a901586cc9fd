/*
 * Phone row for the activity list. It maps the views of the phone item layout onto the abstract
 * view properties of BaseActivityItemViewHolder, which carries all binding, expand/collapse and
 * accessibility logic. Unlike the tablet row, it keeps the base visibility rules unchanged and has
 * no separate past-status layout. Its only work is the lookups, followed by
 * SetStaticAccessibility, which needs views those lookups assign.
 */
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.ComeGo.ActivityList;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Activities.ActivityList.Overview
{
    /// <summary>
    /// Created by ActivityListAdapter from the phone item layout. Each property is assigned once in
    /// the constructor; a recycled holder keeps its views and is only rebound with new data.
    /// </summary>
    public class ActivityItemViewHolder : BaseActivityItemViewHolder
    {
        public override AulaImageAbbreviation ProfilePicture { get; }
        public override LinearLayout ItemOverview { get; }
        protected override TextView ProfileNameTextField { get; }
        protected override TextView ProfileStatusTextField { get; }
        protected override AulaCheckbox AulaCheckbox { get; }
        protected override ImageView StatusImageView { get; }
        protected override ImageView HighlightedActivityDotIcon { get; }
        protected override ImageView EmphasizedIv { get; }
        protected override ImageView ActivityListSubCellArrowImageView { get; }

        public override LinearLayout FutureActivityListSubCellLinearLayout { get; }
        public override LinearLayout PastActivityListSubCellLinearLayout { get; }
        protected override LinearLayout ActivityListSubCellHighlightedStatusLinearLayout { get; }
        protected override TextView ActivityListHighlightedFutureStatusTextView { get; }
        protected override TextView ActivityListHighlightedPastStatusTextView { get; }
        public override ImageView ActivityNoteIv { get; }

        /// <summary>
        /// The tappable sub-cell area. The adapter attaches a click handler to it that toggles the
        /// row's expanded state.
        /// </summary>
        public override LinearLayout ActivityListSubCellLayout { get; }

        /// <summary>
        /// Every id must exist in the phone item layout. The property for a missing id stays null,
        /// and BindData or another base method would fail when it dereferences that property.
        /// </summary>
        public ActivityItemViewHolder(View itemView) : base(itemView)
        {
            ProfilePicture = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.layout_profile_picture);
            ProfileNameTextField = itemView.FindViewById<TextView>(Resource.Id.name_text_field);
            ProfileStatusTextField = itemView.FindViewById<TextView>(Resource.Id.status_text_field);
            ActivityNoteIv = itemView.FindViewById<ImageView>(Resource.Id.activity_note_iv);
            EmphasizedIv = itemView.FindViewById<ImageView>(Resource.Id.emphasized_icon);
            StatusImageView = itemView.FindViewById<ImageView>(Resource.Id.status_icon);
            AulaCheckbox = itemView.FindViewById<AulaCheckbox>(Resource.Id.aula_checkbox);
            ItemOverview = itemView.FindViewById<LinearLayout>(Resource.Id.item_overview_layout);
            PastActivityListSubCellLinearLayout =
                itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_past_linear_layout);
            FutureActivityListSubCellLinearLayout =
                itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_future_linear_layout);
            ActivityListSubCellArrowImageView =
                itemView.FindViewById<ImageView>(Resource.Id.activity_list_sub_cell_arrow);
            ActivityListSubCellLayout = itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_layout);
            ActivityListSubCellHighlightedStatusLinearLayout =
                itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_status_linear_layout);
            ActivityListHighlightedFutureStatusTextView =
                itemView.FindViewById<TextView>(Resource.Id.activity_list_sub_cell_status);
            ActivityListHighlightedPastStatusTextView =
                itemView.FindViewById<TextView>(Resource.Id.activity_list_past_sub_cell_status);
            HighlightedActivityDotIcon =
                itemView.FindViewById<ImageView>(Resource.Id.activity_list_sub_cell_dot_icon);
            // Must stay after the lookups. It sets accessibility on AulaCheckbox, the description
            // of ActivityNoteIv and the focusability of ActivityListSubCellLayout.
            SetStaticAccessibility();
        }
    }
}
