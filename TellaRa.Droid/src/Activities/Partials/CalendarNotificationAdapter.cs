/*
 * A RecyclerView adapter lists notification view models, with one placeholder row when the list is
 * empty, and its view holder draws each notification row. The adapter keeps the list, picks the
 * row type, creates holders and wires their click events to its own handlers. Those handlers check
 * the position and raise ItemClick or OpenOrDeleteClick with the view model at that position. The
 * holder's SetData chooses a path by the concrete view model type, and that path sets the icon,
 * the title text, the accessibility text and the action views. The adapter's two flags are applied
 * to a holder when it is bound, so a change reaches only rows bound after it.
 */
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.CommonViewHolders;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Notifications;
using TellaRa.Locales;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using static TellaRa.Droid.Utils.ViewExtension;
namespace TellaRa.Droid.Activities.Partials
{
    using Utils = TellaRa.Droid.Utils.Utils;

    public class CalendarNotificationAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type values. GetItemViewType returns NOTIFICATION_VIEW_HOLDER when the list has
        /// items and NO_ITEM_VIEW_HOLDER otherwise, and OnCreateViewHolder builds the placeholder
        /// for any value other than NOTIFICATION_VIEW_HOLDER.
        /// </summary>
        private const int NO_ITEM_VIEW_HOLDER = 0;
        private const int NOTIFICATION_VIEW_HOLDER = 1;
        /// <summary>
        /// Raised with the tapped view model when the details text, the title (through the holder)
        /// or a file-scan-failed row is tapped.
        /// </summary>
        public event Action<BaseNotificationViewModel> ItemClick;
        /// <summary>
        /// Raised with the view model when the trailing icon of its row is tapped; what then
        /// happens is left to the subscriber.
        /// </summary>
        public event Action<BaseNotificationViewModel> OpenOrDeleteClick;
        /// <summary>
        /// When true, an empty list shows one placeholder row; when false, an empty list shows no
        /// rows at all.
        /// </summary>
        public bool EnableNoItemCell { get; set; } = true;

        /// <summary>
        /// UpdateData replaces this list, while RemoveItem changes it in place.
        /// </summary>
        private List<BaseNotificationViewModel> _notifications = new List<BaseNotificationViewModel>();
        public bool ShouldWrapLines { get; set; }
        /// <summary>
        /// Copied onto each CalendarNotificationViewHolder at bind time; for file-scan-failed rows
        /// it turns on a border of width 2 and hides the separator.
        /// </summary>
        public bool IsFileScanFailedNotificationInExpandedList { get; set; }
        public CalendarNotificationAdapter() : base() { }

        /// <summary>
        /// The id is the position, so it names a slot and not a notification: after RemoveItem,
        /// each later item takes the id of the one before it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public void UpdateData(IEnumerable<BaseNotificationViewModel> notifications)
        {
            // ToList copies the sequence, so later changes to the caller's collection don't reach
            // the adapter until the next call; NotifyDataSetChanged rebinds every row.
            _notifications = notifications.ToList();
            NotifyDataSetChanged();
        }

        public void RemoveItem(BaseNotificationViewModel notificationViewModel)
        {
            // Matches by NotificationId rather than by reference, so another instance with the
            // same id removes the stored one; only the first match goes. With no match, nothing is
            // redrawn.
            var notificationToRemove = _notifications.FirstOrDefault(x => x.NotificationId == notificationViewModel.NotificationId);
            if (notificationToRemove is null) return;
            _notifications.Remove(notificationToRemove);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Example: with 0 notifications and EnableNoItemCell true the count is 1, and
        /// GetItemViewType(0) gives the placeholder type; with EnableNoItemCell false the count is
        /// 0.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (!EnableNoItemCell)
                {
                    return _notifications.Count;
                }

                if (_notifications is null || !_notifications.Any())
                {
                    return 1;
                }

                return _notifications.Count;
            }
        }

        /// <summary>
        /// The type depends only on whether the list has any items and not on the position, so one
        /// list never mixes notification rows with the placeholder.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (_notifications != null && _notifications.Any())
            {
                return NOTIFICATION_VIEW_HOLDER;
            }

            return NO_ITEM_VIEW_HOLDER;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is NoItemViewHolder hodler)
            {
                // The placeholder always shows the same fixed text from
                // NotificationCalendarListViewModel.
                hodler.TextView.Text = NotificationCalendarListViewModel.NO_NOTIFICATION_TEXT;
            }
            else if (holder is CalendarNotificationViewHolder vh)
            {
                // Set before SetData because the file-scan-failed styling reads this flag while
                // binding.
                vh.IsFileScanFailedNotificationInExpandedList = IsFileScanFailedNotificationInExpandedList;
                vh.SetData(_notifications[position]);

                // This only removes the line limit; when the flag is false nothing here sets a
                // limit again, so the title keeps what the layout or an earlier bind gave it.
                if (ShouldWrapLines)
                {
                    vh.TvTitle.SetMaxLines(int.MaxValue);
                    vh.TvTitle.Ellipsize = null;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == NOTIFICATION_VIEW_HOLDER)
            {
                // attachToRoot is false because RecyclerView attaches the row view itself.
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_calendar_notification, parent, false);
                var viewHolder = new CalendarNotificationViewHolder(view);

                // These handlers are attached once, when the holder is created, so recycling
                // doesn't stack them. The lambdas read BindingAdapterPosition at click time, which
                // gives the row's current position and not the one it had at creation.
                viewHolder.OnFileScanFailedNotificationClicked += FileScanNotificationClicked;
                viewHolder.OpenOrDeleteIv.Click += (s, e) => OpenOrDeleteClicked(s, e, viewHolder.BindingAdapterPosition);
                viewHolder.TvViewDetail.Click += (s, e) => OpenItemClicked(s, e, viewHolder.BindingAdapterPosition);

                return viewHolder;
            }


            return NoItemViewHolder.Create(parent.Context, parent);
        }

        /// <summary>
        /// BindingAdapterPosition is -1 (RecyclerView.NO_POSITION) while a holder is unbound or
        /// waiting on an update, and it can pass the list end after RemoveItem; such clicks are
        /// dropped by this check.
        /// </summary>
        private void FileScanNotificationClicked(object sender, int position)
        {
            if (position < 0 || position >= _notifications.Count)
            {
                return;
            }

            ItemClick?.Invoke(_notifications[position]);
        }

        /// <summary>
        /// Same position check as the other handlers, then the view model goes to OpenOrDeleteClick
        /// subscribers.
        /// </summary>
        private void OpenOrDeleteClicked(object sender, EventArgs e, int position)
        {
            if (position < 0 || position >= _notifications.Count)
            {
                return;
            }

            OpenOrDeleteClick?.Invoke(_notifications[position]);
        }

        /// <summary>
        /// Taps on the details text, and title taps the holder forwards to it, end here and raise
        /// ItemClick.
        /// </summary>
        private void OpenItemClicked(object sender, EventArgs e, int position)
        {
            if (position < 0 || position >= _notifications.Count)
            {
                return;
            }

            ItemClick?.Invoke(_notifications[position]);
        }
    }

    /// <summary>
    /// Holds the views of one notification row and restyles them on each bind according to the kind
    /// of view model. Holders are reused for other rows, so each bind path sets the views it relies
    /// on.
    /// </summary>
    public class CalendarNotificationViewHolder : RecyclerView.ViewHolder
    {
        private View _itemView;
        private RelativeLayout _rlNotificationWrapper;
        private ImageView _bellIv;
        private View _bellBg;
        private View _separatorView;
        /// <summary>
        /// A public delegate field that the adapter adds its handler to; it is called with the
        /// row's position at click time.
        /// </summary>
        public EventHandler<int> OnFileScanFailedNotificationClicked;

        /// <summary>
        /// Passes a title tap on to the details view, so both go through the adapter's details
        /// click handler.
        /// </summary>
        private void PerformClickOnDetails(object s, EventArgs e)
        {
            TvViewDetail?.PerformClick();
        }

        public ImageView OpenOrDeleteIv { get; }
        public TextView TvTitle { get; }
        public TextView TvViewDetail { get; private set; }
        public bool IsFileScanFailedNotificationInExpandedList { get; set; }

        /// <summary>
        /// Event types whose title doesn't pass taps on to the details view; AddClickableSpace
        /// checks this list.
        /// </summary>
        private readonly List<NotificationEventType> _notClickableTextNotifications = new List<NotificationEventType>() { NotificationEventType.SubstituteAdded};

        /// <summary>
        /// The child views are looked up once here and reused on every later bind.
        /// </summary>
        public CalendarNotificationViewHolder(View view) : base(view)
        {
            _itemView = view;
            _rlNotificationWrapper = view.FindViewById<RelativeLayout>(Resource.Id.calendarNotification_rlNotificationWrapper);
            TvTitle = view.FindViewById<TextView>(Resource.Id.calendarNotification_tvDisplayText);
            TvViewDetail = view.FindViewById<TextView>(Resource.Id.calendarNotification_tvViewDetail);
            _bellIv = view.FindViewById<ImageView>(Resource.Id.calendarNotification_ivBellIcon);
            _bellBg = view.FindViewById<View>(Resource.Id.calendarNotification_vBellBg);
            OpenOrDeleteIv = view.FindViewById<ImageView>(Resource.Id.calendarNotification_ivOpenOrDelete);
            _separatorView = view.FindViewById<View>(Resource.Id.calendarNotification_vSeparator);
        }

        public void SetData(BaseNotificationViewModel notification)
        {
            // The first matching case wins, so a model that matches more than one pattern takes
            // the earlier branch; a model that matches none leaves the views as the last bind set
            // them.
            switch (notification)
            {
                case NotificationFileScanFailedViewModel notificationFileScanFailed:
                    SetDataForFileScanFailedViewModel(notificationFileScanFailed);
                    break;
                case NotificationCalendarViewModel notificationCalendarViewModel:
                    SetDataForNotificationCalendar(notificationCalendarViewModel);
                    break;
                case NotificationGalleryViewModel notificationGalleryViewModel:
                    SetDataForNotificationGallery(notificationGalleryViewModel);
                    break;
            }
        }

        private void SetDataForFileScanFailedViewModel(NotificationFileScanFailedViewModel notificationFileScanFailed)
        {
            // Pale background with square corners; the border is 2 wide only when the row sits in
            // the expanded list and 0 otherwise.
            _rlNotificationWrapper.StyleBackground(new ViewStyleConfig()
            {
                BackgroundColorId = Resource.Color.paleLemon,
                BorderWidth = IsFileScanFailedNotificationInExpandedList ? 2 : 0,
                BorderColorId = Resource.Color.secondaryColor,
                CornerRadius = 0,
            });

            // The separator shows only outside the expanded list.
            Utils.SetVisibility(_separatorView, !IsFileScanFailedNotificationInExpandedList);

            // Removing the handler before adding it keeps exactly one subscription when a reused
            // holder is bound to this kind of row again.
            _itemView.Click -= FileScanNotificationClicked;
            _itemView.Click += FileScanNotificationClicked;

            _bellIv.SetImageResource(Resource.Drawable.attachment_yellow_icon);
            _bellIv.SetColorFilter(ColorUtils.GetColor(_bellIv.Context, Resource.Color.introPurple));

            _bellBg.SetBackgroundResource(Resource.Drawable.notification_yellow_bg);

            // The view model's helper wraps the title in HTML using two hex colors, the primary
            // text color and the primary color, and the result is set as HTML.
            var message = NotificationFileScanFailedViewModel.ApplyHtmlStylingToNotificationMessage(notificationFileScanFailed.Title, ColorUtils.ConvertColorToHex(ColorUtils.GetColor(TvTitle.Context, Resource.Color.primaryTextColor)), ColorUtils.ConvertColorToHex(ColorUtils.GetColor(TvTitle.Context, Resource.Color.primaryColor)));

            AndroidHtmlUtils.SetHtmlText(TvTitle, message);

            // The details text is hidden; a tap on this row goes through the whole item view, and
            // the adapter raises ItemClick for it.
            Utils.SetVisibility(TvViewDetail, false);

            OpenOrDeleteIv.SetImageResource(Resource.Drawable.chevron_right_icon);
        }

        private void FileScanNotificationClicked(object sender, EventArgs e)
        {
            // The position is read at click time, so the adapter's range check gets the current
            // value.
            OnFileScanFailedNotificationClicked?.Invoke(sender, BindingAdapterPosition);
        }

        private void SetStylesForNotificationIcon(NotificationCalendarViewModel notificationViewModel)
        {
            // The schedule category is checked first, so a schedule notification that is also a
            // survey gets the schedule icon.
            var scheduleUpdateType = notificationViewModel.NotificationEventTypeCategories;

            if (scheduleUpdateType == NotificationEventTypeCategories.Schedule)
            {
                _bellIv.SetImageResource(Resource.Drawable.schedule_icon);
                _bellIv.SetColorFilter(new Color(ContextCompat.GetColor(ItemView.Context, Resource.Color.introPurple)));
                _bellBg.SetBackgroundResource(Resource.Drawable.notification_yellow_bg);
                return;
            }

            if (notificationViewModel.IsSurvey || notificationViewModel.IsGeneralInformation || notificationViewModel.IsOSOutdated)
            {
                _bellIv.SetImageResource(Resource.Drawable.diploma_icon);
                _bellIv.SetColorFilter(new Color(ContextCompat.GetColor(ItemView.Context, Resource.Color.introPurple)));
                _bellBg.SetBackgroundResource(Resource.Drawable.notification_yellow_bg);
                return;
            }

            // A transparent color resource given as the image clears the icon, and only the pink
            // background is left.
            _bellIv.SetImageResource(Android.Resource.Color.Transparent);
            _bellBg.SetBackgroundResource(Resource.Drawable.notification_pink_item_bg);
        }

        private void SetNotificationTexts(NotificationCalendarViewModel notificationViewModel)
        {
            // Event types with their own text format are handled first. Otherwise the flags are
            // tried in this order: survey, general information or outdated OS, deletion rules or
            // declined reservation. Anything left shows the plain DisplayTitle.
            switch (notificationViewModel.NotificationEventType)
            {
                case NotificationEventType.LessonNoteChanged:
                    // Only the link-text part of the message is colored; the SubstituteAdded case
                    // looks for the same text with a space in front.
                    TvTitle.TextFormatted = AndroidHtmlUtils.PartialColorText(notificationViewModel.NotificationMessage, NotificationCalendarViewModel.NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_LESSON_TEXT, new Color(ContextCompat.GetColor(_itemView.Context, Resource.Color.primaryColor)));
                    return;
                case NotificationEventType.SubstituteAdded:
                    TvTitle.TextFormatted = AndroidHtmlUtils.PartialColorText(notificationViewModel.NotificationMessage, " " + NotificationCalendarViewModel.NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_LESSON_TEXT, new Color(ContextCompat.GetColor(_itemView.Context, Resource.Color.primaryColor)));
                    return;
                case NotificationEventType.WidgetNotification:
                case NotificationEventType.EventChangedBySomeoneElse:
                case NotificationEventType.EventCancelledBySomeoneElse:
                    TvTitle.TextFormatted = AndroidHtmlUtils.FormatHtmlText(notificationViewModel.Title, null);
                    return;
                default:
                    if (notificationViewModel.IsSurvey)
                    {
                        // The system font scale is passed as the extra size and falls back to 1.0
                        // if any link is null; at a font scale of 1.3, for example, 1.3 is passed.
                        var fontScale = TvTitle?.Context?.Resources?.Configuration?.FontScale ?? 1.0f;
                        TvTitle.TextFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText(notificationViewModel.Title, null, "SURVEY_NOTIFICATION_SEE_MORE".Translate(), isAddClickableSpace: true, additionalSizeInDp: fontScale);
                        return;
                    }
                    else if (notificationViewModel.IsGeneralInformation || notificationViewModel.IsOSOutdated)
                    {
                        var fontScale = TvTitle?.Context?.Resources?.Configuration?.FontScale ?? 1.0f;
                        TvTitle.TextFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText(
                                notificationViewModel.Title,
                                null,
                                "GENERAL_INFORMATION_SEE_MORE".Translate(),
                                Android.Graphics.Color.Transparent,
                                true,
                                fontScale);
                        return;
                    }
                    else if (notificationViewModel is NotificationPostViewModel { IsDeletionRulesInfo: true } || notificationViewModel.NotificationEventType == NotificationEventType.ResourceReservationDeclined)
                    {
                        // A declined reservation shows the go-to-event text in the primary color;
                        // a deletion-rules post shows the translated read-more text with a
                        // transparent mark color.
                        var displayText = notificationViewModel.NotificationEventType == NotificationEventType.ResourceReservationDeclined
                            ? NotificationCalendarViewModel.GO_TO_EVENT_TEXT
                            : "READ_MORE_HERE".Translate();

                        var markedTextColor = notificationViewModel.NotificationEventType == NotificationEventType.ResourceReservationDeclined
                            ? ColorUtils.GetColor(ItemView.Context, Resource.Color.primaryColor)
                            : Android.Graphics.Color.Transparent;

                        TvTitle.TextFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText(
                            notificationViewModel.Title,
                            null,
                            displayText,
                            markedTextColor);
                       return;
                    }

                    TvTitle.Text = notificationViewModel.DisplayTitle;
                    break;
            }
        }

        /// <summary>
        /// Follows SetNotificationTexts but puts the translated notification label in front for
        /// screen readers and passes false where the title passes true. This deletion-rules branch
        /// tests only IsDeletionRulesInfo, so a declined reservation without that flag reaches the
        /// plain description at the end.
        /// </summary>
        private void SetNotificationAccessibilityTexts(NotificationCalendarViewModel notificationViewModel)
        {
            if (notificationViewModel.NotificationEventType == NotificationEventType.WidgetNotification || notificationViewModel.NotificationEventType == NotificationEventType.EventChangedBySomeoneElse || notificationViewModel.NotificationEventType == NotificationEventType.EventCancelledBySomeoneElse)
            {
                TvTitle.ContentDescriptionFormatted = AndroidHtmlUtils.FormatHtmlText("ACCESS_NOTIFICATION".Translate() + " " + notificationViewModel.Title);
                return;
            }
            else if (notificationViewModel.IsSurvey)
            {
                var fontScale = TvTitle?.Context?.Resources?.Configuration?.FontScale ?? 1.0f;
                TvTitle.ContentDescriptionFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText(
                    $"{"ACCESS_NOTIFICATION".Translate()} {AndroidHtmlUtils.FormatHtmlText(notificationViewModel.Title)}",
                    null,
                    "SURVEY_NOTIFICATION_SEE_MORE".Translate(),
                    isAddClickableSpace: false,
                    additionalSizeInDp: fontScale);
                return;
            }
            else if (notificationViewModel.IsGeneralInformation || notificationViewModel.IsOSOutdated)
            {
                var fontScale = TvTitle?.Context?.Resources?.Configuration?.FontScale ?? 1.0f;
                TvTitle.ContentDescriptionFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText(
                     $"{"ACCESS_NOTIFICATION".Translate()} {AndroidHtmlUtils.FormatHtmlText(notificationViewModel.Title)}",
                    null,
                    "GENERAL_INFORMATION_SEE_MORE".Translate(),
                    Android.Graphics.Color.Transparent,
                    false,
                    fontScale);
                return;
            }
            else if (notificationViewModel is NotificationPostViewModel vm && vm.IsDeletionRulesInfo)
            {
                var displayText = notificationViewModel.NotificationEventType == NotificationEventType.ResourceReservationDeclined
                    ? NotificationCalendarViewModel.GO_TO_EVENT_TEXT
                    : "READ_MORE_HERE".Translate();

                var markedTextColor = notificationViewModel.NotificationEventType == NotificationEventType.ResourceReservationDeclined
                    ? ColorUtils.GetColor(ItemView.Context, Resource.Color.primaryColor)
                    : Android.Graphics.Color.Transparent;

                TvTitle.ContentDescriptionFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText(
                    $"{"ACCESS_NOTIFICATION".Translate()} {AndroidHtmlUtils.FormatHtmlText(vm.Title)}",
                    null,
                    displayText,
                    markedTextColor);
                return;
            }


            // The fallback description is the label, a space, then DisplayTitle.
            TvTitle.ContentDescription = "ACCESS_NOTIFICATION".Translate() + " " + notificationViewModel.DisplayTitle;
        }

        private void SetNotificationActionViewStylesAndTexts(NotificationCalendarViewModel notificationViewModel)
        {
            // Rows of the go-to-event-and-delete kind get an empty details text and the delete
            // icon, unless the event type is SubstituteAdded, which falls through to the checks
            // below.
            if (notificationViewModel.IsGoToEventAndDeleteNotification && notificationViewModel.NotificationEventType != NotificationEventType.SubstituteAdded)
            {
                TvViewDetail.Text = string.Empty;
                OpenOrDeleteIv.SetImageResource(Resource.Drawable.delete_icon);
                return;
            }

            // The same group as in SetNotificationTexts, whose titles carry their own see-more or
            // read-more text, so the details text is cleared and a chevron is shown.
            if (notificationViewModel.IsSurvey || notificationViewModel.IsGeneralInformation ||
                notificationViewModel.IsOSOutdated
                || (notificationViewModel is NotificationPostViewModel { IsDeletionRulesInfo: true }
                    || notificationViewModel.NotificationEventType == NotificationEventType.ResourceReservationDeclined))
            {
                TvViewDetail.Text = string.Empty;
                TvViewDetail.ContentDescription = null;
                OpenOrDeleteIv.SetImageResource(Resource.Drawable.chevron_right_icon);
                OpenOrDeleteIv.ContentDescription = "DELETE".Translate();
            }
            else
            {
                TvViewDetail.Text = notificationViewModel.DisplayText;
                TvViewDetail.ContentDescription = notificationViewModel.DisplayText + " " + AccessibilityGenericTexts.BUTTON;
                // With IsNoNeedToResponse a chevron is shown, otherwise the delete icon.
                OpenOrDeleteIv.SetImageResource(notificationViewModel.IsNoNeedToResponse ? Resource.Drawable.chevron_right_icon : Resource.Drawable.delete_icon);
                // Marks the title as the label of the trailing icon for accessibility services.
                TvTitle.LabelFor = OpenOrDeleteIv.Id;
                OpenOrDeleteIv.ContentDescription = notificationViewModel.IsNoNeedToResponse ? "DELETE".Translate() : "OPEN".Translate();
            }
        }

        private void SetDataForNotificationCalendar(NotificationCalendarViewModel notificationViewModel)
        {
            // Calls run in this order: icon, details visibility, title text, accessibility text,
            // title tap forwarding, then action views, which set the details text last.
            SetStylesForNotificationIcon(notificationViewModel);

            // Shows the details view again, since the file-scan-failed path hides it on a holder
            // that may now be reused for this row.
            Utils.SetVisibility(TvViewDetail, true);

            SetNotificationTexts(notificationViewModel);
            SetNotificationAccessibilityTexts(notificationViewModel);
            AddClickableSpace(notificationViewModel);
            SetNotificationActionViewStylesAndTexts(notificationViewModel);
        }

        private void SetDataForNotificationGallery(NotificationGalleryViewModel notification)
        {
            // Only deletion-rules gallery notifications change the views; any other gallery model
            // leaves the holder as the last bind left it.
            if (notification.IsDeletionRulesInfo)
            {
                _bellIv.SetImageResource(Android.Resource.Color.Transparent);
                _bellBg.SetBackgroundResource(Resource.Drawable.notification_pink_item_bg);

                TvTitle.TextFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText(notification.Title, null, "READ_MORE_HERE".Translate());
                // The spoken description puts the translated notification label in front of the
                // title as plain text and marks the read-more text.
                TvTitle.ContentDescriptionFormatted = AndroidHtmlUtils.FormatHtmlTextWithMarkedText($"{"ACCESS_NOTIFICATION".Translate()} {AndroidHtmlUtils.FormatHtmlText(notification.Title)}", null, "READ_MORE_HERE".Translate());

                Utils.SetVisibility(TvViewDetail, true);
                TvViewDetail.Text = string.Empty;
                OpenOrDeleteIv.SetImageResource(Resource.Drawable.chevron_right_icon);
                OpenOrDeleteIv.ContentDescription = "DELETE".Translate();
                AddClickableSpace(notification);
            }
        }

        /// <summary>
        /// For event types not on the list, a title tap is passed on to the details view; removing
        /// before adding keeps one subscription across rebinds. Types on the list only skip this
        /// step and don't remove a handler attached earlier.
        /// </summary>
        private void AddClickableSpace(BaseNotificationViewModel notificationViewModel)
        {
            if (!_notClickableTextNotifications.Contains(notificationViewModel.NotificationEventType))
            {
                if (TvTitle != null)
                {
                    TvTitle.Click -= PerformClickOnDetails;
                    TvTitle.Click += PerformClickOnDetails;
                }
            }
        }
    }
}
