/*
 * Renders one page of a landscape week calendar. Each page has a row of day headers, a row of
 * profile images per day and a fixed column of 24 hour labels. For every day it also has one
 * column per entity, holding timed events, an all-day and birthday strip, and a touch layer. The
 * layout is built from CalendarLandscapeViewModel in OnViewCreated and rebuilt when LoadData
 * finishes; LoadData runs through a SingleTaskExecutionManager that OnPause cancels. Vertical
 * position maps to time at HEIGH_OF_HOUR dp per hour, and the same mapping turns touch and drop
 * coordinates back into times. Long-pressing an empty slot and releasing opens the create form
 * with a 30-minute event, while dropping a dragged event onto a column at the same entity position
 * opens the edit form with the new times.
 */
using System;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.Droid.Utils;
using AndroidX.ViewPager.Widget;
using Android.Content.PM;
using TellaRa.Utils.BlockedCommunication;
using Google.Android.Material.Button;
using TellaRa.ViewModels.Calendar.EventEditForm;
using TellaRa.Droid.Activities.Calendar.Event.Overlapping;
using TellaRa.Plugins.TaskManagers;
using TellaRa.ViewModels.Calendar.Overlapping;
using EventTextView = TellaRa.Droid.Views.CalendarView.EventTextView;
using TellaRa.Extensions;
using TellaRa.Services.Singleton;
using System.Collections.Generic;

namespace TellaRa.Droid.Activities.Calendar.Event.Landspace
{
    /// <summary>
    /// One instance is the touch, long-click and drag listener for every column it creates. State
    /// written in the Down case of OnTouch (_startDraggingDate, _lastY) is read later by
    /// OnLongClick and by the Up case.
    /// </summary>
    public class CalendarLandscapeItemFragment : Fragment, View.IOnTouchListener, View.IOnLongClickListener, View.IOnDragListener
    {
        /// <summary>
        /// Shared by all pages; its CurrentScrollPosition lets every page restore the same vertical
        /// offset.
        /// </summary>
        private readonly CalendarLandscapeViewPagerAdapter _viewPagerAdapter;

        private LinearLayout _llUserHeader;
        private LinearLayout _llUserProfile;
        private LinearLayout _llDays;
        private LinearLayout _llBody;
        private LinearLayout _llTime;
        private LinearLayout _llBodyEvent;
        private LinearLayout _llBodyEventTouch;
        private LinearLayout _llAllDay;
        private ProgressBar _loadingIndicator;
        private Droid.Views.CalendarMonthView.CustomScrollCalendar _svBody;
        private LinearLayout _llEvent;
        private TextView _tvWeek;
        private TextView _tvMonth;
        private TextView _tvYear;
        private Context _context;
        /// <summary>
        /// Must be assigned before the view is created; OnViewCreated, OnResume and
        /// OnProfilePickerChanged return early while it is null.
        /// </summary>
        public CalendarLandscapeViewModel CalendarLandscapeViewModel;
        /// <summary>
        /// Raw Y in pixels of the last Down on a touch column; OnLongClick uses it as the top
        /// margin of the new-event preview.
        /// </summary>
        private float _lastY;
        private Color _colorDayHeader;
        private Color _colorDayHeaderToday;
        private Color _colorTextHeader;
        private Color _colorImageBackground;
        private Color _colorGridBackground;
        private Color _colorEventBackgroundDrag;
        private Color _colorEventAllDate;
        /// <summary>
        /// Dp margin between neighbouring day columns.
        /// </summary>
        private const int DAY_PADDING = 3;
        private const int GRID_PADDING = 0;
        private const int IMAGE_SIZE = 32;
        private const int IMAGE_PADDING = 5;
        /// <summary>
        /// Request code passed when the grandparent fragment opens the event form, both for new
        /// events and for dragged ones.
        /// </summary>
        public const int EVENT_CREATE_EVENT_CODE = 10005;
        /// <summary>
        /// Height of one hour in dp. Every time-to-position and position-to-time conversion in this
        /// class uses it, so hour labels, grid and events line up; a full day is 24 × 120 = 2880 dp
        /// tall.
        /// </summary>
        private const int HEIGH_OF_HOUR = 120;
        /// <summary>
        /// Date of the column where the current touch started; set on Down, then read and cleared
        /// on Up.
        /// </summary>
        private DateTime? _startDraggingDate;

        /// <summary>
        /// Runs the three-step load pipeline in LoadData; OnPause calls CancelCurrentTask on it.
        /// </summary>
        readonly SingleTaskExecutionManager _singleTaskExecutionManager =
            new SingleTaskExecutionManager(TimeSpan.FromMilliseconds(500));

        /// <summary>
        /// Leaves _viewPagerAdapter unset; the overload taking an adapter, or NewInstance, supplies
        /// it.
        /// </summary>
        public CalendarLandscapeItemFragment()
        {
        }

        public CalendarLandscapeItemFragment(CalendarLandscapeViewPagerAdapter adapter) => _viewPagerAdapter = adapter;

        /// <summary>
        /// Reaches two fragments up and casts to CalendarOverviewFragment, yielding null if either
        /// parent is missing. It supplies SelectedDate and the group filter.
        /// </summary>
        private CalendarMainViewModel _calendarMainViewModel => ((CalendarOverviewFragment)ParentFragment?.ParentFragment)?.CalendarMainViewModel;
        /// <summary>
        /// Group filter used in the booking permission check and when opening overlapping events;
        /// null when no main view model is reachable.
        /// </summary>
        private long? _groupId => _calendarMainViewModel?.CalendarFilterViewModel?.GroupId;

        public static CalendarLandscapeItemFragment NewInstance(CalendarLandscapeViewPagerAdapter adapter) => new CalendarLandscapeItemFragment(adapter);

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            _context = context;
            // Subscribed here and removed in OnDetach, so profile filter changes reach only
            // attached fragments.
            TellaRa.Utils.MessagingCenter.FilterProfileBarMessagingCenter.Subscribe(this, OnProfilePickerChanged);
        }

        public override void OnDetach()
        {
            base.OnDetach();
            TellaRa.Utils.MessagingCenter.FilterProfileBarMessagingCenter.Unsubscribe(this);
        }

        /// <summary>
        /// Recomputes the entities for the current filter, then reloads views only if this page is
        /// resumed and visible.
        /// </summary>
        private void OnProfilePickerChanged(object sender)
        {
            if (CalendarLandscapeViewModel is null)
            {
                return;
            }
            CalendarLandscapeViewModel.CalculateEntities();

            if (IsResumed && UserVisibleHint)
            {
                LoadData();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without attaching, since the fragment manager adds the returned view
            // itself.
            View rootView = inflater.Inflate(Resource.Layout.fragment_calendar_landscape, container, false);
            // Accessibility
            rootView.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
           
            return rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Without a view model nothing is bound and the layout stays empty.
            if (CalendarLandscapeViewModel is null)
            {
                return;
            }
            // Order matters here. Views must be bound before time infos are written, and
            // SetStyling must set the colors before the event views that read them are created.
            BindViews(view);
            BindTimeInfos();
            SetStyling();

            // Hour labels are built once here; RemoveCurrentEventViews does not clear _llTime, so
            // reloads keep them.
            CreateLeftTimeslotView();
            // The first build uses whatever the view model already holds and cannot be cancelled;
            // LoadData later rebuilds with fresh data.
            CreateEventsViews(CancellationToken.None);
            SetupScrollView();
        }

        private void SetupScrollView()
        {
            // Every scroll writes the offset into the shared adapter, which KeepScrollPosition
            // reads back when a page resumes.
            _svBody.ScrollChange += (sender, e) => { _viewPagerAdapter.CurrentScrollPosition = e.ScrollY; };
        }

        public override void OnResume()
        {
            base.OnResume();
            if (CalendarLandscapeViewModel is null)
            {
                return;
            }

            // The shared offset is restored before loading, and ScrollToRelevantTime may change it
            // once the load completes.
            if (IsResumed && UserVisibleHint)
            {
                KeepScrollPosition();
                LoadData();
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Cancels the load pipeline started by LoadData, if one is running.
            _singleTaskExecutionManager.CancelCurrentTask();
        }

        // Needed in case user navigates to day or appointment an comes back
        // The view pager instantiates all item, therefore we need to load from adapter and not a static variable
        private void KeepScrollPosition()
        {
            _svBody?.ScrollTo(0, _viewPagerAdapter.CurrentScrollPosition);
        }

        private void ScrollToRelevantTime()
        {
            var currentScrollY = _svBody.ScrollY;
            // Pixel offset of 08:00: the pixel height of one hour times eight. For example, 240 px
            // per hour at density 2 gives 1920 px.
            var scrollHourValue = GetPXFromDP(HEIGH_OF_HOUR) * 8;
            // Jumps to 08:00 only when nothing happens before 8, there are no all-day events and
            // the page is not already scrolled past 08:00. With the value above, an offset of 2500
            // px keeps its position.
            var shouldScrollToEightAM = !CalendarLandscapeViewModel.HasAnyEventsBefore8 &&
                                        !CalendarLandscapeViewModel.HasAnyAllDayEvents &&
                                        currentScrollY - scrollHourValue <= 0;
            if (shouldScrollToEightAM)
            {
                _svBody.ScrollTo(0, scrollHourValue);
                _viewPagerAdapter.CurrentScrollPosition = scrollHourValue;
                return;
            }

            // All-day events send the page back to the top; in any other case the current offset
            // is left as it is.
            if (CalendarLandscapeViewModel.HasAnyAllDayEvents)
            {
                _svBody.ScrollTo(0, 0);
                _viewPagerAdapter.CurrentScrollPosition = 0;
            }
        }

        /// <summary>
        /// Must run before any other step; every later method reads these fields without null
        /// checks.
        /// </summary>
        private void BindViews(View view)
        {
            _llUserHeader = view.FindViewById<LinearLayout>(Resource.Id.llUserHeader);
            _llUserProfile = view.FindViewById<LinearLayout>(Resource.Id.llUserProfile);
            _llDays = view.FindViewById<LinearLayout>(Resource.Id.llDays);
            _llBody = view.FindViewById<LinearLayout>(Resource.Id.llBody);
            _llTime = view.FindViewById<LinearLayout>(Resource.Id.llTime);
            _llBodyEvent = view.FindViewById<LinearLayout>(Resource.Id.llBodyEvent);
            _llBodyEventTouch = view.FindViewById<LinearLayout>(Resource.Id.llBodyEventTouch);
            _svBody = view.FindViewById<Droid.Views.CalendarMonthView.CustomScrollCalendar>(Resource.Id.svBody);
            _llEvent = view.FindViewById<LinearLayout>(Resource.Id.llEvent);
           
            _tvWeek = view.FindViewById<TextView>(Resource.Id.tvWeek);
            _tvMonth = view.FindViewById<TextView>(Resource.Id.tvMonth);
            _tvYear = view.FindViewById<TextView>(Resource.Id.tvYear);
            _llAllDay = view.FindViewById<LinearLayout>(Resource.Id.llAllDay);
            _loadingIndicator = view.FindViewById<ProgressBar>(Resource.Id.loadingIndicator);
        }

        /// <summary>
        /// Refreshes each date's selected flag against the main view model's SelectedDate and
        /// notifies the adapter; it does not call LoadData itself.
        /// </summary>
        internal void UpdateVMsAndLoadData()
        {
            foreach (var eventsForDateViewModel in CalendarLandscapeViewModel.EventViewDateViewModels)
            {
                eventsForDateViewModel.UpdateIsSelected(_calendarMainViewModel.SelectedDate);
            }
            _viewPagerAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Resolves the palette once per view creation. DayHeader, ImageProfile, the all-day rows
        /// and the drag handlers read these fields.
        /// </summary>
        private void SetStyling()
        {
            _colorDayHeader = new Color(ContextCompat.GetColor(_context, Resource.Color.contrast_lavender));
            _colorDayHeaderToday = new Color(ContextCompat.GetColor(_context, Resource.Color.contrast_ligth_green));
            _colorTextHeader = new Color(ContextCompat.GetColor(_context, Resource.Color.white));
            _colorImageBackground = new Color(ContextCompat.GetColor(_context, Resource.Color.white));
            _colorGridBackground = new Color(ContextCompat.GetColor(_context, Resource.Color.white));
            _colorEventBackgroundDrag = new Color(ContextCompat.GetColor(_context, Resource.Color.contrast_violet));
            _colorEventAllDate = new Color(ContextCompat.GetColor(_context, Resource.Color.contrast_orange));
        }

        private void BindTimeInfos()
        {
            // The week number is shown as digits, while its spoken form goes into
            // ContentDescription.
            _tvWeek.Text = CalendarLandscapeViewModel.WeekNumber.ToString();
            _tvWeek.ContentDescription = CalendarLandscapeViewModel.WeeknumberText;
            _tvMonth.Text = CalendarLandscapeViewModel.StartDateMonthText;
            _tvYear.Text = CalendarLandscapeViewModel.StartDateYearText;
        }

        /// <summary>
        /// Builds the header rows and the per-day columns. LoadData calls it again after
        /// RemoveCurrentEventViews has emptied the containers.
        /// </summary>
        private void CreateEventsViews(CancellationToken cancellationToken)
        {
            CreateDaysLayout();
            CreateEventContainerView(cancellationToken);
        }

        private void CreateLeftTimeslotView()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Adds labels for hours 0 to 23, each HEIGH_OF_HOUR tall, so the column matches
                // the 2880 dp event grid.
                for (int i = 0; i <= 23; i++)
                {
                    _llTime.AddView(GenerateTimeSlotItem(DateUtils.GetHourOfDay(i)));
                    _llTime.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants; // Accessibility 
                }
            });
        }

        private TextView GenerateTimeSlotItem(string text)
        {
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetPXFromDP(HEIGH_OF_HOUR));
            var timeTextView = new TextView(_context)
            {
                LayoutParameters = layoutParams,
                Gravity = GravityFlags.Top, // this is aligning the text
                Text = text
            };
            // SetHeight fixes the pixel height exactly, on top of the layout params, so a label
            // cannot grow past one hour.
            timeTextView.SetHeight(GetPXFromDP(HEIGH_OF_HOUR));
            return timeTextView;
        }

        private void CreateDaysLayout()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Generate Days Header
                foreach (var day in CalendarLandscapeViewModel.EventViewDateViewModels)
                {
                    var dayTextView = DayHeader(day);
                    _llDays.AddView(dayTextView);
                    SetStyleForTextEvent(dayTextView, Resource.Style.TextCalendarDateHeader);
                }
            });

            // Profile rows are built on a background task, and each row posts itself back to the
            // main thread, so they can appear after the headers.
            Task.Run(() =>
            {
                foreach (var day in CalendarLandscapeViewModel.EventViewDateViewModels)
                {
                    CreateUserProfileLayout(day.EventsForEntities);
                }
            });
        }

        /// <summary>
        /// Each header has width 0 and weight 1, so all days share the width equally; the selected
        /// date gets the highlight color.
        /// </summary>
        private TextView DayHeader(EventsForDateViewModel day)
        {
            var dayTextView = new TextView(_context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent,
                    1f) { LeftMargin = GetPXFromDP(DAY_PADDING) },
                Text = DateUtils.GetDayAndDayOfWeekString(day.Date),
                Gravity = GravityFlags.Center
            };
            dayTextView.SetPadding(0, GetPXFromDP(IMAGE_PADDING), 0, GetPXFromDP(IMAGE_PADDING));
            dayTextView.SetBackgroundColor(day.IsSelectedDate ? _colorDayHeaderToday : _colorDayHeader);
            return dayTextView;
        }

        /// <summary>
        /// Builds one horizontal row per day with a profile image for each entity; the row has the
        /// same weight and margin as the day header.
        /// </summary>
        private void CreateUserProfileLayout(List<EventsForEntityViewModel> entities)
        {
            var dayLayout = new LinearLayout(_context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0,
                    ViewGroup.LayoutParams.WrapContent, 1f) { MarginStart = GetPXFromDP(DAY_PADDING) },
                Orientation = Orientation.Horizontal
            };
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                foreach (var entity in entities)
                {
                    dayLayout.AddView(ImageProfile(entity.BelongToEntityViewModel));
                }
                _llUserProfile.AddView(dayLayout);
            });
        }

        private RelativeLayout ImageProfile(TellaRa.ViewModels.common.EventBelongToViewModel eventBelongToViewModel)
        {
            var eventBelongToParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
            eventBelongToParams.SetMargins(GetPXFromDP(GRID_PADDING), 0, 0, 0);
            var eventBelongTo = new RelativeLayout(_context)
            {
                LayoutParameters = eventBelongToParams
            };
            eventBelongTo.SetGravity(GravityFlags.Center);
            eventBelongTo.SetPadding(0, GetPXFromDP(IMAGE_PADDING), 0, GetPXFromDP(IMAGE_PADDING));
            eventBelongTo.SetBackgroundColor(_colorImageBackground);

            var imageParams = new LinearLayout.LayoutParams(GetPXFromDP(IMAGE_SIZE), GetPXFromDP(IMAGE_SIZE));
            var aiaProfile = new Views.AulaImageAbbreviation.AulaImageAbbreviation(_context)
            {
                LayoutParameters = imageParams
            };
            aiaProfile.SetProfileImageOrInitials(eventBelongToViewModel.ProfileImageViewModel, true);

            // The image is attached on the main thread while the container is returned at once, so
            // the caller may add it while it is still empty.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                eventBelongTo.AddView(aiaProfile);
            });

            return eventBelongTo;
        }

        /// <summary>
        /// Creates four sibling containers for each day, all sharing one LayoutParams instance:
        /// event columns, touch columns, all-day strips and a container for _llBodyEvent that
        /// receives no children. Entities are added in the same order to each layer, so column N in
        /// every layer belongs to the same entity.
        /// </summary>
        private void CreateEventContainerView(CancellationToken cancellationToken)
        {
            foreach (EventsForDateViewModel day in CalendarLandscapeViewModel.EventViewDateViewModels)
            {
                var daysContainerParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent,
                    1f) { MarginStart = GetPXFromDP(DAY_PADDING) };

                var horizontalEventsContainerLayout = new LinearLayout(_context)
                {
                    LayoutParameters = daysContainerParams,
                    Orientation = Orientation.Horizontal
                };

                var linearLayoutGridSectionTouch = new LinearLayout(_context)
                {
                    LayoutParameters = daysContainerParams,
                    Orientation = Orientation.Horizontal
                };

                var eventUserDateSectionLinearLayout = new LinearLayout(_context)
                {
                    LayoutParameters = daysContainerParams,
                    Orientation = Orientation.Horizontal,
                    Id = (int)(day.Date.Ticks / 1_000_000_000)
                };

                var linearLayoutAllDate = new LinearLayout(_context)
                {
                    LayoutParameters = daysContainerParams,
                    Orientation = Orientation.Horizontal
                };

                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    foreach (var childrenViewModel in day.EventsForEntities)
                    {
                        // IndexOf gives the entity's position within the day. That position
                        // becomes the column Id and the drag label that decide which columns
                        // accept a drop.
                        eventUserDateSectionLinearLayout.AddView(AddEventToCalendar(childrenViewModel, day.EventsForEntities.IndexOf(childrenViewModel), cancellationToken));
                        linearLayoutGridSectionTouch.AddView(CreateLayoutForDragAndDrop(childrenViewModel));
                        linearLayoutAllDate.AddView(CreateLayoutAllDate(childrenViewModel));
                    }
                    _llBodyEvent.AddView(horizontalEventsContainerLayout);
                    _llEvent.AddView(eventUserDateSectionLinearLayout);
                    _llBodyEventTouch.AddView(linearLayoutGridSectionTouch);
                    _llAllDay.AddView(linearLayoutAllDate);
                });
            }
        }


        // Generated layer for drag and drop create events
        private CustomDragRelativeLayout CreateLayoutForDragAndDrop(EventsForEntityViewModel childrenViewModel)
        {
            var layoutParamsGrid = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent) { Weight = 1f };
            layoutParamsGrid.SetMargins(GetPXFromDP(GRID_PADDING), 0, 0, 0);
            var relativeLayoutGridSectionTouch = new CustomDragRelativeLayout(_context)
            {
                LayoutParameters = layoutParamsGrid,
                Date = childrenViewModel.Date
            };
            // Long press, which creates the preview, is enabled only if the user may book a normal
            // event in at least one institution for the current group; touch tracking is always
            // on.
            if (ProfileManager.Instance.GetInstitutions().Any(institution => PermissionManager.Instance.CanBookNormalEvent(_groupId, institution.InstitutionCode)))
            {
                relativeLayoutGridSectionTouch.SetOnLongClickListener(this);
            }
            relativeLayoutGridSectionTouch.SetOnTouchListener(this);
            return relativeLayoutGridSectionTouch;
        }

        private RelativeLayout AddEventToCalendar(EventsForEntityViewModel childrenViewModel, int index, CancellationToken cancellationToken)
        {
            var layoutParamsGrid = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent) { Weight = 1f };
            layoutParamsGrid.SetMargins(GetPXFromDP(GRID_PADDING), 0, 0, 0);
            // Grid column for one entity; its Id is the entity index that OnDrag compares with the
            // drag label.
            var relativeLayout = new LandscapeRelativeLayoutWithGrid(_context, HEIGH_OF_HOUR)
            {
                LayoutParameters = layoutParamsGrid,
                Id = index
            };
            relativeLayout.SetBackgroundColor(_colorGridBackground);
            // The background task does not start if the token is already cancelled; the views
            // themselves are created inside the main-thread callback.
            Task.Run(() =>
            {
                // Select is deferred, so GetEventLayout runs only when OrderBy enumerates it
                // inside the main-thread callback.
                IEnumerable<(EventTextView, int, EventSectionViewModel)> events =
                    childrenViewModel.EventSectionViewModelList.Select(eventSectionViewModel =>
                            GetEventLayout(eventSectionViewModel, childrenViewModel, index));
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    // Every tuple carries the same index and OrderBy is a stable sort, so events
                    // keep the order of EventSectionViewModelList.
                    events.OrderBy(r => r.Item2).ForEach(r =>
                    {
                        r.Item1.SetupData(r.Item3, childrenViewModel.IsEventBelongingToUser);
                        r.Item1.BindView();
                        relativeLayout.AddView(r.Item1);
                    });
                });
            }, cancellationToken);

            // Only event columns listen for drags, so drops are handled here and not on the touch
            // layer.
            relativeLayout.SetOnDragListener(this);
            return relativeLayout;
        }

        private (EventTextView eventView, int i, EventSectionViewModel eventSectionViewModel) GetEventLayout(EventSectionViewModel eventSectionViewModel, EventsForEntityViewModel childrenViewModel, int index)
        {
            // Top margin and height come from the start and end times. For example, 09:30 to 10:15
            // gives a margin of 1140 dp and a height of 90 dp, both converted to pixels.
            var eventsParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent) { TopMargin = GetEventPaddingFromTop(eventSectionViewModel.StartTime), Height = GetEventHeight(eventSectionViewModel.StartTime, eventSectionViewModel.EndTime) };

            var eventView = new EventTextView(_context)
            {
                LayoutParameters = eventsParams
            };
            // Only a section with a single slot gets a BaseEventViewModel. For an overlapping
            // section it stays unset, and dropping such a view does not open the edit form.
            if (eventSectionViewModel.EventTimeslotDisplayViewModels.Count == 1)
            {
                eventView.BaseEventViewModel = eventSectionViewModel.EventTimeslotDisplayViewModels.First().BaseEventViewModel;
            }

            eventView.Click += (_, _) =>
            {
                // More than one slot opens the overlapping-events screen, which needs an entity
                // id; otherwise the first slot's details are opened.
                if (eventSectionViewModel.EventTimeslotDisplayViewModels.Any() && eventSectionViewModel.EventTimeslotDisplayViewModels.Count > 1)
                {
                    if (!childrenViewModel.BelongToEntityViewModel.EntityId.HasValue)
                        return;

                    CalendarOverlappingEventsDetailsViewModel overlappingEventsViewModel =
                        new CalendarOverlappingEventsDetailsViewModel(childrenViewModel.BelongToEntityViewModel, eventSectionViewModel);

                    StartActivity(OverlappingActivity.GetIntentInstance(_context, overlappingEventsViewModel, _groupId.GetValueOrDefault()));
                }
                else
                {
                    // The navigation task is started without being awaited.
                    CalendarNavigationHelper.NavigateToEventDetails(eventSectionViewModel.EventTimeslotDisplayViewModels.First(), _context).ConfigureAwait(false);
                }
            };

            // Drag and drop
            eventView.LongClick += (sender, _) =>
            {
                // Sections that may not be dragged ignore long clicks.
                if (eventSectionViewModel.AllowToBeDragged)
                {
                    // The event id, cast to int, becomes the view Id while the drag runs.
                    eventView.Id = (int)eventSectionViewModel.EventTimeslotDisplayViewModels.First().BaseEventViewModel.EventId;
                    // Label and item both carry the entity column index, and OnDrag compares the
                    // label with each column's Id. The single MIME type entry holds the entity id,
                    // or an empty string when there is none.
                    var item = new ClipData.Item(index.ToString());
                    string[] mimeTypes =
                        {childrenViewModel.BelongToEntityViewModel.EntityId?.ToString() ?? string.Empty};
                    var dragData = new ClipData(index.ToString(), mimeTypes, item); // This index is used to find if it was the same column.
                    var shadowBuilder = new View.DragShadowBuilder(eventView);
                    // Remembers the source column so the drop handler can put the view back into
                    // it.
                    eventView.StartViewGroup = eventView.Parent as ViewGroup;
                    eventView.StartDrag(dragData, shadowBuilder, eventView, 0);
                    // The original stays hidden while its shadow moves. OnDrag makes it visible
                    // again when a column rejects the drag, and again on drop.
                    eventView.Visibility = ViewStates.Invisible;
                }
            };

            return (eventView, index, eventSectionViewModel);
        }

        /// <summary>
        /// Builds the all-day strip for one entity on one date: birthday rows first, then one row
        /// per all-day event, stacked vertically.
        /// </summary>
        private LinearLayout CreateLayoutAllDate(EventsForEntityViewModel eventsForEntityViewModel)
        {
            var llAllDateParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent, 1f) { MarginStart = GetPXFromDP(GRID_PADDING) };
           
            var llAllDate = new LinearLayout(_context)
            {
                LayoutParameters = llAllDateParams,
                Orientation = Orientation.Vertical,
            };

            // Layout Params for TextView
            LinearLayout.LayoutParams llAllDateTextViewParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                TopMargin = 1
            };

            // Birthday-Layout
            if (eventsForEntityViewModel.Birthdays != null && eventsForEntityViewModel.Birthdays.Any())
            {
                foreach (var birthdayViewModel in eventsForEntityViewModel.Birthdays)
                {
                    // All rows share llAllDateTextViewParams, whose 1 px top margin separates
                    // them.
                    TextView tvBirthday = new TextView(_context)
                    {
                        LayoutParameters = llAllDateTextViewParams,
                        Text = birthdayViewModel.Name,
                        Gravity = GravityFlags.Center
                    };
                    // This padding is in raw pixels, not dp.
                    tvBirthday.SetPadding(5, 5, 5, 5);
                    tvBirthday.SetBackgroundColor(_colorEventAllDate);
                    tvBirthday.SetTextColor(_colorTextHeader);
                    tvBirthday.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.baseline_cake_24_green, 0, 0, 0);

                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        llAllDate.AddView(tvBirthday);
                    });
                }
            }

            // AllDay-layout
            if (eventsForEntityViewModel.AllDayEventViewModelList?.Any() == true)
            {
                foreach (var eventAllDay in eventsForEntityViewModel.AllDayEventViewModelList)
                {
                    // LinearLayout for Statusbar and TextView
                    var llContainer = new LinearLayout(_context)
                    {
                        LayoutParameters = llAllDateTextViewParams,
                        Orientation = Orientation.Horizontal,
                    };

                    // A 10 dp bar shows the event state; it is Gone, taking no space, unless
                    // ShouldShowEventState is set.
                    View statusbar = new View(_context)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(MeasureUnitUtils.ConvertDpToPixels(10), ViewGroup.LayoutParams.MatchParent),
                        Visibility = eventAllDay.ShouldShowEventState ? ViewStates.Visible : ViewStates.Gone
                    };

                    // Accepted events get a solid green bar; every other state uses the drawable
                    // background.
                    if(eventAllDay.IsEventStateAccepted)
                    {
                        statusbar.SetBackgroundColor(new Color(ContextCompat.GetColor(_context, Resource.Color.contrast_ligth_green)));
                    }
                    else
                    {
                        statusbar.SetBackgroundResource(Resource.Drawable.all_date_event_status_background);
                    }

                    // Zero width with weight 1 lets the title fill the rest of the row, on one
                    // line and cut off with an ellipsis.
                    var ev = new TextView(_context)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(MeasureUnitUtils.ConvertDpToPixels(0), ViewGroup.LayoutParams.WrapContent, 1),
                        Text = eventAllDay.EventTitle(eventsForEntityViewModel.Date),
                        Gravity = GravityFlags.Center,
                        Ellipsize = TextUtils.TruncateAt.End
                    };
                    ev.SetSingleLine(true);
                    ev.SetBackgroundColor(_colorEventAllDate);
                    ev.SetTextColor(_colorTextHeader);

                    llContainer.AddView(statusbar);
                    llContainer.AddView(ev);

                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        llAllDate.AddView(llContainer);
                    });

                    // Tapping the title opens that all-day event's details.
                    ev.Click += async (_, _) => await CalendarNavigationHelper.NavigateToEventDetails(eventAllDay, Context);
                }
            }

            return llAllDate;
        }

        /// <summary>
        /// Uses only the Hours and Minutes of the offset from midnight, so seconds are dropped. For
        /// example, 14:45 gives (0.75 + 14) × 120 = 1770 dp, then converted to pixels.
        /// </summary>
        private int GetEventPaddingFromTop(DateTime startTime)
        {
            var startOfDay = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
            TimeSpan span = startTime.Subtract(startOfDay);

            var paddingFromTop = ((float)span.Minutes / 60 + span.Hours) * HEIGH_OF_HOUR;

            return GetPXFromDP(paddingFromTop);
        }

        /// <summary>
        /// A reversed range gives 0. Otherwise only the Hours and Minutes of the span count, so
        /// whole days add nothing. Any result of 60 dp or less (30 minutes) is raised to 60 dp: a
        /// 10-minute event computes to 20 dp and is drawn at 60 dp.
        /// </summary>
        private int GetEventHeight(DateTime startTime, DateTime endTime)
        {
            if (startTime > endTime)
            {
                return 0;
            }

            TimeSpan span = endTime.Subtract(startTime);

            var heightOfEvent = ((float)span.Minutes / 60 + span.Hours) * HEIGH_OF_HOUR;
            if (heightOfEvent > 60)
                return GetPXFromDP(heightOfEvent);

            return GetPXFromDP(60);
        }

        /// <summary>
        /// Converts through MeasureUnitUtils and returns a whole pixel count.
        /// </summary>
        private int GetPXFromDP(float dpValue)
        {
            var pxValue = MeasureUnitUtils.ConvertDpToPixels(dpValue);
            return pxValue;
        }

        /// <summary>
        /// Divides by display density and truncates; for example, 601 px at density 2.5 gives 240
        /// dp.
        /// </summary>
        private int GetDPFromPX(float pxValue)
        {
            var dpValue = (int)(pxValue / _context.Resources.DisplayMetrics.Density);
            return dpValue;
        }

        /// <summary>
        /// Runs only for a resumed, visible page. The manager's three callbacks show the spinner,
        /// load data into the view model, and then on the main thread rebuild the views with the
        /// same token, hide the spinner and choose a scroll position.
        /// </summary>
        private void LoadData()
        {
            if (IsResumed && UserVisibleHint)
            {
                Task.Run(() =>
                {
                    try
                    {
                        _singleTaskExecutionManager.RunTaskAsync(true,
                            (_) =>
                            {
                                ThreadingUtils.ExecuteOnMainThread(StartLoading);
                                return Task.CompletedTask;
                            },
                            async (cToken) =>
                            {
                                await CalendarLandscapeViewModel.LoadData(cToken);
                            },
                            (cToken) =>
                            {
                                ThreadingUtils.ExecuteOnMainThread(() =>
                                {
                                    // Clearing comes first because CreateEventsViews only appends;
                                    // without it each load would add another full set of columns.
                                    RemoveCurrentEventViews();
                                    CreateEventsViews(cToken);
                                    StopLoading();
                                    // Runs after the rebuild, so it reads the flags of the newly
                                    // loaded data.
                                    ScrollToRelevantTime();
                                });
                                return Task.CompletedTask;
                            });
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancellation thrown out of this call hides the spinner.
                        ThreadingUtils.ExecuteOnMainThread(StopLoading);
                    }
                });
            }

        }

        private void StartLoading()
        {
            _loadingIndicator.Visibility = ViewStates.Visible;
        }

        private void StopLoading()
        {
            _loadingIndicator.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Empties every container that CreateEventsViews fills; the hour labels in _llTime are
        /// kept.
        /// </summary>
        private void RemoveCurrentEventViews()
        {
            _llAllDay.RemoveAllViews();
            _llDays.RemoveAllViews();
            _llUserProfile.RemoveAllViews();
            _llBodyEvent.RemoveAllViews();
            _llEvent.RemoveAllViews();
            _llBodyEventTouch.RemoveAllViews();
        }

        /// <summary>
        /// API 23 and later use the single-argument overload, while older versions need the
        /// overload taking a context.
        /// </summary>
        private void SetStyleForTextEvent(TextView textEvent, int resourceId)
        {
#pragma warning disable CA1416
            // This call site is reachable on all platforms. 'TextView.SetTextAppearance(int)' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                textEvent.SetTextAppearance(resourceId);
            }
            else
            {
                textEvent.SetTextAppearance(_context, resourceId);
            }
#pragma warning restore CA1416
        }

        /// <summary>
        /// Down remembers the column date and Y, Move drags the preview added by OnLongClick, and
        /// Up opens the create form. Columns return false so the event stays unconsumed and
        /// long-click detection still sees it.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (v is RelativeLayout)
            {
                var vLayout = v as CustomDragRelativeLayout;
                switch (e.Action & MotionEventActions.Mask)
                {
                    case MotionEventActions.Down:
                        _startDraggingDate = vLayout.Date;
                        _lastY = e.GetY();
                        break;
                    case MotionEventActions.Up:
                        // Update scroll
                        _svBody.SetScrollingEnabled(true);

                        // A child exists only after OnLongClick added the preview, so a plain tap
                        // opens nothing.
                        if (vLayout.ChildCount > 0)
                        {
                            // The date comes from Down, and the Up Y in dp adds the time. For
                            // example, 600 px at density 2.5 is 240 dp, which is 02:00, and the
                            // new event ends 30 minutes later.
                            var date = _startDraggingDate.Value;
                            _startDraggingDate = null;
                            date = GetTimeForCreateEvent(GetDPFromPX(e.GetY()), date);
                            var eventViewModel = new EventEditFormViewModel(null, null)
                            {
                                StartDateTime = date,
                                EndDateTime = date.AddMinutes(30)
                            };
                            // Opened from the grandparent fragment with EVENT_CREATE_EVENT_CODE,
                            // so that fragment receives the result.
                            ParentFragment.ParentFragment.StartActivityForResult(EventEditFormActivity.NewIntent(_context, eventViewModel, false), EVENT_CREATE_EVENT_CODE);
                        }
                        break;
                    case MotionEventActions.Move:
                        var nextY = e.GetY();

                        // While a preview exists, scrolling is off so the finger moves the preview
                        // instead of the page; Up turns it back on.
                        if (vLayout.ChildCount > 0)
                        {
                            // Update scroll
                            _svBody.SetScrollingEnabled(false);
                        }

                        // Update layout
                        var start = GetTimeForCreateEvent(GetDPFromPX(nextY), DateTime.Today);
                        var end = start.AddMinutes(30);
                        RelativeLayout.LayoutParams newParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetEventHeight(start, end))
                        {
                            LeftMargin = 0,
                            TopMargin = (int)nextY,
                        };

                        // GetChildAt returns null when no preview was added, so nothing moves
                        // before a long press.
                        var tv = (TextView)((v as RelativeLayout).GetChildAt(0));
                        if (tv != null)
                        {
                            tv.LayoutParameters = newParams;
                            tv.Text = GetTimeFromStartingYToNext30Mins(nextY);
                        }

                        break;
                    case MotionEventActions.Cancel:
                        break;
                    case MotionEventActions.Outside:
                        break;
                    case MotionEventActions.PointerDown:
                        break;
                    case MotionEventActions.PointerUp:
                        break;
                }

                // Non-RelativeLayout views consume the touch; columns never do.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one 30 dp preview label at the Y of the last Down, showing a 30-minute range. If a
        /// preview already exists, the press is consumed and nothing is added.
        /// </summary>
        public bool OnLongClick(View v)
        {
            TextView tvTouch;
            var relativeLayout = v as RelativeLayout;
            if (relativeLayout.ChildCount == 0)
            {

                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetPXFromDP(30))
                {
                    TopMargin = (int)_lastY
                };

                tvTouch = new TextView(_context)
                {
                    LayoutParameters = layoutParams,
                    Text = GetTimeFromStartingYToNext30Mins(_lastY),
                    Gravity = GravityFlags.Center,
                };
                tvTouch.SetBackgroundColor(_colorEventBackgroundDrag);
                tvTouch.SetTextColor(new Color(ContextCompat.GetColor(_context, Resource.Color.white)));

                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    relativeLayout.AddView(tvTouch);
                });

                // Raises the touch layer above the event columns so the preview is drawn on top.
                _llBodyEventTouch.BringToFront();

                return false;
            }
            return true;
        }

        bool View.IOnDragListener.OnDrag(View v, DragEvent e)
        {
            if (v is RelativeLayout relativeLayoutV)
            {
                switch (e.Action)
                {
                    case DragAction.Started:
                        // The label is the source entity index, so only columns with the same Id
                        // accept the drag. A rejecting column makes the dragged view visible again
                        // and, by returning false, gets no further events for this drag.
                        if (e.ClipDescription.Label == v.Id.ToString()) // Same day
                        {
                            return true;
                        }
                        (e.LocalState as EventTextView).Visibility = ViewStates.Visible;
                        return false;
                    case DragAction.Entered:
                        // Highlights the column while the shadow is over it; the color is reset on
                        // exit and on drop.
                        v.SetBackgroundColor(_colorEventBackgroundDrag);
                        v.Invalidate();
                        return true;
                    case DragAction.Location:
                        v.Invalidate();
                        return true;
                    case DragAction.Exited:
                        v.SetBackgroundColor(_colorGridBackground);
                        v.Invalidate();
                        return true;
                    case DragAction.Drop:
                        // Re-set background color.
                        v.SetBackgroundColor(_colorGridBackground);
                        v.Invalidate();

                        // Get EventTextView.
                        Java.Lang.Object localState = e.LocalState;

                        if (localState is EventTextView textEvent)
                        {
                            var y = e.GetY();
                            var startViewGroup = (textEvent.Parent as ViewGroup);
                            startViewGroup?.RemoveView(textEvent); // Remove old view.
                            // The parent's Id holds the day's ticks divided by 1,000,000,000, set
                            // in CreateEventContainerView; multiplying back restores the date.
                            var startTimeTicks = ((LinearLayout)v.Parent).Id * 1_000_000_000L;
                            var startTime = new DateTime(startTimeTicks);
                            // Start is half the view height above the drop point and end is half
                            // below, each mapped to a time and rounded down to 15 minutes. At
                            // density 1, a drop at 600 with a 60 px view gives 04:45 to 05:15.
                            startTime = DateUtils.RoundDownToNearestXMinutes(
                                GetTimeForCreateEvent(
                                GetDPFromPX(y - (textEvent.Height / 2)), startTime), TimeSpan.FromMinutes(15));

                            var endTime = DateUtils.RoundDownToNearestXMinutes(
                                GetTimeForCreateEvent(
                                GetDPFromPX(y + (textEvent.Height / 2)), startTime), TimeSpan.FromMinutes(15));

                            var data = textEvent.BaseEventViewModel as TellaRa.ViewModels.Calendar.EventViewModel;

                            // The view goes back to its original top, taken from the event's own
                            // start date; the new times are only passed to the edit form.
                            var paddingFromTop = GetEventPaddingFromTop(data?.StartDate ?? DateTime.MinValue);
                            var newParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, textEvent.LayoutParameters?.Height ?? 0)
                            {
                                LeftMargin = 0, // Current col
                                TopMargin = paddingFromTop,
                            };

                            textEvent.LayoutParameters = newParams;

                            ThreadingUtils.ExecuteOnMainThread(() =>
                            {
                                // Re-added to the column recorded at long click.
                                textEvent.StartViewGroup.AddView(textEvent);
                            });
                            textEvent.Visibility = ViewStates.Visible;
                            // Asks the event view model for an edit form with the new times; a
                            // missing event or a null form ends without opening anything.
                            Task.Run(async () =>
                            {
                                if (data == null)
                                {
                                    return;
                                }
                                var eventViewModel = await data.GenerateEventEditFormViewModelIfAllowDragging(startTime, endTime);
                                if (eventViewModel == null)
                                {
                                    return;
                                }

                                ThreadingUtils.ExecuteOnMainThread(() =>
                                {
                                    ParentFragment?.ParentFragment?.StartActivityForResult(
                                    EventEditFormActivity.NewIntent(_context, eventViewModel, false), EVENT_CREATE_EVENT_CODE);
                                });
                            });
                        }
                        return true;
                    case DragAction.Ended:
                        v.Invalidate();
                        return true;
                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Formats the 30-minute range starting at y as "HH.mm : HH.mm"; for example, 300 dp gives
        /// "02.30 : 03.00".
        /// </summary>
        private string GetTimeFromStartingYToNext30Mins(float y)
        {
            var start = GetTimeForCreateEvent(GetDPFromPX(y), DateTime.Today);
            var end = start.AddMinutes(30);
            return start.ToString("HH.mm") + " : " + end.ToString("HH.mm");
        }

        /// <summary>
        /// Whole multiples of HEIGH_OF_HOUR become hours and the remainder is scaled to minutes;
        /// negative offsets clamp to midnight. For example, 300 dp gives 2 hours and (60 / 120) ×
        /// 60 = 30 minutes, so 02:30. Offsets of 2880 dp or more roll into the next day.
        /// </summary>
        DateTime GetTimeForCreateEvent(int totalPaddingFromTop, DateTime dateTime)
        {
            if (totalPaddingFromTop < 0) totalPaddingFromTop = 0;
            int hours = totalPaddingFromTop / HEIGH_OF_HOUR;
            float minutes = (((float)totalPaddingFromTop % HEIGH_OF_HOUR) / ((float)HEIGH_OF_HOUR)) * 60;
            var day = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
            day = day.AddHours(hours).AddMinutes(minutes);
            return day;
        }
    }
}
