/*
 * Tablet row for the activity list. It looks up the views of the tablet item layout and exposes
 * them through the abstract view properties of BaseActivityItemViewHolder, which does all the data
 * binding. It differs from the phone row in one way: it has a second highlighted-status layout for
 * the past activity, and it shows or hides that layout on top of the base visibility rule. The
 * constructor must finish every lookup before SetStaticAccessibility runs, because that method
 * reads the checkbox, the note icon and the sub-cell layout.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.ComeGo.ActivityList;

namespace TellaRa.Droid.Activities.ActivityList.Overview
{
    public class ActivityItemTabletViewHolder : BaseActivityItemViewHolder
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
        /// <summary>
        /// Tablet-only layout for the highlighted past status. It is not part of the base contract,
        /// so only the override of SetActivityListViewVisibility below changes its visibility.
        /// </summary>
        public LinearLayout ActivityListSubCellHighlightedPastStatusLinearLayout { get; set; }
        protected override TextView ActivityListHighlightedFutureStatusTextView { get; }
        protected override TextView ActivityListHighlightedPastStatusTextView { get; }
        public override ImageView ActivityNoteIv { get; }
        public override LinearLayout ActivityListSubCellLayout { get; }
        /// <summary>
        /// Each lookup resolves an id in the inflated tablet layout. If an id is missing, its
        /// property stays null, and the base-class code that dereferences it fails during binding.
        /// </summary>
        public ActivityItemTabletViewHolder(View itemView) : base(itemView)
        {
            ProfilePicture = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.layout_profile_picture);
            ProfileNameTextField = itemView.FindViewById<TextView>(Resource.Id.name_text_field);
            ProfileStatusTextField = itemView.FindViewById<TextView>(Resource.Id.status_text_field);
            ActivityNoteIv = itemView.FindViewById<ImageView>(Resource.Id.activity_note_iv);
            StatusImageView = itemView.FindViewById<ImageView>(Resource.Id.status_icon);
            AulaCheckbox = itemView.FindViewById<AulaCheckbox>(Resource.Id.aula_checkbox);
            EmphasizedIv = itemView.FindViewById<ImageView>(Resource.Id.emphasized_icon);
            ItemOverview = itemView.FindViewById<LinearLayout>(Resource.Id.item_overview_layout);
            PastActivityListSubCellLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_past_linear_layout);
            FutureActivityListSubCellLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_future_linear_layout);
            ActivityListSubCellArrowImageView = itemView.FindViewById<ImageView>(Resource.Id.activity_list_sub_cell_arrow);
            ActivityListSubCellLayout = itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_layout);
            ActivityListSubCellHighlightedStatusLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_status_linear_layout);
            ActivityListSubCellHighlightedPastStatusLinearLayout = itemView.FindViewById<LinearLayout>(Resource.Id.activity_list_sub_cell_past_status_linear_layout);
            ActivityListHighlightedFutureStatusTextView = itemView.FindViewById<TextView>(Resource.Id.activity_list_sub_cell_status);
            ActivityListHighlightedPastStatusTextView = itemView.FindViewById<TextView>(Resource.Id.activity_list_past_sub_cell_status);
            HighlightedActivityDotIcon = itemView.FindViewById<ImageView>(Resource.Id.activity_list_sub_cell_dot_icon);
            // Called last because it sets properties on AulaCheckbox, ActivityNoteIv and
            // ActivityListSubCellLayout, which only exist once the lookups above have run.
            SetStaticAccessibility();
        }

        /// <summary>
        /// Applies the base rules first, then shows the past-status layout only when the row has a
        /// highlighted past activity; a child with no past highlight gets it set to Gone. The base
        /// class calls this only when ShouldShowActivitiesView is true, so in the other case this
        /// layout is not updated here.
        /// </summary>
        protected override void SetActivityListViewVisibility()
        {
            base.SetActivityListViewVisibility();
            ActivityListSubCellHighlightedPastStatusLinearLayout.Visibility = ViewModel.HighlightedPastActivity != null
                ? ViewStates.Visible
                : ViewStates.Gone;
        }
    }
}
