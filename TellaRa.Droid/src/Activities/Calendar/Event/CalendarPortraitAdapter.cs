/*
 * Feeds a sectioned RecyclerView for the portrait calendar. Section 0 holds the shared month view.
 * Sections 1 to N each hold one dated group of events. While the view model is loading, one more
 * section at N+1 shows a loading row. UpdateData replaces the group list and refreshes on the main
 * thread, and every count, view-type, create and bind override reads that list at index section
 * minus one. Cell types 1, 2 and 3 choose the timed, birthday and all-day holders, and tapping a
 * timed or all-day row opens event details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Res;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.CommonViewHolders;
using TellaRa.Droid.CustomViews.RelationsView;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.CalendarMonthView;
using TellaRa.Enums.Calendar;
using I18NPortable;
using TellaRa.Models;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Lesson;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Adapter whose sections are the month view, the dated event groups and an optional loading
    /// row.
    /// </summary>
    public class CalendarPortraitAdapter : RecycleViewSectionAdapter
    {
        private CalendarPortraitFragment _fragment;
        private CustomCalendarViewMonth _monthView;
        private CalendarViewPortraitViewModel _calendarViewPortraitViewModel;
        /// <summary>
        /// Starts as an empty list so the counts and indexing below work before the first
        /// UpdateData call.
        /// </summary>
        private List<EventViewDateSectionPortraitViewModel> _eventViewDateSectionPortraitViewModels = new List<EventViewDateSectionPortraitViewModel>();
        /// <summary>
        /// Raised with the tapped view and its event after navigation to the event details has been
        /// awaited.
        /// </summary>
        public EventHandler<EventPortraitViewModel> DeleteNotification = null;

        /// <summary>
        /// Every row click goes through this helper rather than running directly.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        public CalendarPortraitAdapter(CalendarPortraitFragment fragment,
        CustomCalendarViewMonth monthView, CalendarViewPortraitViewModel calendarViewPortraitViewModel)
        {
            _fragment = fragment;
            _monthView = monthView;
            // The month view is hidden from accessibility services, but it still gets a content
            // description.
            _monthView.ImportantForAccessibility = ImportantForAccessibility.No;
            _monthView.ContentDescription = EventViewDateSectionPortraitViewModel.MontOverViewText;
            _calendarViewPortraitViewModel = calendarViewPortraitViewModel;
        }

        public async Task UpdateData(CalendarViewPortraitViewModel calendarViewPortraitViewModel)
        {
            _calendarViewPortraitViewModel = calendarViewPortraitViewModel;
            var data = await calendarViewPortraitViewModel.GetEventViewDateSectionPortraitData();
            // A null result becomes an empty list, so Count and the index lookups never see null.
            _eventViewDateSectionPortraitViewModels = data ?? new List<EventViewDateSectionPortraitViewModel>();

            // NotifyDataSetChanged has to run on the Android main thread.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                try
                {
                    // An IndexOutOfBoundsException from the refresh is caught and ignored, so it
                    // does not propagate out of this callback.
                    NotifyDataSetChanged();
                }
                catch (Java.Lang.IndexOutOfBoundsException)
                {

                }
            });
        }

        public override int ItemsInSectionCount(int section)
        {
            // Works on a ToList copy and treats a null list as empty.
            var eventPortraitViewModels = (_eventViewDateSectionPortraitViewModels?.ToList()) ?? new List<EventViewDateSectionPortraitViewModel>();
            // Section 0 is the month view, so it has no cells.
            if (section == 0 || !eventPortraitViewModels.Any())
                return 0;
            // A section past the last group is the loading row. For example, with 3 groups,
            // section 4 has 0 cells.
            if (section > eventPortraitViewModels.Count)
                return 0;
            // Section s reads group s−1. A null group or a null event list counts as 0 cells.
            var items = eventPortraitViewModels[section - 1]?.EventPortraitViewModelsExceptGuardiansWithoutRegardingInstProfileId?.Count;
            return items ?? 0;
        }

        public override int SectionCount()
        {
            // The extra 1 is the month section. With 3 groups and IsLoading true, this returns 5.
            var sectionCount = _eventViewDateSectionPortraitViewModels.Count + 1;
            if (_calendarViewPortraitViewModel.IsLoading)
            {
                sectionCount += 1;
            }
            return sectionCount;
        }

        protected override void OnBindViewHolderForCell(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            int sectionIndex = indexPath.Section - 1; // The first section is the month view
            int rowIndex = indexPath.Row;
            // Returns without binding if the section is past the list, if no group has more than
            // rowIndex events, or if either index is negative. It does not check the row against
            // this particular group.
            if (_eventViewDateSectionPortraitViewModels.Count <= sectionIndex ||
            _eventViewDateSectionPortraitViewModels.All(x => x.EventPortraitViewModelsExceptGuardiansWithoutRegardingInstProfileId.Count <= rowIndex) ||
            sectionIndex < 0 || rowIndex < 0)
                return;

            var currentEvent = _eventViewDateSectionPortraitViewModels[sectionIndex].EventPortraitViewModelsExceptGuardiansWithoutRegardingInstProfileId[rowIndex];

            switch (holder)
            {
                case EventViewHolder eventViewHolder:
                    eventViewHolder.BindData(currentEvent);
                    break;
                case EventBirthdayViewHolder eventBirthdayViewHolder:
                    // The birthday title is the person's name followed by the translated birthday
                    // message.
                    eventBirthdayViewHolder.TvAllDayTitle.Text = $"{currentEvent.BirthdayViewModel.Name} {"CALENDAR_EVENT_BIRTHDAY_MESSAGE".Translate()}";
                    // Passes the same 3, false and setMargin arguments that the event holders use
                    // for their relation lists.
                    eventBirthdayViewHolder.RelationListView.SetData(
                        currentEvent.BirthdayViewModel.GetRelationsOfEvents(),
                        3,
                        false,
                        setMargin: true);
                    break;
                case EventAllDayViewHolder alldayEventNoAttachmentsViewHolder:
                    alldayEventNoAttachmentsViewHolder.BindData(currentEvent);
                    break;
            }
        }

        protected override void OnBindViewHolderForSection(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int section)
        {
            if (section == 0)
                return;
            // This is the loading section at Count+1.
            if (section == _eventViewDateSectionPortraitViewModels.Count + 1)
            {
                // Asks the fragment to load more when all groups together hold at most 2 events.
                // With 2 events ShouldLoadMore is called each time this row is bound. With 3
                // events it is not.
                if (_eventViewDateSectionPortraitViewModels.Sum(x => x.EventPortraitViewModelsExceptGuardiansWithoutRegardingInstProfileId.Count) <= 2)
                    _fragment.ShouldLoadMore();
                return;
            }
            var sectionData = _eventViewDateSectionPortraitViewModels[section - 1];
            if (holder is EventPortraitSectionViewHolder eventSectionViewHolder)
            {
                eventSectionViewHolder.TextViewTitle.Text = sectionData.Title;
                // A null event list counts as empty, so the no-events label is shown.
                if (sectionData.EventPortraitViewModelsExceptGuardiansWithoutRegardingInstProfileId?.Any() ?? false)
                {
                    eventSectionViewHolder.TextViewTitleNoEvent.Visibility = ViewStates.Gone;
                }
                else
                {
                    eventSectionViewHolder.TextViewTitleNoEvent.Text = "CALENDAR_NO_EVENTS_LABEL".Translate();
                    eventSectionViewHolder.TextViewTitleNoEvent.Visibility = ViewStates.Visible;
                }
            }
        }

        protected override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                // These cases match the numbers returned by GetItemViewTypeForCell.
                case 1: // EVENT_TIMES
                {
                    var view = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.event_with_no_attachments_view_holder, parent, false);
#pragma warning disable
                    var viewholder = new EventViewHolder(view);
#pragma warning restore
                    // The lambda reads viewholder.Event when the tap happens, so a recycled holder
                    // opens whichever event it was bound to most recently.
                    view.Click += (sender, e) => OnEventClicked(sender, viewholder.Event);
                    return viewholder;
                }
                case 2: // BIRTHDAY
                {
                    // Birthday rows get no click handler.
                    var view = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.calendar_event_birthday_view_holder, parent, false);
                    var viewholder = new EventBirthdayViewHolder(view);
                    return viewholder;
                }
                // Handles type 3, and also 0, which GetItemViewTypeForCell returns when the event
                // Type matches no case.
                default: // ALL_DAY
                {
                    var view = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.all_day_event_with_no_attachments_view_holder, parent, false);
#pragma warning disable
                    var viewholder = new EventAllDayViewHolder(view);
#pragma warning restore
                    view.Click += (sender, e) => OnEventClicked(sender, viewholder.Event);
                    return viewholder;
                }
            }
        }

        private void OnEventClicked(object sender, EventPortraitViewModel ev)
        {
            _stressClickHelper.Run(async () =>
            {
                // Navigation is awaited, so DeleteNotification fires only after it finishes.
                await CalendarNavigationHelper.NavigateToEventDetails(ev, null, _fragment, 10002);
                DeleteNotification?.Invoke(sender, ev);
            });
        }

        public override int GetItemViewTypeForCell(IndexPath position)
        {
            int type = 0;
            // There is no bounds check here, so position must point at an existing group and row.
            var currentEvent = _eventViewDateSectionPortraitViewModels[position.Section - 1].EventPortraitViewModelsExceptGuardiansWithoutRegardingInstProfileId[position.Row];
            switch (currentEvent.Type)
            {
                case EventPortraitType.EVENT_TIMES:
                    type = 1;
                    break;
                case EventPortraitType.BIRTHDAY:
                    type = 2;
                    break;
                case EventPortraitType.ALL_DAY:
                    type = 3;
                    break;
            }
            return type;
        }

        public override int GetItemViewTypeForSection(int section)
        {
            // Section types are negative, so they never equal the cell types 0 to 3.
            if (section == 0)
                return -1;
            // Returns −2 at Count+1 even when not loading. That section exists only when
            // SectionCount includes it.
            if (section == _eventViewDateSectionPortraitViewModels.Count + 1)
                return -2;
            return -3;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            // Month View
            if (viewType == -1)
            {
                // Each month holder wraps the single _monthView instance passed to the
                // constructor.
                return new EventMonthViewHolder(_monthView);
            }
            if (viewType == -2)
                return new LoadingViewHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.loading_view_holder, parent, false));
            return new EventPortraitSectionViewHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.calendar_event_section_view_holder, parent, false));
        }
    }
}
