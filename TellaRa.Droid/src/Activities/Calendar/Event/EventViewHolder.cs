/*
 * Binds one calendar event row. BaseEventViewHolder finds the shared child views. Its BindData
 * stores the event and fills the title, relation images, attachment and private icons and the
 * event-state strip from the timeslot view model. EventViewHolder adds start and end times, a
 * badge, a description that is truncated after layout, note and red-dot icons and strike-through.
 * EventAllDayViewHolder truncates the description as soon as it binds. Both subclasses call the
 * base BindData first, so Event is set before their own steps.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.RelationsView;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Lesson;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Base for the timed and all-day rows. Every view it looks up must exist in both layouts.
    /// </summary>
    public abstract class BaseEventViewHolder : RecyclerView.ViewHolder
    {
        public TextView EventTitle;
        public TextView EventDescription;
        public RelationsView RelationListView;
        public ImageView AttachmentView;
        public ImageView NoteIcon;
        public ImageView PrivateIcon;
        private readonly View _eventStateIndicatorView;

        public EventPortraitViewModel Event { get; protected set; }

        public BaseEventViewHolder(View view) : base(view)
        {
            EventTitle = view.FindViewById<TextView>(Resource.Id.tv_event_title);
            PrivateIcon = view.FindViewById<ImageView>(Resource.Id.ivPrivate);
            EventDescription = view.FindViewById<TextView>(Resource.Id.tv_event_description);
            RelationListView = view.FindViewById<RelationsView>(Resource.Id.rvRelation);
            AttachmentView = view.FindViewById<ImageView>(Resource.Id.iv_attachment);
            NoteIcon = view.FindViewById<ImageView>(Resource.Id.ivNoteIcon);
            _eventStateIndicatorView = view.FindViewById<View>(Resource.Id.event_state_indicator_view);

            // Clears the description so that a new holder shows no layout placeholder text before
            // binding.
            EventDescription.Text = string.Empty;
        }

        public virtual void BindData(EventPortraitViewModel currentEvent)
        {
            this.Event = currentEvent;
            // Only substitute lessons get a coloured suffix. The title plus the substitute-teacher
            // text is tinted with the substitute colour through PartialColorText.
            if (currentEvent.TimeslotDisplayViewModel.BaseEventViewModel is LessonOverviewViewModel lessonViewModel &&
                lessonViewModel.IsSubstitute)
            {
                EventTitle.TextFormatted = currentEvent.TimeslotDisplayViewModel.PortraitEventTitle.PartialColorText(
                    $" {LessonOverviewViewModel.HAS_SUBSTITUTE_TEACHER_TEXT}",
                    new Android.Graphics.Color(ContextCompat.GetColor(ItemView.Context,
                        Resource.Color.event_is_having_substitute_teacher_color)));
            }
            else
            {
                EventTitle.Text = currentEvent.TimeslotDisplayViewModel.PortraitEventTitle;
            }

            // The content description is always the plain title, without the substitute suffix.
            EventTitle.ContentDescription = (currentEvent.TimeslotDisplayViewModel.PortraitEventTitle);

            RelationListView.SetData(currentEvent.TimeslotDisplayViewModel.GetRelationsImages(), 3, false, setMargin: true);
            AttachmentView.Visibility = currentEvent.TimeslotDisplayViewModel.BaseEventViewModel.HasAnyFiles
                ? ViewStates.Visible
                : ViewStates.Gone;

            // The private icon appears only when the event is an EventViewModel marked Private.
            // Every other model type hides it.
            PrivateIcon.Visibility = currentEvent.TimeslotDisplayViewModel.BaseEventViewModel is EventViewModel eventViewModel && eventViewModel.Private
                    ? ViewStates.Visible
                    : ViewStates.Gone;

            SetEventStateIndicatorViewVisibility(currentEvent.TimeslotDisplayViewModel.BaseEventViewModel);
            SetEventStateIndicatorViewColor(currentEvent.TimeslotDisplayViewModel.BaseEventViewModel);
        }

        private void SetEventStateIndicatorViewVisibility(BaseEventViewModel baseEventViewModel)
        {
            // The strip is shown only while ShouldShowEventState is true.
            _eventStateIndicatorView.Visibility = baseEventViewModel.ShouldShowEventState ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetEventStateIndicatorViewColor(BaseEventViewModel baseEventViewModel)
        {
            // An accepted state gets a solid gray colour. Any other state gets the multi-select
            // drawable as its background.
            if (baseEventViewModel.IsEventStateAccepted)
            {
                _eventStateIndicatorView.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(ItemView.Context, Resource.Color.menu_outside_gray)));
            }
            else
            {
                _eventStateIndicatorView.SetBackgroundResource(Resource.Drawable.multi_select_item_bg);
            }
        }
    }

    public class EventViewHolder : BaseEventViewHolder
    {
        private TextView _tvEventStartTime;
        private TextView _tvEventEndTime;
        /// <summary>
        /// This private field hides the base class's public RelationListView and is looked up with
        /// the same rvRelation ID.
        /// </summary>
        private RelationsView RelationListView;
        private ImageView _ivRedDot;
        /// <summary>
        /// Stays false until the description has been laid out for the first time.
        /// </summary>
        private bool _descriptionAlreadyLayout = false;

        public EventViewHolder(View view) : base(view)
        {
            _tvEventStartTime = view.FindViewById<TextView>(Resource.Id.tv_event_start_time);
            _tvEventEndTime = view.FindViewById<TextView>(Resource.Id.tv_event_end_time);
            RelationListView = view.FindViewById<RelationsView>(Resource.Id.rvRelation);
            _ivRedDot = view.FindViewById<ImageView>(Resource.Id.ivRedDot);
            // Truncates the description against the bound event's ExtraInfo on every layout
            // change, because truncation depends on the measured size.
            EventDescription.LayoutChange += (obj, seder) =>
            {
                EventDescription.TruncateText(this.Event.TimeslotDisplayViewModel.BaseEventViewModel.ExtraInfo);
                _descriptionAlreadyLayout = true;
            };
        }

        public override void BindData(EventPortraitViewModel currentEvent)
        {
            base.BindData(currentEvent);

            _tvEventStartTime.Text = currentEvent.TimeslotDisplayViewModel.StartTime;
            _tvEventStartTime.ContentDescription = (currentEvent.AccessStartTime);
            _tvEventEndTime.Text = currentEvent.TimeslotDisplayViewModel.EndTime;
            _tvEventEndTime.ContentDescription = (currentEvent.AccessEndTime);

            // Shows the dot badge at the start of the title. Otherwise all drawables are cleared
            // so a recycled row loses an old badge.
            if (currentEvent.TimeslotDisplayViewModel.BaseEventViewModel.ShowFirstTimeBadgeNoAlert)
            {
                EventTitle.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_dot_badge, 0, 0, 0);
            }
            else
            {
                EventTitle.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
            }

            EventDescription.Text = currentEvent.TimeslotDisplayViewModel.BaseEventViewModel.ExtraInfo;
            // Before the first layout, truncation is left to the LayoutChange handler. After that
            // it happens right away on each bind.
            if (_descriptionAlreadyLayout)
                EventDescription.TruncateText(currentEvent.TimeslotDisplayViewModel.BaseEventViewModel.ExtraInfo);

            if (currentEvent.TimeslotDisplayViewModel.BaseEventViewModel is LessonOverviewViewModel lessonOverview &&
                lessonOverview.ShowNoteIcon == true)
            {
                NoteIcon.Visibility = ViewStates.Visible;
            }
            else
            {
                NoteIcon.Visibility = ViewStates.Gone;
            }

            RelationListView.SetData(currentEvent.TimeslotDisplayViewModel.GetRelationsImages(), 3, false, setMargin: true);

            // The title and the description are struck through or not together, based on the same
            // flag.
            EventTitle.StrikeThroughText(currentEvent.TimeslotDisplayViewModel.BaseEventViewModel.ShouldStrikeThroughText);
            EventDescription.StrikeThroughText(currentEvent.TimeslotDisplayViewModel.BaseEventViewModel.ShouldStrikeThroughText);

            SetNeedAttentionIconVisibility(currentEvent.TimeslotDisplayViewModel.BaseEventViewModel);
            // This runs last, so it checks the text after truncation has been applied.
            EventDescription.Visibility = string.IsNullOrEmpty(EventDescription.Text) ? ViewStates.Gone : ViewStates.Visible;
        }

        private void SetNeedAttentionIconVisibility(BaseEventViewModel eventViewModel)
        {
            // The red dot shows only for lesson models whose ShowRedDotIcon is true.
            _ivRedDot.Visibility = eventViewModel is LessonOverviewViewModel lessonOverview &&
                                   lessonOverview.ShowRedDotIcon
                ? ViewStates.Visible
                : ViewStates.Gone;
        }
    }

    /// <summary>
    /// All-day event row. It has no times, and its description is truncated as soon as it binds.
    /// </summary>
    public class EventAllDayViewHolder : BaseEventViewHolder
    {
        public TextView TvCalendarAllDay;

        public EventAllDayViewHolder(View view) : base(view)
        {
            TvCalendarAllDay = view.FindViewById<TextView>(Resource.Id.tv_calendar_all_day);
            // The all-day label is set once because it is the same for every row.
            TvCalendarAllDay.Text = EventTimeslotDisplayViewModel.AllDayLabelText;
            TvCalendarAllDay.ContentDescription = (EventTimeslotDisplayViewModel.AllDayLabelText.ToLower());
        }

        public override void BindData(EventPortraitViewModel currentEvent)
        {
            base.BindData(currentEvent);
            // Truncates right away, without waiting for the first layout pass the way
            // EventViewHolder does.
            EventDescription.TruncateText(currentEvent.TimeslotDisplayViewModel.BaseEventViewModel.ExtraInfo);
            EventDescription.Visibility = string.IsNullOrEmpty(EventDescription.Text) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
