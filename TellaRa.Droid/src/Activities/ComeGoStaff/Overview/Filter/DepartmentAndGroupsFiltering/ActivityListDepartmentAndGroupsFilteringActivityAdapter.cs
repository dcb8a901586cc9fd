/*
 * Sectioned RecyclerView adapter with two fixed sections: departments in section 0, shown as radio
 * rows, and groups in section 1, shown as checkbox-image rows. The section number also serves as
 * the cell view type. BoundData must run before the list asks for counts, because the arrays are
 * null until then; the activity calls it in ReloadListView. A click maps the row's IndexPath back
 * to an array element and sends its DepartmentId or GroupId to the view model. The click handler
 * notifies nothing itself, so a change only becomes visible when the view model asks the activity
 * to reload.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group;

namespace TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.DepartmentAndGroupsFiltering
{
    public class ActivityListDepartmentAndGroupsFilteringActivityAdapter : RecycleViewSectionAdapter
    {
        /// <summary>
        /// Section indexes, reused as view-type codes for cells, so department cells have type 0
        /// and group cells type 1.
        /// </summary>
        private const int DEPARTMENT_SECTION = 0;
        private const int GROUP_SECTION = 1;

        /// <summary>
        /// Array references taken at the last BoundData call. They stay null before the first call,
        /// and ItemsInSectionCount would then throw.
        /// </summary>
        private FilteringDepartmentViewModel[] _departments;
        private FilteringGroupViewModel[] _groups;

        /// <summary>
        /// PageViewModel is read through the activity on every use, so the adapter always sees the
        /// activity's current field.
        /// </summary>
        private readonly ActivityListDepartmentAndGroupsFilteringActivity _activity;
        public ActivityListDepartmentAndGroupsFilteringActivityAdapter(ActivityListDepartmentAndGroupsFilteringActivity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// Takes fresh arrays from the view model. The caller must follow with a notify call for
        /// the list to redraw.
        /// </summary>
        public void BoundData()
        {
            _departments = _activity.PageViewModel.GetFilterDepartmentViewModel();
            _groups = _activity.PageViewModel.GetFilteringGroupViewModel();
        }

        public override int SectionCount()
        {
            // Always two sections, whatever the array lengths.
            return 2;
        }

        public override int ItemsInSectionCount(int section)
        {
            if (section == DEPARTMENT_SECTION)
            {
                return _departments.Length;
            }

            if (section == GROUP_SECTION)
            {
                return _groups.Length;
            }

            // Any section other than 0 or 1 throws, and the same rule holds in the other section
            // switches of this adapter.
            throw new ArgumentException("There is no valid section to handle");
        }

        /// <summary>
        /// The cell type is simply the section number: an IndexPath in section 1 gives type 1,
        /// which OnCreateViewHolderForCell turns into a group holder.
        /// </summary>
        public override int GetItemViewTypeForCell(IndexPath position)
        {
            if (position.Section == DEPARTMENT_SECTION)
            {
                return DEPARTMENT_SECTION;
            }

            if (position.Section == GROUP_SECTION)
            {
                return GROUP_SECTION;
            }

            throw new ArgumentException("There is no valid section to handle");

        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            if (viewType == DEPARTMENT_SECTION)
            {
                return CreateVewHolderForDepartment(parent);
            }

            if (viewType == GROUP_SECTION)
            {
                return CreateViewHolderForGroup(parent);
            }

            throw new ArgumentException("There is no valid section to handle");
        }

        /// <summary>
        /// The click delegate reads viewHolder.IndexPath when the click happens, not when the
        /// holder is created, so a recycled holder reports the row it was last bound to.
        /// </summary>
        private RecyclerView.ViewHolder CreateViewHolderForGroup(ViewGroup parent)
        {
            var view = LayoutInflater.From(parent.Context)
                                     .Inflate(Resource.Layout.ComeGo_Overview_Filtering_DepartmentAndGroupsFiltering_Group_CheckboxListItem,
                                              parent,
                                              false);
            var viewHolder = new FilteringGroupViewHolder(view);

            view.Click += delegate
            {
                OnItemClicked(viewHolder.IndexPath);
            };
            return viewHolder;
        }

        /// <summary>
        /// Same wiring as the group row, but with the department layout and holder.
        /// </summary>
        private RecyclerView.ViewHolder CreateVewHolderForDepartment(ViewGroup parent)
        {
            var view = LayoutInflater.From(parent.Context)
                                     .Inflate(Resource.Layout.ComeGo_Overview_Filtering_DepartmentAndGroupsFiltering_Department_CheckboxListItem,
                                              parent,
                                              false);
            var viewHolder = new FilteringDepartmentViewHolder(view);
            view.Click += delegate
            {
                OnItemClicked(viewHolder.IndexPath);
            };
            return viewHolder;
        }

        /// <summary>
        /// Row is used directly as an index into the cached arrays, so these must match what was
        /// last bound.
        /// </summary>
        private void OnItemClicked(IndexPath indexPath)
        {
            if (indexPath.Section == DEPARTMENT_SECTION)
            {
                // Departments are chosen with SelectDepartmentId, while groups are flipped with
                // ToggleSelectedGroup, matching the radio and checkbox looks.
                _activity.PageViewModel.SelectDepartmentId(_departments[indexPath.Row].DepartmentId);
                return;
            }

            if (indexPath.Section == GROUP_SECTION)
            {
                _activity.PageViewModel.ToggleSelectedGroup(_groups[indexPath.Row].GroupId);
                return;
            }

            throw new ArgumentException("There is no valid section to handle");
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            return new FilteringHeaderViewHolder(LayoutInflater.From(parent.Context)
                                                               .Inflate(Resource.Layout
                                                                                .ComeGo_Overview_Filtering_Section_Header,
                                                                        parent,
                                                                        false));
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // IndexPath is stored before the data is set, so the click delegate attached at
            // creation knows which row this holder now shows.
            if (holder is FilteringContentViewHolder viewHolder) viewHolder.IndexPath = indexPath;

            if (holder is FilteringDepartmentViewHolder departmentViewHolder)
            {
                FilteringDepartmentViewModel department = _departments[indexPath.Row];
                // The selected state is asked from the view model on each bind and is not kept in
                // the item or the holder.
                departmentViewHolder.SetData(department, _activity.PageViewModel.IsDepartmentSelecting(department.DepartmentId));
                return;
            }

            if (holder is FilteringGroupViewHolder groupViewHolder)
            {
                FilteringGroupViewModel group = _groups[indexPath.Row];
                groupViewHolder.SetData(group, _activity.PageViewModel.IsGroupSelecting(group.GroupId));

                return;
            }

            throw new ArgumentException("There is no valid section to handle");
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            // Unchecked cast: header holders come only from OnCreateViewHolderForSection, which
            // always creates FilteringHeaderViewHolder.
            var transactionHeaderHolder = (FilteringHeaderViewHolder)holder;
            if (section == DEPARTMENT_SECTION)
            {
                transactionHeaderHolder.SetText(DepartmentAndGroupFilteringPageViewModel.DEPARTMENT_TITLE_TEXT);
                return;
            }

            // Any section other than 0 gets the group title.
            transactionHeaderHolder.SetText(DepartmentAndGroupFilteringPageViewModel.GROUP_TITLE_TEXT);
        }

        /// <summary>
        /// Header row with a single text view filled per section.
        /// </summary>
        private class FilteringHeaderViewHolder : RecyclerView.ViewHolder
        {
            private readonly TextView _textView;

            /// <summary>
            /// Constructor for the runtime's JNI handle path, which skips the lookup, so _textView
            /// stays null if this constructor is used.
            /// </summary>
            public FilteringHeaderViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
                javaReference, transfer)
            {
            }

            public FilteringHeaderViewHolder(View itemView) : base(itemView)
            {
                _textView = itemView.FindViewById<TextView>(Resource.Id.tvText);
            }

            public void SetText(string text)
            {
                _textView.Text = text;
            }
        }

        /// <summary>
        /// Shared base for both cell holders. It only carries the IndexPath that
        /// OnBindViewHolderForCell writes and the click delegates read.
        /// </summary>
        private abstract class FilteringContentViewHolder : RecyclerView.ViewHolder
        {
            public IndexPath IndexPath;

            protected FilteringContentViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
                javaReference, transfer)
            {
            }

            protected FilteringContentViewHolder(View itemView) : base(itemView)
            {

            }


        }

        /// <summary>
        /// Department row: text plus radio button. The whole row's Selected state is set along with
        /// the radio's Checked state.
        /// </summary>
        private class FilteringDepartmentViewHolder : FilteringContentViewHolder
        {
            private readonly TextView _textView;
            private readonly RadioButton _radioButton;
            private View _view;

            public FilteringDepartmentViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
                javaReference, transfer)
            {
            }

            public FilteringDepartmentViewHolder(View itemView) : base(itemView)
            {
                _textView = itemView.FindViewById<TextView>(Resource.Id.tvText);
                _radioButton = itemView.FindViewById<RadioButton>(Resource.Id.radioButton);
                _view = itemView;
            }

            public void SetData(FilteringDepartmentViewModel department, bool isDepartmentSelecting)
            {
                _textView.Text = department.Text;
                _radioButton.Checked = isDepartmentSelecting;
                _view.Selected = isDepartmentSelecting;
                // The radio button is taken out of accessibility again on every bind.
                _radioButton.ImportantForAccessibility = ImportantForAccessibility.No;
            }
        }

        /// <summary>
        /// Group row: the checkbox is an image swapped between two icons rather than a real
        /// checkbox widget.
        /// </summary>
        private class FilteringGroupViewHolder : FilteringContentViewHolder
        {
            private readonly TextView _textView;
            private readonly ImageView _imageView;
            private View _view;
            public FilteringGroupViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
                javaReference, transfer)
            {
            }

            public FilteringGroupViewHolder(View itemView) : base(itemView)
            {
                _textView = itemView.FindViewById<TextView>(Resource.Id.tvText);
                _imageView = itemView.FindViewById<ImageView>(Resource.Id.ivCheckBox);
                // Here the image is hidden from accessibility once, in the constructor, unlike the
                // department radio, which is hidden on every bind.
                _imageView.ImportantForAccessibility = ImportantForAccessibility.No;
                _view = itemView;
            }

            public void SetData(FilteringGroupViewModel group, bool isGroupSelecting)
            {
                _textView.Text = group.Text;
                // A selected group shows icon_checked_filled; an unselected one shows icon_empty.
                _imageView.SetImageResource(isGroupSelecting ? Resource.Mipmap.icon_checked_filled : Resource.Mipmap.icon_empty);
                _view.Selected = isGroupSelecting;
            }
        }
    }
}
