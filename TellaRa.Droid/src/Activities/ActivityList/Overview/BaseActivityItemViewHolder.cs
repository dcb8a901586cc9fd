/*
 * Shared binding for one child row of the activity list, on phone or tablet; subclasses only
 * supply the concrete views through the abstract properties. BindData first fills the picture,
 * name, status and icons from a ChildActivityItemViewModel. It then builds the sub-cell of past
 * and future activity texts, applies accessibility, and finally applies the expand/collapse state.
 * The adapter calls BindData on every bind, ExpandOrCollapseActivityView after toggling the view
 * model, and SetSelected when only the edit-mode selection changes. Because holders are recycled,
 * each bind resets every view it touches, including removing activity rows added earlier.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.ComeGo;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.ComeGo.ActivityList;
using TellaRa.Services.Singleton;
using TellaRa.Views.ImageAbbreviation;

namespace TellaRa.Droid.Activities.ActivityList.Overview
{
    public abstract class BaseActivityItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Assigned by BindData. The adapter's click handlers read it when a click fires, so they
        /// act on the child currently bound to this holder.
        /// </summary>
        public ChildActivityItemViewModel ViewModel { get; protected set; }

        protected bool SubCellIsShown = false;

        public abstract AulaImageAbbreviation ProfilePicture { get; }
        public abstract LinearLayout ItemOverview { get; }
        protected abstract TextView ProfileNameTextField { get; }
        protected abstract TextView ProfileStatusTextField { get; }
        protected abstract AulaCheckbox AulaCheckbox { get; }
        protected abstract ImageView StatusImageView { get; }
        protected abstract ImageView HighlightedActivityDotIcon { get; }
        protected abstract ImageView EmphasizedIv { get; }
        protected abstract ImageView ActivityListSubCellArrowImageView { get; }
        public abstract LinearLayout FutureActivityListSubCellLinearLayout { get; }
        public abstract LinearLayout PastActivityListSubCellLinearLayout { get; }
        protected abstract LinearLayout ActivityListSubCellHighlightedStatusLinearLayout { get; }
        protected abstract TextView ActivityListHighlightedFutureStatusTextView { get; }
        protected abstract TextView ActivityListHighlightedPastStatusTextView { get; }
        public abstract ImageView ActivityNoteIv { get; }
        public abstract LinearLayout ActivityListSubCellLayout { get; }


        public BaseActivityItemViewHolder(View itemView) : base(itemView)
        {
        }

        /// <summary>
        /// Settings that do not depend on data, so subclasses call it once from their constructor
        /// after all views are found.
        /// </summary>
        protected void SetStaticAccessibility()
        {
            AulaCheckbox.ImportantForAccessibility = Android.Views.ImportantForAccessibility.Yes;
            ActivityNoteIv.ContentDescription =ChildActivityItemViewModel.ACCESS_NOTE;
            ActivityListSubCellLayout.Focusable = false;
        }

        /// <summary>
        /// Order matters. ViewModel is assigned first because every later step reads it.
        /// ExpandOrCollapseActivityView runs after BindDataForActivityListView, so when
        /// ShouldOnlyShowDetail is false its visibility for the highlighted status layout replaces
        /// the Gone set there.
        /// </summary>
        public void BindData(ChildActivityItemViewModel vm, Context context, bool isEditMode = false, bool isSelected = false)
        {
            ViewModel = vm;

            ProfilePicture.Style = ProfilePictureStyle.Rounded;
            ProfilePicture.SetProfileImageOrInitials(ViewModel.ProfilePicture);
            ProfilePicture.InterceptClicks = true;
            ProfileNameTextField.Text = ViewModel.NameAndMetadataText;
            AndroidHtmlUtils.BoldSubStrings(ProfileNameTextField, ViewModel.Name);
            ProfileStatusTextField.Text = ViewModel.StatusString;

            AulaCheckbox.Visibility = isEditMode ? ViewStates.Visible : ViewStates.Gone;

            AulaCheckbox.Enable = false;
            AulaCheckbox.IsSelected = isSelected;
            ItemOverview.Selected = isSelected;

            StatusImageView.Visibility = ViewStates.Visible;
            // Outside edit mode, the emphasis and note icons follow the view model; in edit mode
            // both are hidden.
            EmphasizedIv.Visibility = ((ViewModel.IsEmphasized) && !isEditMode) ? ViewStates.Visible :  ViewStates.Gone;
            ActivityNoteIv.Visibility = ((ViewModel.HasComment) && !isEditMode) ? ViewStates.Visible : ViewStates.Gone;
            ProfilePicture.ContentDescription = ViewModel.NameAndMetadataText + " " + ChildActivityItemViewModel.ACCESS_PROFILE_PICTURE;
         

            ComeGoActivityListStatusHelper.SetActivityListImageResource(StatusImageView, vm.PresenceState, context, vm.LocationSymbol);

            var defaultTextColor = context.Resources.GetColor(Resource.Color.common_mid_navy_blue, context.Theme);
            ItemView.SetBackgroundColor(context.Resources.GetColor(Resource.Color.common_white, context.Theme));

            ProfileNameTextField.SetTextColor(defaultTextColor);
            ProfileStatusTextField.SetTextColor(defaultTextColor);
            ActivityListSubCellArrowImageView.SetImageResource(Resource.Drawable.ic_arrow_down);

            BindDataForActivityListView();

            ActivityNoteIv.SetColorFilter(defaultTextColor);

            SetDynamicAccessibility(isEditMode, isSelected);

            ExpandOrCollapseActivityView();

            // Final background: white when IsPresence is true, otherwise the activity tag cell
            // color. This replaces the white set earlier in the method.
            var backgroundColor = context.Resources.GetColor(vm.IsPresence ? Resource.Color.common_white : Resource.Color.activity_tag_cell_background, context.Theme);
            ItemView.SetBackgroundColor(backgroundColor);


        }

        /// <summary>
        /// When no activities view is needed, the sub-cell is hidden. On tablets it is made
        /// Invisible, so it keeps its space in the row; on phones it is made Gone, so the row
        /// shrinks.
        /// </summary>
        private void BindDataForActivityListView()
        {
            if (!ViewModel.ShouldShowActivitiesView)
            {
                ActivityListSubCellLayout.Visibility =
                    DeviceManager.Instance.IsTablet
                        ? ViewStates.Invisible
                        : ViewStates.Gone;
                return;
            }

            SetActivityListViewVisibility();

            // Emphasized children get coral for the highlighted future status text and its dot;
            // all other children get mid navy blue.
            var statusColor = ItemView.Resources.GetColor(ViewModel.IsEmphasized ? Resource.Color.common_coral : Resource.Color.common_mid_navy_blue, ItemView.Context.Theme);
            ActivityListHighlightedFutureStatusTextView.SetTextColor(statusColor);
            HighlightedActivityDotIcon.SetColorFilter(statusColor);

            ActivityListHighlightedFutureStatusTextView.Text = ViewModel.HighlightedFutureActivity?.StatusString;
            ActivityListHighlightedPastStatusTextView.Text = ViewModel.HighlightedPastActivity?.StatusString;

            // Cleared first because a recycled holder still contains the rows built for its
            // previous child. Without this, the lists would grow on every bind.
            PastActivityListSubCellLinearLayout.RemoveAllViews();
            FutureActivityListSubCellLinearLayout.RemoveAllViews();

            foreach (var futureActivityStatus in ViewModel.ViewableFutureActivityText)
            {
                CreateFutureActivityStatusView(futureActivityStatus);
            }

            foreach (var pastActivityStatus in ViewModel.ViewablePastActivityText)
            {
                CreatePastActivityStatusView(pastActivityStatus);
            }
        }

        /// <summary>
        /// Base visibility rule, run only when the activities view is shown. With
        /// ShouldOnlyShowDetail, the highlighted status is shown and the arrow is made Invisible,
        /// keeping its space. Otherwise the status is hidden and the arrow is shown. The dot
        /// appears only when there is at least one future activity.
        /// </summary>
        protected virtual void SetActivityListViewVisibility()
        {
            ActivityListSubCellHighlightedStatusLinearLayout.Visibility =  ViewModel.ShouldOnlyShowDetail
                    ? ViewStates.Visible
                    : ViewStates.Gone;
            ActivityListSubCellArrowImageView.Visibility = ViewModel.ShouldOnlyShowDetail
                ? ViewStates.Invisible
                : ViewStates.Visible;
            ActivityListSubCellLayout.Visibility = ViewStates.Visible;

            HighlightedActivityDotIcon.Visibility = ViewModel.FutureActivities.Any() ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Adds one past activity text to the past list in dark grey. The local named id holds a
        /// resolved color. The row is inflated against the list so its layout parameters fit, and
        /// is attached only by the final AddView.
        /// </summary>
        private void CreatePastActivityStatusView(string text)
        {
            var id = ItemView.Context.Resources.GetColor(Resource.Color.common_dark_grey_5, ItemView.Context.Theme);

            var view = LayoutInflater.From(ItemView.Context).Inflate(Resource.Layout.item_overview_sub_cell_item,
                PastActivityListSubCellLinearLayout, false);
            var text_view = view.FindViewById<TextView>(Resource.Id.item_overview_sub_cell_item);
            text_view.Text = text;
            text_view.SetTextColor(id);
            PastActivityListSubCellLinearLayout.AddView(view);
        }

        /// <summary>
        /// Same as the past variant, but for future activity texts, drawn in dark grayish blue into
        /// the future list.
        /// </summary>
        private void CreateFutureActivityStatusView(string text)
        {
            var id = ItemView.Context.Resources.GetColor(Resource.Color.common_dark_grayish_blue, ItemView.Context.Theme);

            var view = LayoutInflater.From(ItemView.Context).Inflate(Resource.Layout.item_overview_sub_cell_item,
                FutureActivityListSubCellLinearLayout, false);
            var text_view = view.FindViewById<TextView>(Resource.Id.item_overview_sub_cell_item);
            text_view.Text = text;
            text_view.SetTextColor(id);
            FutureActivityListSubCellLinearLayout.AddView(view);
        }

        /// <summary>
        /// Returns at once when ShouldOnlyShowDetail is set. Otherwise it shows the highlighted
        /// status, shows or hides both activity lists together according to IsShown, and points the
        /// arrow up when open and down when closed. The adapter calls it right after
        /// ViewModel.Toggle, so it reads the already-toggled state.
        /// </summary>
        public void ExpandOrCollapseActivityView()
        {
            if (ViewModel.ShouldOnlyShowDetail) { return; }
            ActivityListSubCellHighlightedStatusLinearLayout.Visibility = ViewStates.Visible;
            if (ViewModel.IsShown)
            {
                PastActivityListSubCellLinearLayout.Visibility = ViewStates.Visible;
                FutureActivityListSubCellLinearLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                PastActivityListSubCellLinearLayout.Visibility = ViewStates.Gone;
                FutureActivityListSubCellLinearLayout.Visibility = ViewStates.Gone;
            }
            var resource = ViewModel.IsShown ? Resource.Drawable.ic_arrow_up : Resource.Drawable.ic_arrow_down;
         
            ActivityListSubCellArrowImageView.SetImageResource(resource);
        }

        /// <summary>
        /// In edit mode, the row, name and status are removed from accessibility. The checkbox then
        /// carries one description made of name, status, highlighted future status and all future
        /// texts joined by newlines; two future texts, for example, end up as two lines. Outside
        /// edit mode, those views are restored, the same text moves to the name field, and the
        /// checkbox description is cleared.
        /// </summary>
        private void SetDynamicAccessibility(bool isEditMode, bool isSelected)
        {
            var futureStatus = String.Join("\n", ViewModel.ViewableFutureActivityText);
            if (isEditMode)
            {
                ItemView.ImportantForAccessibility = ImportantForAccessibility.No;
                ProfileNameTextField.ImportantForAccessibility = ImportantForAccessibility.No;
                ProfileStatusTextField.ImportantForAccessibility = ImportantForAccessibility.No;
                AulaCheckbox.ContentDescription = $"{ViewModel.NameAndMetadataText} {ViewModel.StatusString} {ViewModel.HighlightedFutureActivity?.StatusString} {futureStatus}" ;
             
                return;
            }

            ItemView.ImportantForAccessibility = ImportantForAccessibility.Yes;
            ProfileNameTextField.ImportantForAccessibility = ImportantForAccessibility.Yes;
            ProfileStatusTextField.ImportantForAccessibility = ImportantForAccessibility.Yes;

            AulaCheckbox.ContentDescription = "";
            ProfileNameTextField.ContentDescription = $"{ViewModel.NameAndMetadataText} {ViewModel.StatusString} {ViewModel.HighlightedFutureActivity?.StatusString} {futureStatus}" ;
          
        }

        /// <summary>
        /// Updates selection without a full rebind. It always applies the edit-mode accessibility,
        /// which matches rows bound in edit mode.
        /// </summary>
        internal void SetSelected(bool isSelected)
        {
            AulaCheckbox.IsSelected = isSelected;
            ItemOverview.Selected = isSelected;
            SetDynamicAccessibility(true, isSelected);
        }
    }
}
