using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Views.CalendarView
{
    /// <summary>
    /// One event block of the landscape calendar: its title, extra info and the count of events
    /// that overlap it. StartViewGroup is the column it was dragged from.
    /// </summary>
    public class EventTextView : TextView
    {
        private EventSectionViewModel _eventSectionViewModel;
        private bool _isBelongingToUser;

        public EventTextView(Context context) : this(context, null)
        {
        }

        public EventTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BaseEventViewModel BaseEventViewModel { get; set; }

        public ViewGroup StartViewGroup { get; set; }

        public void SetupData(EventSectionViewModel eventSectionViewModel, bool isBelongingToUser)
        {
            _eventSectionViewModel = eventSectionViewModel;
            _isBelongingToUser = isBelongingToUser;
        }

        /// <summary>
        /// Events of other people than the user are shown dimmed.
        /// </summary>
        public void BindView()
        {
            if (_eventSectionViewModel == null)
                return;

            var lines = new[] { _eventSectionViewModel.Title, _eventSectionViewModel.ExtraInfo, _eventSectionViewModel.OverlappingText }
                .Where(line => !string.IsNullOrEmpty(line));
            Text = string.Join("\n", lines);
            ContentDescription = _eventSectionViewModel.GetDescription;
            Alpha = _isBelongingToUser ? 1f : 0.6f;
        }
    }
}
