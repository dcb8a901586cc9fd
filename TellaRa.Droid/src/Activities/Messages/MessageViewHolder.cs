/*
 * Binds one row of a message thread list to a MessageViewModel and reacts to taps on that row. The
 * constructor looks up every child view once and wires the more-options, forward and attachment
 * controls. On each bind, SetMessage or one of the system/info setters fills the row. Each setter
 * only turns on its own views and hides the base message layout, so ResetViewsVisibility restores
 * the defaults a recycled row may have lost. SetMessage stores the bound view model in
 * _messageViewModel, which the more-options menu and StyleAsDeletedMessage read later, so it must
 * run before either is used.
 */
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Messages.MessageThread;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AndroidActionSheet;
using TellaRa.Droid.CustomViews.AulaTextWebView;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.CustomViews.LinkRenderingView;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.DTOs;
using TellaRa.Utils;
using TellaRa.ViewModels;
using I18NPortable;
using System;
using System.Linq;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Enums.Messages.ThreadDetails;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.Droid.Activities.Messages
{
    /// <summary>
    /// Holds the row's views and implements IMessageCellViewInterface. Menu actions go to the
    /// parent fragment (edit, forward) or to the view model (delete), and UpdateSingleCell restyles
    /// the row afterwards.
    /// </summary>
    public class MessageViewHolder : RecyclerView.ViewHolder, IMessageCellViewInterface
    {
        public View ItemView;
        public AulaTextWebView TvMessage;
        public LinearLayout LlMessage;
        public LinearLayout LlLeft;
        public LinearLayout LlRight;
        public LinearLayout LlSystemMessage;
        public RelativeLayout LlBaseMessage;
        public TextView InfoTop;
        public TextView InfoBottomRight;
        public TextView TvForwardMessage;
        public RecipientsGroupTextView TvRecipientsSystemMessage;
        public TextView TvInfoMessage;
        public TextView TvSeenBy;
        public TextView TvUserSeen;
        public ImageButton IbMessageMoreOptions;
        public AulaImageAbbreviation AuthorImage;
        public AulaImageAbbreviation MyImage;
        public ImageView IvArrowOther;
        public ImageView IvArrowMe;
        public TextView InfoTopWarning;
        public RecyclerView AttachmentRecyclerView;
        public ViewAttachmentControl ViewAttachmentControl;
        public MediaThumbnailControl MediaThumbnailControl;
        public ViewGroup ForwardContainerView;
        public TextView ForwardLbl;
        public LinkRenderingView LinkRenderingView { get; private set; }
        /// <summary>
        /// Called with the current AdapterPosition each time the seen-by label is toggled; its bool
        /// result is not used here.
        /// </summary>
        public Func<int, bool> OnItemClickHandler { get; set; }
        /// <summary>
        /// Receives the row's AdapterPosition when the forward container is tapped.
        /// </summary>
        private Action<int> ForwardClickHandler { get; set; }
        /// <summary>
        /// The seen-by toggle runs through this helper's Run rather than directly in the click
        /// handler.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        /// <summary>
        /// The last message bound by SetMessage; null until then. The more-options click and
        /// StyleAsDeletedMessage read it.
        /// </summary>
        private MessageViewModel _messageViewModel;
        private readonly MessageThreadFragment _parentFragment;
        /// <summary>
        /// Fixed per holder at construction; the seen-by label shows only when this and the
        /// message's ShowSeenBy are both true.
        /// </summary>
        private bool _isShowFooter = false;
        /// <summary>
        /// Passed on to MediaThumbnailControl.SetupData each time media attachments are bound.
        /// </summary>
        public Action ReloadThreadOnTagChanged;

        public MessageViewHolder(MessageThreadFragment fragment, View itemView, bool isShowFooter, Func<int, bool> onItemClickHandler, Action<int> onForwardClickHandler, Action reloadThreadOnTagChanged = null) : base(itemView)
        {
            _parentFragment = fragment;
            ItemView = itemView;
            TvMessage = ItemView.FindViewById<AulaTextWebView>(Resource.Id.tvMessage);
            // The message web view is hidden here, and no other method in this class changes its
            // visibility; later binds only set its content and colors.
            TvMessage?.SetVisibility(false);
            LlMessage = ItemView.FindViewById<LinearLayout>(Resource.Id.llMessage);
            LlLeft = ItemView.FindViewById<LinearLayout>(Resource.Id.llLeft);
            LlRight = ItemView.FindViewById<LinearLayout>(Resource.Id.llRight);
            LlSystemMessage = ItemView.FindViewById<LinearLayout>(Resource.Id.llSystemMessage);
            LlBaseMessage = ItemView.FindViewById<RelativeLayout>(Resource.Id.llBaseMessage);
            InfoTop = ItemView.FindViewById<TextView>(Resource.Id.infoTop);
            InfoTopWarning = ItemView.FindViewById<TextView>(Resource.Id.infoTopWarning);
            InfoBottomRight = ItemView.FindViewById<TextView>(Resource.Id.infoBottomRight);
            TvForwardMessage = ItemView.FindViewById<TextView>(Resource.Id.tvForwardMessage);
            TvRecipientsSystemMessage = ItemView.FindViewById<RecipientsGroupTextView>(Resource.Id.tvRecipientsSystemMessage);
            TvInfoMessage = ItemView.FindViewById<TextView>(Resource.Id.tvInfoMessage);
            IbMessageMoreOptions = ItemView.FindViewById<ImageButton>(Resource.Id.ibMessageMoreOptions);
            TvSeenBy = ItemView.FindViewById<TextView>(Resource.Id.tvSeenBy);
            TvUserSeen = ItemView.FindViewById<TextView>(Resource.Id.tvUserSeen);
            ForwardContainerView = ItemView.FindViewById<ViewGroup>(Resource.Id.forwardContainerView);
            ForwardLbl = ItemView.FindViewById<TextView>(Resource.Id.forwardLbl);
            AuthorImage = ItemView.FindViewById<AulaImageAbbreviation>(Resource.Id.authorImage);
            MyImage = ItemView.FindViewById<AulaImageAbbreviation>(Resource.Id.myImage);
            IvArrowOther = ItemView.FindViewById<ImageView>(Resource.Id.ivArrowOther);
            IvArrowMe = ItemView.FindViewById<ImageView>(Resource.Id.ivArrowMe);
            LinkRenderingView = ItemView.FindViewById<LinkRenderingView>(Resource.Id.linkRenderingView);
            OnItemClickHandler = onItemClickHandler;
            ForwardClickHandler = onForwardClickHandler;
            ReloadThreadOnTagChanged = reloadThreadOnTagChanged;
            _isShowFooter = isShowFooter;

            // Removing before adding keeps exactly one subscription of each handler on its view.
            IbMessageMoreOptions.Click -= OnMoreOptionClick;
            IbMessageMoreOptions.Click += OnMoreOptionClick;

            ForwardContainerView.Click -= OnForwardClick;
            ForwardContainerView.Click += OnForwardClick;

            // Set once per holder; the autoreply label's visibility is switched per message in
            // SetMessage, and its text keeps a trailing space before the following text.
            IbMessageMoreOptions.ContentDescription = MessageViewModel.MORE_MENU_TEXT;
            InfoTopWarning.Text = "MESSAGE_AUTOREPLY_INDICATOR_LABEL".Translate().ToUpper() + " ";

            AttachmentRecyclerView = itemView.FindViewById<RecyclerView>(Resource.Id.attachmentRecyclerview);
            MediaThumbnailControl = itemView.FindViewById<MediaThumbnailControl>(Resource.Id.mediaThumbnailControl);
            // Each holder gets its own attachment control, built from the fragment's context and
            // attached to the row's recycler view once; SetMessage only feeds it data.
            ViewAttachmentControl = new(fragment.Context, fragment);
            ViewAttachmentControl.SetupRecycleView(AttachmentRecyclerView);

        }

        private void OnForwardClick(object? sender, EventArgs e)
        {
            // The position is read at click time, so it follows moves in the list; RecyclerView
            // returns NO_POSITION (-1) when the holder has no current adapter position.
            ForwardClickHandler?.Invoke(AdapterPosition);
        }

        private void OnMoreOptionClick(object? sender, EventArgs e)
        {
            // Before the first SetMessage there is no message, so the tap shows nothing.
            if (_messageViewModel == null) return;
            // The option list comes from the view model, and icons are attached to its entries in
            // place.
            var moreOptions = AddImageResourcesToMoreOptions(_messageViewModel.GetDropdownPickerModelMessageMoreOptions());
            // The view model is kept when the menu is shown, so if the row is rebound while the
            // menu is open, the chosen action still applies to the message whose menu it is.
            var messageViewModel = _messageViewModel;
            // The sender is the more-options button, so the action sheet is anchored to it.
            AndroidActionSheet.ShowContextMenu((View)sender, moreOptions.ToList(), action => MoreOptionSelectedHandler(messageViewModel, action));
        }

        private SimpleDropdownPickerModel<MessageMoreOption>[] AddImageResourcesToMoreOptions(SimpleDropdownPickerModel<MessageMoreOption>[] moreOptions)
        {
            // Mutates the given array's elements and returns the same array, not a copy.
            moreOptions.ForEach(x => x.ImageResource = GetImageResourceForMoreOptions(x));
            return moreOptions;
        }

        /// <summary>
        /// Edit, Delete and Forward get icons; any other option gets null and is shown without one.
        /// </summary>
        private int? GetImageResourceForMoreOptions(SimpleDropdownPickerModel<MessageMoreOption> option) =>
            option.Data switch
            {
                MessageMoreOption.Edit => Resource.Drawable.icon_pen,
                MessageMoreOption.Delete => Resource.Drawable.icon_trash_24x24,
                MessageMoreOption.Forward => Resource.Drawable.ic_forward,
                _ => null,
            };

        /// <summary>
        /// Acts on the view model captured when the menu opened. Edit and Forward are handed to the
        /// parent fragment, Delete awaits the view model's DeleteMessage, and any other option does
        /// nothing.
        /// </summary>
        private async void MoreOptionSelectedHandler(MessageViewModel messageViewModel, MessageMoreOption action)
        {
            switch (action)
            {
                case MessageMoreOption.Edit:
                    OnEditMessageSelect(messageViewModel);
                    break;

                case MessageMoreOption.Delete:
                    await messageViewModel.DeleteMessage();
                    break;

                case MessageMoreOption.Forward:
                    OnForwardMessageSelect(messageViewModel);
                    break;

                default:
                    break;
            }
        }

        private async void OnForwardMessageSelect(MessageViewModel messageViewModel)
        {
            // Without a parent fragment, forwarding does nothing.
            if (_parentFragment != null)
                await _parentFragment.ForwardThreadOrSingleMessageHandler(messageViewModel);
        }

        private void OnEditMessageSelect(MessageViewModel messageViewModel)
        {
            _parentFragment?.PopulateTextEditorForMessageEditing(messageViewModel);
        }

        public void SetCanReplySingleMessage(MessageViewModel messageViewModel, ThreadSubscriptionInfoViewModel threadSubscriptionViewModel)
        {
            // The forward container is shown only when the subscription allows replying to this
            // single message.
            ForwardContainerView.SetVisibility(threadSubscriptionViewModel.CanReplyToSingleMessage(messageViewModel));
        }

        /// <summary>
        /// Marks the row selected or not for exporting, and swaps the sender's avatar for the
        /// default selected or unselected image.
        /// </summary>
        public void SetSelectStatusOfExportingDocument(MessageViewModel message, ThreadSubscriptionInfoViewModel threadSubscription, bool selected)
        {
            var imageViewModel = new ImageViewModel();
            imageViewModel.InitImage((selected) ? Resource.Drawable.Avatar_Default_Selected : Resource.Drawable.Avatar_Default);
            ItemView.Selected = selected;
            // Setting Selected on a ViewGroup passes the state down to its children, so these
            // three are cleared after the row is set to keep them unselected.
            TvSeenBy.Selected = false;
            ForwardContainerView.Selected = false;
            TvUserSeen.Selected = false;

            // For non-message rows only the selection state changes; no avatar is replaced.
            if (!message.IsMessage) return;

            // The user's own messages use MyImage and others use AuthorImage, and the avatar gets
            // a transparent background.
            if (!message.IsMessageFromUser(threadSubscription.FolderViewModel))
            {
                AuthorImage.SetProfileImageOrInitials(imageViewModel, false);
                var bgAuthor = AuthorImage.PrepareBackgroundDrawable(AuthorImage, ColorUtils.GetColor(AuthorImage.Context, Resource.Color.colorTransparent));
                AuthorImage.Background = bgAuthor;
            }
            else
            {
                MyImage.SetProfileImageOrInitials(imageViewModel, false);
                var bgMyImage = MyImage.PrepareBackgroundDrawable(MyImage, ColorUtils.GetColor(MyImage.Context, Resource.Color.colorTransparent));
                MyImage.Background = bgMyImage;
            }
        }

        /// <summary>
        /// Puts back the default visibility of the views the bind setters and StyleAsDeletedMessage
        /// switch off. The more-options button, the arrows and the message web view are not touched
        /// here.
        /// </summary>
        public void ResetViewsVisibility()
        {
            LlSystemMessage.SetVisibility(false);
            TvRecipientsSystemMessage.SetVisibility(false);
            TvInfoMessage.SetVisibility(false);
            LlBaseMessage.SetVisibility(true);
            InfoTop.SetVisibility(true);
            AuthorImage.SetVisibility(true);
            MyImage.SetVisibility(true);
            ForwardContainerView.SetVisibility(false);
            TvUserSeen.SetVisibility(false);
            LinkRenderingView.SetVisibility(true);
            MediaThumbnailControl.SetVisibility(true);
            AttachmentRecyclerView.SetVisibility(true);
            TvSeenBy.SetVisibility(true);
        }

        public void SetMessage(
            MessageViewModel message,
            ThreadSubscriptionInfoViewModel threadSubscription,
            MessageCellContentHelper messageCellContentHelper,
            MessageThreadAdapter messageThreadAdapter,
            bool shouldBindAvatar,
            bool selected)
        {
            // Seen-by data for the footer is computed from the message by the shared content
            // helper.
            var messseSeenBy = messageCellContentHelper.GetMessageSeenByFromMessageViewModel(message);

            _messageViewModel = message;
            // As in SetSelectStatusOfExportingDocument, the row is selected first and the three
            // child views are then cleared of the state passed down to them.
            ItemView.Selected = selected;
            TvSeenBy.Selected = false;
            ForwardContainerView.Selected = false;
            TvUserSeen.Selected = false;
            InfoTop.Text = message.GetSenderDisplayName();
            InfoBottomRight.Text = message.SendDateTimeUiString;
            // Makes the timestamp text selectable.
            InfoBottomRight.SetTextIsSelectable(true);
            // Uses exact equality, so the label shows only when MessageType is AutoReply alone,
            // not AutoReply combined with other flags.
            InfoTopWarning.Visibility = message.MessageType == Enums.MessageType.AutoReply ? ViewStates.Visible : ViewStates.Gone;

            SetSeenByView(messseSeenBy);

            // Left-side layout only for messages that are neither from the user nor flagged
            // SystemSender. For example, a message with the SystemSender flag from someone else is
            // laid out on the right like the user's own.
            if (!message.IsMessageFromUser(threadSubscription.FolderViewModel) && !message.MessageType.HasFlag(Enums.MessageType.SystemSender))
            {
                LlRight.Visibility = ViewStates.Gone;
                LlLeft.Visibility = ViewStates.Visible;
                IvArrowMe.Visibility = ViewStates.Gone;
                IvArrowOther.Visibility = ViewStates.Visible;
                LlMessage.SetBackgroundResource(Resource.Drawable.RoundedCornerMessageOther);
                TvMessage.SetTextColor(messageThreadAdapter.ColorOther);
                TvMessage.SetWebBackgroundColor(messageThreadAdapter.ColorBackgroundThem);
                InfoBottomRight.SetTextColor(messageThreadAdapter.ColorTimestampOther);
                // ForwardLbl text is set only for messages from others; whether the forward
                // container shows is decided in SetCanReplySingleMessage.
                ForwardLbl.Text = message.AnswerDirectToText;

                // When false, the avatar is not rebound in this call.
                if (shouldBindAvatar)
                {
                    AuthorImage.SetProfileImageOrInitials(message.AvtImageViewModel, true);
                }
            }
            else
            {
                LlRight.Visibility = ViewStates.Visible;
                LlLeft.Visibility = ViewStates.Gone;
                IvArrowMe.Visibility = ViewStates.Visible;
                IvArrowOther.Visibility = ViewStates.Gone;
                LlMessage.SetBackgroundResource(Resource.Drawable.RoundedCornerMessageMe);
                TvMessage.SetTextColor(messageThreadAdapter.ColorMe);
                TvMessage.SetWebBackgroundColor(messageThreadAdapter.ColorBackgroundMe);
                InfoBottomRight.SetTextColor(messageThreadAdapter.ColorMe);

                if (shouldBindAvatar)
                {
                    MyImage.SetProfileImageOrInitials(message.AvtImageViewModel, true);
                }
            }

            // The same DisplayText goes to both the web view and the link renderer.
            TvMessage.SetContent(message.DisplayText);

            LinkRenderingView.SetContent(message.DisplayText);

            // Non-media attachments go to the list and media files go to the thumbnails; a null or
            // empty set hides that control. The non-empty case leaves visibility as
            // ResetViewsVisibility set it.
            if (message.AttachmentsWithoutMediaFiles != null && message.AttachmentsWithoutMediaFiles.Any())
            {
                ViewAttachmentControl.SetupData(message.AttachmentsWithoutMediaFiles);
            }
            else
            {
                AttachmentRecyclerView.Visibility = ViewStates.Gone;
            }

            if (message.AttachmentsWithOnlyMediaFiles != null && message.AttachmentsWithOnlyMediaFiles.Any())
            {
                MediaThumbnailControl.SetupData(
                    message.AttachmentsWithOnlyMediaFiles,
                    false,
                    reloadThreadOnTagChanged: ReloadThreadOnTagChanged);
            }
            else
            {
                MediaThumbnailControl.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows the seen-by count only when the message allows it and the footer is enabled. For
        /// example, ShowSeenBy true with _isShowFooter false hides the label and returns before any
        /// text or click handler is changed.
        /// </summary>
        private void SetSeenByView(MessageSeenBy messageSeenBy)
        {
            if (messageSeenBy.ShowSeenBy && _isShowFooter)
            {
                TvSeenBy.Visibility = ViewStates.Visible;
            } else
            {
                TvSeenBy.Visibility = ViewStates.Gone;
                return;
            }
            

            // Only in this case does the label become a toggle with an arrow. Otherwise the arrow
            // and click handler of an earlier bind are taken off the recycled view.
            if (messageSeenBy.ShouldShowSeenByUsers)
            {
                // The full list of users is filled in here, but its visibility is only switched by
                // OnSeenByClick.
                TvUserSeen.Text = messageSeenBy.FinalLongString;
                TvSeenBy.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.arrow_down_filled_24x24, 0);
                TvSeenBy.Click -= OnSeenByClick;
                TvSeenBy.Click += OnSeenByClick;
            }
            else
            {
                TvSeenBy.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
                TvSeenBy.Click -= OnSeenByClick;
            }

            // The count text doubles as the accessibility description, and the label is made
            // important for accessibility.
            TvSeenBy.Text = messageSeenBy.NumberOfUsersSeenOutOfTotalText;
            TvSeenBy.ContentDescription = messageSeenBy.NumberOfUsersSeenOutOfTotalText;
            TvSeenBy.ImportantForAccessibility = ImportantForAccessibility.Yes;
        }

        /// <summary>
        /// Notifies the item click handler, then toggles the users list and flips the arrow. For
        /// example, a list that is Gone becomes visible and the arrow turns to point up; tapping
        /// again hides it and points the arrow down.
        /// </summary>
        private void OnSeenByClick(object? sender, EventArgs e)
        {
            _stressClickHelper.Run(
                () =>
                {
                    OnItemClickHandler?.Invoke(AdapterPosition);

                    TvUserSeen.SetVisibility(TvUserSeen.Visibility == ViewStates.Gone);

                    var iconSeenBy = TvUserSeen.Visibility == ViewStates.Gone ? Resource.Drawable.arrow_down_filled_24x24 : Resource.Drawable.arrow_up_filled_24x24;

                    TvSeenBy.SetCompoundDrawablesWithIntrinsicBounds(0, 0, iconSeenBy, 0);
                });
        }

        /// <summary>
        /// Fills the recipients line for added/removed system messages. The row is left untouched
        /// for RecipientsAdded without NewRecipients, RecipientsRemoved without LeaverNames, or any
        /// other type, so the switch's default branch is only reached for RecipientsRemoved.
        /// </summary>
        public void SetSystemRecipientsAddedOrRemoved(MessageViewModel message)
        {
            if (message.MessageType == Enums.MessageType.RecipientsAdded && !(message.NewRecipients?.Any() ?? false)) return;
            if (message.MessageType == Enums.MessageType.RecipientsRemoved && !(message.LeaverNames?.Any() ?? false)) return;
            if (message.MessageType != Enums.MessageType.RecipientsAdded && message.MessageType != Enums.MessageType.RecipientsRemoved) return;

            RecipientLabelViewModel recipientLabel = message.MessageType switch
            {
                Enums.MessageType.RecipientsAdded => RecipientLabelViewModel.GenerateAddedRecipientsLabelViewModel(message),
                _ => RecipientLabelViewModel.GenerateRemovedRecipientsLabelViewModel(message),
            };

            // Shows the recipients view in place of the base message layout. The label from Setup
            // then gets the message's DisplayText as its text, and its image view is hidden.
            Utils.Utils.SetVisibility(TvRecipientsSystemMessage, true);
            LlBaseMessage.Visibility = ViewStates.Gone;
            TvRecipientsSystemMessage.Setup(recipientLabel, isShowImage: true);
            TvRecipientsSystemMessage.RecipientTextView.Text = message.DisplayText;
            TvRecipientsSystemMessage.ImageView.Visibility = ViewStates.Gone;

            var imageRes = message.MessageType == Enums.MessageType.RecipientsAdded ? Resource.Drawable.icon_add_to_user_88x24 : Resource.Drawable.icon_remove_user_88x24;
            var imageArrow = Resource.Drawable.arrow_right_filled_24x24;

            // 4 dp of padding separates the text from the add/remove icon on its left and the
            // arrow on its right.
            TvRecipientsSystemMessage.RecipientTextView.CompoundDrawablePadding = MeasureUnitUtils.ConvertDpToPixels(4);
            TvRecipientsSystemMessage.RecipientTextView.SetCompoundDrawablesWithIntrinsicBounds(imageRes, 0, imageArrow, 0);
            TvRecipientsSystemMessage.RecipientTextView.SetTextAppearance(Resource.Style.medium_small_color2);

            // Wrap-content size with zero margins for the recipients text on every bind.
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(0, 0, 0, 0);
            TvRecipientsSystemMessage.RecipientTextView.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Shows the system line in bold in place of the base layout, and adds a recipients line
        /// only when the forwarded thread's original recipients are present, drawn in mint green at
        /// a set text size. The row itself becomes not clickable and uses the system text as its
        /// content description.
        /// </summary>
        public void SetSystemForwardOrSystemReply(MessageViewModel messageViewModel)
        {
            LlSystemMessage.Visibility = ViewStates.Visible;
            LlBaseMessage.Visibility = ViewStates.Gone;
            TvForwardMessage.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            TvForwardMessage.Text = messageViewModel.GetDisplaySystemText();

            if (messageViewModel.RecipientLabelViewModelOfForwardedThreadOriginalRecipients != null)
            {
                TvRecipientsSystemMessage.SetVisibility(true);
                TvRecipientsSystemMessage.Setup(messageViewModel.RecipientLabelViewModelOfForwardedThreadOriginalRecipients, isShowImage: true);
                TvRecipientsSystemMessage.SetTextAndImageColor(new(ContextCompat.GetColor(ItemView.Context, Resource.Color.mint_green_50)));
                float recipientsTextViewTextSize = ItemView.Context.Resources.GetDimension(Resource.Dimension.mediumSize12TextSize);
                TvRecipientsSystemMessage.SetTextSize(recipientsTextViewTextSize);
            }

            ItemView.ContentDescription = TvForwardMessage.Text;
            ItemView.Clickable = false;

            Android.Graphics.Drawables.Drawable? icon;

            // Both forward types get the forward icon, SystemReply gets the reply icon resized to
            // 28 by 14, and any other type gets null, which clears an icon left from an earlier
            // bind.
            if (messageViewModel.MessageType == Enums.MessageType.SystemForward
                || messageViewModel.MessageType == Enums.MessageType.SystemForwardSingleMessage)
            {
                icon = ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.ic_forward);
            }
            else if (messageViewModel.MessageType == Enums.MessageType.SystemReply)
            {
                icon = ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.repyicon);
                icon.SetSize(ItemView.Context, 28, 14);
            }
            else
            {
                icon = null;
            }

            TvForwardMessage.SetCompoundDrawablesWithIntrinsicBounds(icon, null, null, null);
        }

        public void SetMessageInfo(MessageViewModel message)
        {
            // Info rows show only their text; the base message layout is hidden.
            TvInfoMessage.Visibility = ViewStates.Visible;
            LlBaseMessage.Visibility = ViewStates.Gone;
            TvInfoMessage.Text = message.DisplayText;
        }

        public void ConfigMessageMoreOption(bool shouldShowMoreOption)
        {
            IbMessageMoreOptions.SetVisibility(shouldShowMoreOption);
        }

        /// <summary>
        /// Edit asks the binding adapter to rebind this row's position, Delete restyles the row in
        /// place without a rebind, and other actions do nothing.
        /// </summary>
        public void UpdateSingleCell(MessageMoreOption action)
        {
            switch (action)
            {
                case MessageMoreOption.Edit:
                    BindingAdapter.NotifyItemChanged(BindingAdapterPosition);
                    break;

                case MessageMoreOption.Delete:
                    StyleAsDeletedMessage();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Requires an earlier SetMessage, as it reads _messageViewModel. It re-reads the text and
        /// timestamp so they show the view model's current values, then hides everything but the
        /// bubble and timestamp. ResetViewsVisibility, SetMessage, ConfigMessageMoreOption and
        /// SetCanReplySingleMessage are the methods that turn these views back on.
        /// </summary>
        public void StyleAsDeletedMessage()
        {
            LlMessage.SetBackgroundResource(Resource.Drawable.RoundedCornerMessageDeleted);
            TvMessage.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(ItemView.Context, Resource.Color.deletedMessageTextColor)));
            TvMessage.SetWebBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(ItemView.Context, Resource.Color.deletedMessageBackgroundColor)));
            InfoBottomRight.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(ItemView.Context, Resource.Color.deletedMessageTextColor)));
            TvMessage.SetContent(_messageViewModel.DisplayText);
            InfoBottomRight.Text = _messageViewModel.SendDateTimeUiString;
            InfoTop.SetVisibility(false);
            MyImage.SetVisibility(false);
            AuthorImage.SetVisibility(false);
            AttachmentRecyclerView.SetVisibility(false);
            MediaThumbnailControl.SetVisibility(false);
            LinkRenderingView.SetVisibility(false);
            IvArrowMe.SetVisibility(false);
            IvArrowOther.SetVisibility(false);
            IbMessageMoreOptions.SetVisibility(false);
            TvUserSeen.SetVisibility(false);
            TvSeenBy.SetVisibility(false);
            ForwardContainerView.SetVisibility(false);
        }
    }
}
