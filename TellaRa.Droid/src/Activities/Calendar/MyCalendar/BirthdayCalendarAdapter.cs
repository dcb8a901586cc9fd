/*
 * Feeds a sectioned RecyclerView with birthday groups: each BirthdayGroupViewModel becomes a title
 * section whose rows are its birthdays, each row showing BirthdayText and MainGroupNameTxt. When
 * the list is empty, one section with no rows is reported and its header is built as a translated
 * no-birthday message. UpdateData swaps in a new list and asks the view to rebind everything.
 */
namespace TellaRa.Droid.Activities.Calendar.MyCalendar
{
    using System.Collections.Generic;
    using System.Linq;
    using Android.Views;
    using AndroidX.RecyclerView.Widget;
    using TellaRa.Droid.Activities.Common;
    using TellaRa.Droid.CustomViews;
    using TellaRa.ViewModels;
    using TellaRa.ViewModels.Calendar.Birthday;
    using I18NPortable;

    public class BirthdayCalendarAdapter : RecycleViewSectionAdapter
    {
        /// <summary>
        /// Section view types are negative and differ from each other; GetItemViewTypeForSection
        /// picks one and OnCreateViewHolderForSection checks it to choose the holder.
        /// </summary>
        private const int SectionTitleViewType = -1;
        private const int NoDataViewType = -2;

        private List<BirthdayGroupViewModel> _data = new List<BirthdayGroupViewModel>();

        /// <summary>
        /// With no groups one section is still reported so the no-data header has a place; for
        /// example three groups give 3 and none gives 1.
        /// </summary>
        public override int SectionCount() => _data.Any() ? _data.Count : 1;

        /// <summary>
        /// The fallback section has 0 rows, so cells are only bound when _data has entries.
        /// </summary>
        public override int ItemsInSectionCount(int section) => _data.Any() ? _data[section].Birthdays.Count : 0;

        public override int GetItemViewTypeForSection(int section)
        {
            if (_data.Any())
            {
                return SectionTitleViewType;
            }

            return NoDataViewType;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            // Every cell gets the same layout and holder, whatever viewType is passed.
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.my_calendar_cell, parent, false);
            return new MyCalendarViewHolder(view);
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            if (viewType == NoDataViewType)
            {
                var viewHolder = NoDataCellViewHolderManager.CreateNoDataViewHolder(parent);
                viewHolder.NoDataTextView.Text = "CALENDAR_NO_BIRTHDAY".Translate();
                return viewHolder;
            }

            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.my_calendar_title, parent, false);
            return new MyCalendarTitleViewHolder(view);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            var birthday = _data[indexPath.Section].Birthdays[indexPath.Row];
            var viewHolder = holder as MyCalendarViewHolder;
            viewHolder.ProfileName.Text = birthday.BirthdayText;
            viewHolder.ExtraInfo.Text = birthday.MainGroupNameTxt;
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            // The no-data holder got its text when it was created, so there is nothing to bind
            // here.
            if (holder is NoDataViewHolder)
            {
                return;
            }

            if (holder is MyCalendarTitleViewHolder)
            {
                var birthdayView = _data[section];
                var myTitleView = holder;

                (myTitleView as MyCalendarTitleViewHolder).BirthDayTitle.Text = birthdayView.SectionDateText;
            }
        }

        public void UpdateData(List<BirthdayGroupViewModel> listItem)
        {
            // The list reference is stored as given, not copied, so later changes to it show up on
            // the next rebind.
            _data = listItem;
            NotifyDataSetChanged();
        }
    }
}
