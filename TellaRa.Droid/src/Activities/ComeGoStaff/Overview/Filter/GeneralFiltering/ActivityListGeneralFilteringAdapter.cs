/*
 * Sectioned adapter for the general activity-list filters. The section number is cast to
 * ActivityGeneralListFilteringEnum: status rows use checkbox cells with indentation, and activity
 * type, note and sorting rows use radio cells. The section count comes from the view model's
 * NumberOfHeaders. A click calls ToggleSelection on that section's filter with the row's source
 * item. The returned row indexes are turned into IndexPaths in the same section and passed to
 * NotifyItemChanged, so only those rows rebind. Each bind asks the filter whether the item is
 * selected, so every piece of selection state lives in the view model.
 */
using System;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage;
using AcitivityListGeneralListViewModel =
    TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.ActivityGeneralListFilteringPageViewModel;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;
using Android.Widget;
using TellaRa.Droid.Utils;


namespace TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.GeneralFiltering
{
    public class ActivityListGeneralFilteringAdapter : RecycleViewSectionAdapter
    {
        /// <summary>
        /// Cell view types: status uses CHECKBOX_CELL, and the other three sections use RADIO_CELL.
        /// </summary>
        private const int CHECKBOX_CELL = 1;
        private const int RADIO_CELL = 2;

        /// <summary>
        /// Provides both the row data and the selection state. The toggle calls change its state,
        /// and later binds read it back.
        /// </summary>
        private readonly ActivityGeneralListFilteringPageViewModel _pageViewModel;

        public ActivityListGeneralFilteringAdapter(ActivityGeneralListFilteringPageViewModel pageViewModel)
        {
            _pageViewModel = pageViewModel;
        }

        public override int SectionCount()
        {
            // Sections the enum cases below don't cover still count here, but ItemsInSectionCount
            // gives them 0 rows.
            return _pageViewModel.NumberOfHeaders;
        }

        public override int ItemsInSectionCount(int section)
        {
            // Status filtering exposes a collection with Count, while the other three expose
            // arrays with Length.
            return (ActivityGeneralListFilteringEnum) section switch
            {
                ActivityGeneralListFilteringEnum.STATUS_SECTION => _pageViewModel.StatusFiltering.Source.Count,
                ActivityGeneralListFilteringEnum.ACTIVITY_TYPE_SECTION => _pageViewModel.ActivityFiltering.Source.Length,
                ActivityGeneralListFilteringEnum.NOTE_SECTION => _pageViewModel.NoteFiltering.Source.Length,
                ActivityGeneralListFilteringEnum.SORTING_SECTION => _pageViewModel.SortingFiltering.Source.Length,
                _ => 0
            };
        }

        public override int GetItemViewTypeForCell(IndexPath position)
        {
            // Unlike ItemsInSectionCount, which returns 0, a section outside the four known ones
            // throws here.
            return (ActivityGeneralListFilteringEnum) position.Section switch
            {
                ActivityGeneralListFilteringEnum.STATUS_SECTION => CHECKBOX_CELL,
                ActivityGeneralListFilteringEnum.ACTIVITY_TYPE_SECTION or ActivityGeneralListFilteringEnum.NOTE_SECTION
                    or ActivityGeneralListFilteringEnum.SORTING_SECTION =>
                    RADIO_CELL,
                _ => throw new ArgumentException("Invalid section")
            };
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            return viewType switch
            {
                CHECKBOX_CELL => CreateCheckboxViewHolder(parent),
                RADIO_CELL => CreateRadioButtonViewHolder(parent),
                _ => throw new ArgumentException("Invalid view type")
            };
        }

        private RecyclerView.ViewHolder CreateRadioButtonViewHolder(ViewGroup parent)
        {
            View view = LayoutInflater.From(parent.Context)
                                      .Inflate(Resource.Layout.ComeGo_Overview_Filtering_General_RadioButtonListItem,
                                               parent,
                                               false);
            var viewHolder = new GeneralFilteringRadioButtonViewHolder(view);
            // IndexPath is read at click time, so it reflects the row this recycled holder was
            // last bound to.
            view.Click += delegate { OnItemClicked(viewHolder.IndexPath); };
            return viewHolder;
        }

        private RecyclerView.ViewHolder CreateCheckboxViewHolder(ViewGroup parent)
        {
            View view = LayoutInflater.From(parent.Context)
                                      .Inflate(Resource.Layout.ComeGo_Overview_Filtering_General_CheckboxListItem,
                                               parent,
                                               false);
            var viewHolder = new GeneralFilteringCheckboxViewHolder(view);
            view.Click += delegate { OnItemClicked(viewHolder.IndexPath); };
            return viewHolder;
        }


        /// <summary>
        /// A click in a section outside the four known ones is ignored.
        /// </summary>
        private void OnItemClicked(IndexPath indexPath)
        {
            switch ((ActivityGeneralListFilteringEnum) indexPath.Section)
            {
                case ActivityGeneralListFilteringEnum.STATUS_SECTION:
                    OnStatusItemSelected(indexPath.Row);
                    break;
                case ActivityGeneralListFilteringEnum.ACTIVITY_TYPE_SECTION:
                    OnActivityTypeSelected(indexPath.Row);
                    break;
                case ActivityGeneralListFilteringEnum.NOTE_SECTION:
                    OnNoteFilterSelected(indexPath.Row);
                    break;
                case ActivityGeneralListFilteringEnum.SORTING_SECTION:
                    OnSortingSelected(indexPath.Row);
                    break;
            }
        }

        /// <summary>
        /// ToggleSelection returns the indexes of rows whose state changed. For example, if it
        /// returns {0, 2}, rows 0 and 2 of the sorting section rebind and no other row does.
        /// </summary>
        private void OnSortingSelected(int row)
        {
            int[] changedItemIndexes =
                _pageViewModel.SortingFiltering.ToggleSelection(_pageViewModel.SortingFiltering.Source[row]);
            // Row indexes are relative to one section, so each one is paired with the sorting
            // section before being passed to NotifyItemChanged.
            NotifyItemChanged(changedItemIndexes.Select(index => IndexPath.FromRowSection(index,
                                                                (int) ActivityGeneralListFilteringEnum.SORTING_SECTION))
                                                .ToArray());
        }

        /// <summary>
        /// Same pattern as sorting, for the activity type section.
        /// </summary>
        private void OnActivityTypeSelected(int row)
        {
            int[] changedItemIndexes =
                _pageViewModel.ActivityFiltering.ToggleSelection(_pageViewModel.ActivityFiltering.Source[row]);
            NotifyItemChanged(changedItemIndexes.Select(index => IndexPath.FromRowSection(index,
                                                                (int) ActivityGeneralListFilteringEnum.ACTIVITY_TYPE_SECTION))
                                                .ToArray());
        }

        /// <summary>
        /// Same pattern, for the note section.
        /// </summary>
        private void OnNoteFilterSelected(int row)
        {
            int[] changedItemIndexes =
                _pageViewModel.NoteFiltering.ToggleSelection(_pageViewModel.NoteFiltering.Source[row]);
            NotifyItemChanged(changedItemIndexes.Select(index => IndexPath.FromRowSection(index,
                                                                (int) ActivityGeneralListFilteringEnum.NOTE_SECTION))
                                                .ToArray());
        }

        /// <summary>
        /// Same toggle-and-notify pattern. The item is taken from Source first and passed to
        /// ToggleSelection as is.
        /// </summary>
        private void OnStatusItemSelected(int row)
        {
            IComeGoActivityListStatusFilterListItem filterActivityListItemViewModel =
                _pageViewModel.StatusFiltering.Source[row];

            int[] changedItemIndexes = _pageViewModel.StatusFiltering.ToggleSelection(filterActivityListItemViewModel);
            NotifyItemChanged(changedItemIndexes.Select(index => IndexPath.FromRowSection(index,
                                                                (int) ActivityGeneralListFilteringEnum.STATUS_SECTION))
                                                .ToArray());
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            return new GeneralFilteringHeader(LayoutInflater.From(parent.Context)
                                                            .Inflate(Resource.Layout.ComeGo_Overview_Filtering_Section_Header,
                                                                     parent,
                                                                     false));
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // IndexPath is set before the section switch, so the click delegate knows the current
            // row for any holder type.
            if (holder is GeneralFilteringViewHolder viewHolder) viewHolder.IndexPath = indexPath;
            switch ((ActivityGeneralListFilteringEnum) indexPath.Section)
            {
                case ActivityGeneralListFilteringEnum.STATUS_SECTION:
                    // The cast relies on GetItemViewTypeForCell mapping status to CHECKBOX_CELL,
                    // so this holder is always a checkbox holder.
                    var statusHolder = (GeneralFilteringCheckboxViewHolder) holder;
                    IComeGoActivityListStatusFilterListItem filterStatusItem =
                        _pageViewModel.StatusFiltering.Source[indexPath.Row];
                    statusHolder.SetData(filterStatusItem, _pageViewModel.StatusFiltering.IsSelected(filterStatusItem));
                    // Indentation is reapplied on every bind, because a recycled holder may still
                    // carry another item's width and background.
                    statusHolder.SetIndent(filterStatusItem.IndentLevel);

                    break;
                case ActivityGeneralListFilteringEnum.ACTIVITY_TYPE_SECTION:
                    // The three radio sections share one holder type and differ only by the
                    // SetData overload they call.
                    var activityTypeHolder = (GeneralFilteringRadioButtonViewHolder) holder;
                    ActivityTypeEnum activityTypeEnum = _pageViewModel.ActivityFiltering.Source[indexPath.Row];
                    activityTypeHolder.SetData(activityTypeEnum,
                                               _pageViewModel.ActivityFiltering.IsActivityTypeSelected(activityTypeEnum));
                    break;
                case ActivityGeneralListFilteringEnum.NOTE_SECTION:
                    var noteHolder = (GeneralFilteringRadioButtonViewHolder) holder;
                    ActivityListFilteringNoteRowViewModel noteRowViewModel =
                        _pageViewModel.NoteFiltering.Source[indexPath.Row];
                    noteHolder.SetData(noteRowViewModel, _pageViewModel.NoteFiltering.IsNoteRowSelected(noteRowViewModel));
                    break;
                case ActivityGeneralListFilteringEnum.SORTING_SECTION:
                    var sortingHolder = (GeneralFilteringRadioButtonViewHolder) holder;
                    ActivityListFilteringSortingRowViewModel sortingRowViewModel =
                        _pageViewModel.SortingFiltering.Source[indexPath.Row];
                    sortingHolder.SetData(sortingRowViewModel,
                                          _pageViewModel.SortingFiltering.IsSortingRowSelected(sortingRowViewModel));
                    break;
            }
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            if (holder is GeneralFilteringHeader generalFilteringHeader)
            {
                // Header text comes from a static method of the view model type, keyed by section
                // number.
                generalFilteringHeader.SetText(AcitivityListGeneralListViewModel.GetSectionHeaderTitle(section));
            }
        }

        /// <summary>
        /// Header row holding one text view. The JNI-handle constructor leaves _textView null.
        /// </summary>
        private class GeneralFilteringHeader : RecyclerView.ViewHolder
        {
            private readonly TextView _textView;

            public GeneralFilteringHeader(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
                javaReference, transfer)
            {
            }

            public GeneralFilteringHeader(View itemView) : base(itemView)
            {
                _textView = itemView.FindViewById<TextView>(Resource.Id.tvText);
            }

            public void SetText(string text)
            {
                _textView.Text = text;
            }
        }

        /// <summary>
        /// Base for both cell holders, carrying the IndexPath written in OnBindViewHolderForCell.
        /// </summary>
        private abstract class GeneralFilteringViewHolder : RecyclerView.ViewHolder
        {
            public IndexPath IndexPath;

            protected GeneralFilteringViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
                javaReference, transfer)
            {
            }

            protected GeneralFilteringViewHolder(View itemView) : base(itemView)
            {
            }
        }

        /// <summary>
        /// Radio row used by the activity type, note and sorting sections. Each SetData overload
        /// sets the text, the radio's Checked state and the row's Selected state.
        /// </summary>
        private class GeneralFilteringRadioButtonViewHolder : GeneralFilteringViewHolder
        {
            private readonly TextView _textView;
            private readonly RadioButton _radioButton;
            private View _view;

            public GeneralFilteringRadioButtonViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) :
                base(
                    javaReference, transfer)
            {
            }

            public GeneralFilteringRadioButtonViewHolder(View itemView) : base(itemView)
            {
                _textView = itemView.FindViewById<TextView>(Resource.Id.tvText);
                _radioButton = itemView.FindViewById<RadioButton>(Resource.Id.radioButton);
                _view = itemView;
            }

            /// <summary>
            /// Activity types are plain enum values, so the label comes from ToFriendlyString
            /// rather than a Text property.
            /// </summary>
            public void SetData(ActivityTypeEnum data, bool isSelected)
            {
                _textView.Text = data.ToFriendlyString();
                _radioButton.Checked = isSelected;
                _view.Selected = isSelected;
            }


            public void SetData(ActivityListFilteringSortingRowViewModel data, bool isSelected)
            {
                _textView.Text = data.Text;
                _radioButton.Checked = isSelected;
                _view.Selected = isSelected;
            }

            public void SetData(ActivityListFilteringNoteRowViewModel data, bool isSelected)
            {
                _textView.Text = data.Text;
                _radioButton.Checked = isSelected;
                _view.Selected = isSelected;
            }
        }


        /// <summary>
        /// Checkbox row for status items. The box is an image, and a spacer view before the text
        /// sets the indentation.
        /// </summary>
        private class GeneralFilteringCheckboxViewHolder : GeneralFilteringViewHolder
        {
            private readonly TextView _textView;
            private readonly ImageView _imageView;
            private readonly View _indentView;
            private View _view;

            public GeneralFilteringCheckboxViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) :
                base(
                    javaReference, transfer)
            {
            }

            public GeneralFilteringCheckboxViewHolder(View itemView) : base(itemView)
            {
                _textView = itemView.FindViewById<TextView>(Resource.Id.tvText);
                _imageView = itemView.FindViewById<ImageView>(Resource.Id.ivCheckBox);
                _indentView = itemView.FindViewById<View>(Resource.Id.viewIndent);
                _view = itemView;
            }

            public void SetData(IComeGoActivityListStatusFilterListItem filterStatusItem, bool isSelected)
            {
                _textView.Text = filterStatusItem.Text;
                _view.Selected = isSelected;
                // Selected shows icon_checked_filled; unselected shows icon_empty.
                _imageView.SetImageResource(isSelected ? Resource.Mipmap.icon_checked_filled : Resource.Mipmap.icon_empty);
            }

            /// <summary>
            /// Spacer width is 20 dp per level, converted to pixels. For example, level 0 gives
            /// width 0 and level 2 gives 40 dp.
            /// </summary>
            public void SetIndent(int level)
            {
                var viewSizeParams = _indentView.LayoutParameters;
                viewSizeParams.Width = MeasureUnitUtils.ConvertDpToPixels(20 * level);
                // The layout params are assigned back so the changed width takes effect.
                _indentView.LayoutParameters = viewSizeParams;

                // Only level 1 gets WhiteBackground; every other level, including 0 and 2, gets
                // newMessageBackgroundColor.
                if (level == 1) this.ItemView.SetBackgroundResource(Resource.Color.WhiteBackground);
                else this.ItemView.SetBackgroundResource(Resource.Color.newMessageBackgroundColor);
            }
        }
    }
}
