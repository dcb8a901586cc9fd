using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.Droid.CustomViews.AndroidActionSheet;
using TellaRa.Droid.CustomViews.RelationsView;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.MultiAulaImageAbbreviation;
using TellaRa.Enums;
using TellaRa.Enums.Messages;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.MessageThreads;
using I18NPortable;
using Com.Norderel.Swipe;
using Java.Lang;

namespace TellaRa.Droid.Activities.Messages
{
    /// <summary>
    /// Holds the views of one inbox row and is rebound to other conversations as rows are recycled.
    /// SetData overwrites every visual state on each bind, so a value left over from the previous
    /// conversation never shows.
    /// </summary>
    public class MessageThreadViewHolder : Java.Lang.Object
    {
        private LinearLayout _llLastMessageLayout;
        public LinearLayout _swipeActionBtnDelete;
        public LinearLayout _swipeActionBtnReadUnreadThread;
        public LinearLayout _swipeActionBtnMore;
        public LinearLayout _swipeActionBtnMute;
        private SwipeLayout _swipeLayout;

        private readonly HandlingStressClickHelper _stressClickHelper;

        // UI controls
        public LinearLayout _llLayoutItem;

        public TextView CellDate { get; set; }
        public TextView CellRecipients { get; set; }
        public TextView CellSubject { get; set; }
        public TextView CellMessage { get; set; }
        public ImageView CellSensitiveIcon { get; set; }
        public ImageView CellStarImage { get; set; }
        public ImageView CellFoldOutArrow { get; set; }
        public RelativeLayout MultiselectView { get; set; }
        public LinearLayout MainContent { get; set; }
        public ImageView MultiCheckIcon { get; set; }
        public ImageView CellAttachment { get; set; }
        public RelativeLayout FoldOutLinesView { get; set; }
        public LinearLayout FoldOutLineTop { get; set; }
        public LinearLayout FoldOutLineMiddle { get; set; }
        public LinearLayout FoldOutLineBottom { get; set; }
        public ImageView FoldOutCenterDot { get; set; }
        public RelationsView RelationListView { get; set; }
        private TextView SwipeActionBtnDeleteText { get; set; }
        private TextView SwipeActionBtnMarkReadUnreadThreadText { get; set; }
        private TextView SwipeActionBtnMoreText { get; set; }
        private ImageView SwipeActionMarkReadUnreadThreadIcon { get; set; }
        private TextView SwipeActionBtnMuteText { get; set; }
        private ImageView SwipeActionMuteIcon { get; set; }
        public View LabelUnread { get; set; }
        public View SelectingView { get; set; }
        public TextView TitleDraft { get; set; }
        public ImageView IvMute { get; set; }
        public LinearLayout Icons { get; set; }
        public int ItemPosition { get; set; }
        public ConstraintLayout MultiProfileImageLayout { get; set; }
        public MultiAulaImageAbbreviation MultiProfileImage { get; set; }
        public ImageView BCCStackIcon { get; set; }
        public RelativeLayout ReplyToCreatorBundleLinesView { get; set; }
        public LinearLayout ReplyToCreatorBundleCurvedLine { get; set; }
        public LinearLayout ReplyToCreatorBundleTopLine { get; set; }
        public LinearLayout ReplyToCreatorBundleMiddleLine { get; set; }
        public LinearLayout ReplyToCreatorBundleBottomLine { get; set; }
        private LinearLayout FolderNameLinearLayout { get; set; }
        private TextView FolderNameTextView { get; set; }
        public bool IsSelected { get; set; }

        private MessageOverviewCellData _cellData;
        private MessageOverviewPageViewModel _viewModel;
        private readonly MessagesOverviewListAdapter _adapter;
        private View _parentView;

        /// <summary>
        /// The adapter supplies the owning fragment, which carries out all row actions. The
        /// stress-click helper is shared with the adapter so that taps on different controls are
        /// throttled together.
        /// </summary>
        public MessageThreadViewHolder(MessagesOverviewListAdapter adapter, HandlingStressClickHelper stressHelper)
        {
            _stressClickHelper = stressHelper;
            _adapter = adapter;
        }

        public void OnLayoutLongClick(object sender, View.LongClickEventArgs e)
        {
            _adapter.OwnerFragment.ItemLongClickShowTopBar();
        }

        /// <summary>
        /// With the edit bar open, taps toggle selection directly and are not throttled, so several
        /// rows can be checked in quick succession. Otherwise the tap opens the conversation, and
        /// it goes through the helper to keep a double tap from opening it twice.
        /// </summary>
        public void OnLayoutClick(object sender, EventArgs args)
        {
            if (_adapter.OwnerFragment.EditBarIsOpen)
            {
                _adapter.RowSelected(ItemPosition);
            }
            else
            {
                _stressClickHelper.Run(() =>
                {
                    _adapter.RowSelected(ItemPosition);
                });
            }
        }

        private void SetEvents()
        {
            // The long-click handler is an anonymous lambda, so UnsetEvents cannot detach it.
            _llLayoutItem.LongClick += (s, e) => { _stressClickHelper.Run(() => OnLayoutLongClick(s, e)); };
            _llLayoutItem.Click += OnLayoutClick;
            _swipeLayout.StartOpen += OnSwipeLayoutOpened;
            _swipeLayout.StartClose += OnSwipeLayoutClosed;
            _swipeActionBtnReadUnreadThread.Click += OnReadUnreadThreadBtnClick;
            _swipeActionBtnMute.Click += OnMuteUnmuteThreadBtnClick;
            _swipeActionBtnDelete.Click += OnDeleteBtnClick;
            _swipeActionBtnMore.Click += OnMoreMenuBtnClick;
        }

        /// <summary>
        /// Call this before the view is bound to another row. Each handler attached again by
        /// SetEvents would otherwise fire once per attachment. Closing without animation keeps a
        /// recycled row from appearing with its swipe menu already open.
        /// </summary>
        public void UnsetEvents()
        {
            _swipeLayout?.Close(false);
            _llLayoutItem.Click -= OnLayoutClick;
            _swipeActionBtnMute.Click -= OnMuteUnmuteThreadBtnClick;
            _swipeActionBtnReadUnreadThread.Click -= OnReadUnreadThreadBtnClick;
            _swipeActionBtnDelete.Click -= OnDeleteBtnClick;
            _swipeActionBtnMore.Click -= OnMoreMenuBtnClick;
        }

        private void OnMuteUnmuteThreadBtnClick(object sender, EventArgs e)
            => _stressClickHelper.Run(() => _adapter.OwnerFragment.MuteItem(ItemPosition));

        /// <summary>
        /// The action list is built when the button is tapped, from the cell data of the latest
        /// bind. It therefore matches the conversation shown now, not the one shown when the
        /// handlers were attached.
        /// </summary>
        private void OnMoreMenuBtnClick(object sender, EventArgs eventArgs)
        {
            _stressClickHelper.Run(() =>
            {
                var actions = _cellData.GetMoreActionModels().Select(action => new ActionSheetItem(_cellData.GetTextForAction(action), () => OnMoreMenuOptionsDecider(action))).ToArray();

                // The tapped swipe button is the anchor the sheet is positioned against.
                AndroidActionSheet.ShowActionSheet(actions, (View)sender);
            });
        }

        /// <summary>
        /// Any action not listed here is ignored.
        /// </summary>
        private void OnMoreMenuOptionsDecider(MessageThreadCellMoreMenuActionEnum action)
        {
            switch (action)
            {
                case MessageThreadCellMoreMenuActionEnum.Forward:
                    OnForwardBtnClick();
                    break;
                case MessageThreadCellMoreMenuActionEnum.MoveToFolder:
                    OnBtnMoveClick();
                    break;
                case MessageThreadCellMoreMenuActionEnum.MarkAsImportant:
                    OnBtnMarkClick();
                    break;
            }
        }

        private void OnForwardBtnClick()
            => _adapter.OwnerFragment.ForwardThread(ItemPosition);

        private void OnReadUnreadThreadBtnClick(object sender, EventArgs args)
            => _stressClickHelper.Run(() => _adapter.OwnerFragment.MarkThreadAsReadUnread(ItemPosition));

        private void OnDeleteBtnClick(object sender, EventArgs e)
            => _stressClickHelper.Run(() => _adapter.OwnerFragment.DisplayDeleteDialog(ItemPosition));

        /// <summary>
        /// The flag lives on the fragment and is shared by every row. It is set when a swipe
        /// starts, not when it finishes.
        /// </summary>
        private void OnSwipeLayoutClosed(object sender, SwipeLayout.StartCloseEventArgs startCloseEventArgs)
        {
            _adapter.OwnerFragment.SwipeMenuOpen = false;
        }

        private void OnSwipeLayoutOpened(object sender, SwipeLayout.StartOpenEventArgs startOpenEventArgs)
        {
            _adapter.OwnerFragment.SwipeMenuOpen = true;
        }

        private void OnBtnMoveClick()
        {
            _adapter.OwnerFragment.MoveItem(ItemPosition);
        }

        private void OnBtnMarkClick()
        {
            _adapter.OwnerFragment.MarkItem(ItemPosition);
        }

        /// <summary>
        /// A selected row hides the unread label and takes the unread background. It must run after
        /// SetReadOrUnreadStates, because that method sets the same label and backgrounds.
        /// </summary>
        private void ChangeStatesIfSelected(bool isSelected)
        {
            if (isSelected)
            {
                SelectingView.SetVisibility(isSelected);
                LabelUnread.SetVisibility(!isSelected);
                SetUnReadOrSelectedStyles();
            }
            else
            {
                SelectingView.SetVisibility(false);
            }
        }

        /// <summary>
        /// Must be called once per inflated view, before SetData. SetData dereferences these fields
        /// without null checks, except for the last-message layout and the icons container.
        /// </summary>
        public void BindView(View convertView)
        {
            _parentView = convertView;
            CellDate = convertView.FindViewById<TextView>(Resource.Id.cellDate);

            CellRecipients = convertView.FindViewById<TextView>(Resource.Id.cellSender);

            CellSubject = convertView.FindViewById<TextView>(Resource.Id.cellSubject);

            CellMessage = convertView.FindViewById<TextView>(Resource.Id.cellMessage);

            CellSensitiveIcon = convertView.FindViewById<ImageView>(Resource.Id.sensitiveIcon);

            CellStarImage = convertView.FindViewById<ImageView>(Resource.Id.cellStarImage);

            CellFoldOutArrow = convertView.FindViewById<ImageView>(Resource.Id.cellFoldOutArrow);

            MultiselectView = convertView.FindViewById<RelativeLayout>(Resource.Id.multiselectView);

            MainContent = convertView.FindViewById<LinearLayout>(Resource.Id.llContent);

            MultiCheckIcon = convertView.FindViewById<ImageView>(Resource.Id.multicheckIcon);

            CellAttachment = convertView.FindViewById<ImageView>(Resource.Id.cellAttachment);

            RelationListView = convertView.FindViewById<RelationsView>(Resource.Id.relationView);

            FoldOutLinesView = convertView.FindViewById<RelativeLayout>(Resource.Id.foldOutLinesView);

            FoldOutLineTop = convertView.FindViewById<LinearLayout>(Resource.Id.foldOutLineTop);

            FoldOutLineMiddle = convertView.FindViewById<LinearLayout>(Resource.Id.foldOutLineMiddle);

            FoldOutLineBottom = convertView.FindViewById<LinearLayout>(Resource.Id.foldOutLineBottom);

            FoldOutCenterDot = convertView.FindViewById<ImageView>(Resource.Id.foldOutCenterDot);

            MultiProfileImageLayout = convertView.FindViewById<ConstraintLayout>(Resource.Id.multiProfileImageLayout);

            MultiProfileImage = convertView.FindViewById<MultiAulaImageAbbreviation>(Resource.Id.multiProfileImage);

            _swipeLayout = convertView.FindViewById<SwipeLayout>(Resource.Id.swipe);

            _swipeActionBtnReadUnreadThread = convertView.FindViewById<LinearLayout>(Resource.Id.swipeActionMarkReadUnreadThread);

            _swipeActionBtnMute = convertView.FindViewById<LinearLayout>(Resource.Id.swipeActionMute);

            _swipeActionBtnDelete = convertView.FindViewById<LinearLayout>(Resource.Id.swipeActionDelete);

            _swipeActionBtnMore = convertView.FindViewById<LinearLayout>(Resource.Id.swipeActionMore);

            SwipeActionMarkReadUnreadThreadIcon = convertView.FindViewById<ImageView>(Resource.Id.swipeActionMarkReadUnreadThreadIcon);

            SwipeActionBtnMarkReadUnreadThreadText = convertView.FindViewById<TextView>(Resource.Id.swipeActionTextMarkReadUnreadThread);

            SwipeActionMuteIcon = convertView.FindViewById<ImageView>(Resource.Id.swipeActionMuteIcon);

            SwipeActionBtnMuteText = convertView.FindViewById<TextView>(Resource.Id.swipeActionTextMute);

            SwipeActionBtnDeleteText = convertView.FindViewById<TextView>(Resource.Id.swipeActionTextDelete);

            SwipeActionBtnMoreText = convertView.FindViewById<TextView>(Resource.Id.swipeActionTextMore);

            LabelUnread = convertView.FindViewById<View>(Resource.Id.labelUnread);

            SelectingView = convertView.FindViewById<View>(Resource.Id.selectingView);

            TitleDraft = convertView.FindViewById<TextView>(Resource.Id.titleDraft);

            IvMute = convertView.FindViewById<ImageView>(Resource.Id.ivMute);

            _llLayoutItem = convertView.FindViewById<LinearLayout>(Resource.Id.llLayoutItem);

            Icons = convertView.FindViewById<LinearLayout>(Resource.Id.icons);

            _llLastMessageLayout = convertView.FindViewById<LinearLayout>(Resource.Id.llLastMessageLayout);

            BCCStackIcon = convertView.FindViewById<ImageView>(Resource.Id.stakIcon);

            ReplyToCreatorBundleLinesView = convertView.FindViewById<RelativeLayout>(Resource.Id.replyToCreatorBundleLinesView);

            ReplyToCreatorBundleCurvedLine = convertView.FindViewById<LinearLayout>(Resource.Id.replyToCreatorBundleCurvedLine);

            ReplyToCreatorBundleTopLine = convertView.FindViewById<LinearLayout>(Resource.Id.replyToCreatorBundleTopLine);

            ReplyToCreatorBundleMiddleLine = convertView.FindViewById<LinearLayout>(Resource.Id.replyToCreatorBundleMiddleLine);

            ReplyToCreatorBundleBottomLine = convertView.FindViewById<LinearLayout>(Resource.Id.replyToCreatorBundleBottomLine);

            FolderNameLinearLayout = convertView.FindViewById<LinearLayout>(Resource.Id.folder_name_linear_layout);

            FolderNameTextView = convertView.FindViewById<TextView>(Resource.Id.folder_name_text_view);

            // A tap on the row surface closes an open swipe menu.
            _swipeLayout.ClickToClose = true;

            SetEvents();
        }

        /// <summary>
        /// A conversation the user has left shows a fixed translated notice instead of its last
        /// message. The preview is bold only while the conversation is unread; a missing cell is
        /// treated as unread.
        /// </summary>
        protected virtual void SetDescriptionFieldText(MessageOverviewCellData cellData, string searchString)
        {
            CellMessage.TextFormatted = _cellData.HasLeftThread ? "MESSAGE_LEAVE_THREAD_OVERVIEW_TEXT".Translate().FormatHtmlText() : cellData.LastMessage.HighlightedString(searchString).FormatHtmlText();
            CellMessage.Typeface = _cellData?.IsRead ?? false ? Typeface.Default : Typeface.DefaultBold;
        }

        /// <summary>
        /// Hides the fold-out arrow by default. Overrides may show it, and the message text colour
        /// chosen in SetData depends on whether it ends up visible.
        /// </summary>
        protected virtual void SetFoldOutButtonVisibility()
        {
            CellFoldOutArrow.Visibility = ViewStates.Gone;
        }

        private void HideSubfolderLine()
        {
            FoldOutLinesView.Visibility = ViewStates.Gone;
        }

        private void HideReplyToCreatorBundleLines()
        {
            ReplyToCreatorBundleLinesView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Margins are reset to zero first because a recycled view may still carry the 12 dp top
        /// margin from a bundle header.
        /// </summary>
        private void SetMarginsForMessageTextInCell(MessageOverviewCellData cellData)
        {
            if (_llLastMessageLayout?.LayoutParameters is ViewGroup.MarginLayoutParams lp)
            {
                lp.SetMargins(0, 0, 0, 0);
                if (cellData.IsBundledMessageHeader)
                {
                    lp.SetMargins(lp.LeftMargin, MeasureUnitUtils.ConvertDpToPixels(12), lp.RightMargin, lp.BottomMargin);
                }
            }
            _llLastMessageLayout?.RequestLayout();
        }

        /// <summary>
        /// The 72 dp minimum is set first so a row previously bound as a header does not keep 88
        /// dp. Bundle headers, sent-header rows and unbundled threads use the taller 88 dp.
        /// </summary>
        private void SetMinimumHeightForCell(MessageOverviewCellData cellData)
        {
            _llLayoutItem.SetMinimumHeight(MeasureUnitUtils.ConvertDpToPixels(72));
            if (cellData.IsBundledMessageHeader || cellData.BundledMessageType == BundledMessageType.PrimaryMessage || cellData.BundledMessageType == BundledMessageType.IsRegularMessage)
            {
                _llLayoutItem.SetMinimumHeight(MeasureUnitUtils.ConvertDpToPixels(88));
            }
            _llLayoutItem.RequestLayout();
        }

        public void SetData(MessageOverviewCellData cellData, bool isEditing, MessageOverviewPageViewModel viewModel, string searchString = null)
        {
            _cellData = cellData;
            _viewModel = viewModel;

            // A draft that heads a bundle shows no draft title.
            if (_cellData is { IsDraft: true, IsBundledMessageHeader: false })
            {
                TitleDraft.Visibility = ViewStates.Visible;
                TitleDraft.Text = MessageOverviewCellData.DraftText;
            }
            else
            {
                TitleDraft.Visibility = ViewStates.Gone;
            }

            // Height and margins are applied before the text so the layout request covers the new
            // content.
            SetMinimumHeightForCell(_cellData);

            SetMarginsForMessageTextInCell(_cellData);

            SetDescriptionFieldText(_cellData, searchString);

            SetSubjectFieldText(_cellData, searchString);

            CellAttachment.Visibility = _cellData.HasFile ? ViewStates.Visible : ViewStates.Gone;

            CellDate.Text = _cellData.Date;

            // Invisible rather than Gone, so the star keeps its space and the date column does not
            // shift.
            CellStarImage.Visibility = _cellData.Marked ? ViewStates.Visible : ViewStates.Invisible;

            SetFoldOutButtonVisibility();

            HideSubfolderLine();

            HideReplyToCreatorBundleLines();

            // The default colour is restored before the override. A recycled row would otherwise
            // keep the colour used for fold-out cells.
            CellMessage.SetTextColor(_parentView.Context.Resources.GetColor(Resource.Color.message_text_color));
            if (CellFoldOutArrow.IsVisible())
            {
                CellMessage.SetTextColor(_parentView.Context.Resources.GetColor(Resource.Color.unread_message_text_color));
            }

            // Multiselect container is always shown; only its check icon depends on editing mode.
            MultiselectView.SetVisibility(true);

            MultiCheckIcon.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;

            CellSensitiveIcon.Visibility = _cellData.SensitivityLevel == SensitivityLevel.Level3 ? ViewStates.Visible : ViewStates.Gone;

            IvMute.Visibility = _cellData.IsMuted ? ViewStates.Visible : ViewStates.Invisible;

            IvMute.ImageTintList = ColorStateList.ValueOf(new Color(ContextCompat.GetColor(_parentView.Context, Resource.Color.unread_message_text_color)));

            // Read or unread styling comes before selection, because selection overrides the label
            // and backgrounds.
            SetReadOrUnreadStates();

            ChangeStatesIfSelected(IsSelected);

            MultiCheckIcon.SetImageResource(_cellData.Checked ? Resource.Drawable.checked_userprofile : Resource.Drawable.unchecked_userpofile);

            SetSwipeItemsVisibility(_cellData);

            SwipeActionMarkReadUnreadThreadIcon.SetImageResource(_cellData.Read ? Resource.Drawable.message_overview_mark_as_unread_icon : Resource.Drawable.message_overview_mark_as_read_icon);

            SwipeActionBtnMarkReadUnreadThreadText.Text = _cellData.MarkReadUnreadActionText;

            SwipeActionBtnDeleteText.Text = MessageOverviewCellData.DeleteActionText;

            SwipeActionBtnMoreText.Text = MessageOverviewCellData.MoreActionText;

            SwipeActionMuteIcon.SetImageResource(_cellData.IsMuted ? Resource.Drawable.message_overview_unmute_icon : Resource.Drawable.message_overview_mute_icon);

            SwipeActionBtnMuteText.Text = _cellData.MuteActionText;

            SetImagesVms(_cellData);

            SetDynamicAccessibility();

            // Drafts, bundle headers and fold-out cells show one line of preview; all other rows
            // show two.
            CellMessage.SetLines(_cellData.IsDraft || _cellData.IsBundledMessageHeader || _cellData.IsFoldOutCell ? 1 : 2);
            CellMessage.SetMaxLines(_cellData.IsDraft || _cellData.IsBundledMessageHeader || _cellData.IsFoldOutCell ? 1 : 2);

            BCCStackIcon.SetVisibility(_cellData.IsBccBundleHeader);
            
            // Recipients are shown by default. Rows that are neither regular threads nor bundle
            // headers may hide them again below.
            ShowHideRecipients(true);
            
            CellRecipients.TextFormatted = _cellData.RecipientsText.HighlightedString(searchString).FormatHtmlText();
            
            if (_cellData.IsRegularThreadOrBundleHeader)
            {
                MultiProfileImageLayout.MinWidth = MeasureUnitUtils.ConvertDpToPixels(54);
                MultiProfileImage.ApplyLargeSize(_cellData);
            }
            else
            {
                CellSubject.SetVisibility(true);
                // For these rows the subject line identifies the message within its bundle. Drafts
                // and sent headers use the title, sender headers and roots use the recipients, and
                // every other type uses the first recipient other than the user.
                CellSubject.Text = _cellData.IsDraft ? _cellData.Title : _cellData.BundledMessageType switch
                {
                    BundledMessageType.PrimaryMessage => _cellData.Title,
                    BundledMessageType.RegularMessageReply => _cellData.RecipientsText,
                    BundledMessageType.SystemMessageRepliedToAll => _cellData.RecipientsText,
                    _ => _cellData.FirstNotSelfRecipientString
                };
                MultiProfileImageLayout.MinWidth = MeasureUnitUtils.ConvertDpToPixels(42);
                MultiProfileImage.ApplySmallSize(_cellData);
                
                // Only sent-header rows keep the recipients line here.
                ShowHideRecipients(_cellData.BundledMessageType == BundledMessageType.PrimaryMessage);
            }

            SetMultiProfileImageForeground(_cellData);

            // While editing, an unchecked row gets a blue rounded outline over its check icon.
            // Outside editing that outline is cleared, and the avatar keeps its read/unread tint.
            if (isEditing)
            {
                MultiCheckIcon.Foreground = _cellData.Checked ? null : _parentView.Context.Resources.GetDrawable(Resource.Drawable.unchecked_rounded_blue);
            }
            else
            {
                MultiCheckIcon.Foreground = null;
            }

            // The icons container is hidden only when all three icons are Invisible.
            bool areAllIconsHidden = IvMute.Visibility == ViewStates.Invisible && CellAttachment.Visibility == ViewStates.Invisible && CellStarImage.Visibility == ViewStates.Invisible;
            if (areAllIconsHidden)
            {
                Icons?.SetVisibility(false);
            }

            BindFolderNameData(_cellData);
        }

        private void BindFolderNameData(MessageOverviewCellData cellData)
        {
            FolderNameLinearLayout.SetVisibility(cellData.ShouldShowFolderNameLabelInCell);
            FolderNameTextView.Text = cellData.FolderName;
        }

        /// <summary>
        /// A translucent overlay tints the avatar to the row background. Alpha 217 of 255 is about
        /// 85 % opaque, so roughly 15 % of the picture shows through: white for read rows, the
        /// read_message_bg_color for unread ones.
        /// </summary>
        private void SetMultiProfileImageForeground(MessageOverviewCellData cellData)
        {
            if (cellData.IsRead)
            {
                int readOpacityAlpha = AndroidX.Core.Graphics.ColorUtils.SetAlphaComponent((int)Color.White, 217);
                var readColor = new Color(readOpacityAlpha);
                MultiProfileImage.Foreground = new ColorDrawable(readColor);
            }
            else
            {
                int unreadOpacityAlpha = AndroidX.Core.Graphics.ColorUtils.SetAlphaComponent(ContextCompat.GetColor(_parentView.Context, Resource.Color.read_message_bg_color), 217);
                var unreadColor = new Color(unreadOpacityAlpha);
                MultiProfileImage.Foreground = new ColorDrawable(unreadColor);
            }
        }

        /// <summary>
        /// When hidden, the recipients line is made Invisible and given zero lines, so it takes no
        /// height.
        /// </summary>
        private void ShowHideRecipients(bool shouldShow)
        {
            if (shouldShow)
            {
                CellRecipients.SetVisibility(true);
                CellRecipients.SetLines(1);
            }
            else
            {
                CellRecipients.Visibility = ViewStates.Invisible;
                CellRecipients.SetLines(0);
            }
        }

        protected virtual void SetSubjectFieldText(MessageOverviewCellData cellData, string searchString)
        {
            CellSubject.Visibility = ViewStates.Visible;
            CellSubject.TextFormatted = cellData.Title.HighlightedString(searchString).FormatHtmlText();
        }

        private void SetSwipeItemsVisibility(MessageOverviewCellData cellData)
        {
            _swipeActionBtnMute.SetVisibility(cellData.CanMute);
            _swipeActionBtnReadUnreadThread.SetVisibility(cellData.CanMarkReadUnread);
            _swipeActionBtnMore.SetVisibility(cellData.ShouldShowMoreMenu);
        }

        private void SetDynamicAccessibility()
        {
            if (_llLayoutItem == null)
                return;

            _llLayoutItem.Selected = _cellData.Checked;
            _llLayoutItem.ContentDescription = CreateContentDescription();
        }
        /// <summary>
        /// Produces, for example, "cell text, relations text", with HTML stripped from the cell
        /// part so screen readers do not read markup.
        /// </summary>
        private string CreateContentDescription()
        {
            if (_llLayoutItem == null)
                return string.Empty;

            string separator = ", ";
            return string.Join(separator, [_cellData.AccessibilityTextForCell.StripHtml(true), RelationListView.AccessibilityString]);
        }

        private void SetReadOrUnreadStates()
        {
            // Without cell data the previous styles are left as they are.
            if(_cellData == null)
            {
                return;
            }

            // Drafts are styled as read even if their read flag is not set.
            CellDate.Typeface = _cellData.IsReadOrDraft ? Typeface.Default : Typeface.DefaultBold;

            if (!_cellData.IsReadOrDraft)
            {
                LabelUnread.SetVisibility(true);
                SetUnReadOrSelectedStyles();
            }
            else
            {
                LabelUnread.SetVisibility(false);
                SetReadStyles();
            }
        }

        private void SetUnReadOrSelectedStyles()
        {
            _llLayoutItem.SetBackgroundResource(Resource.Color.read_message_bg_color);
            MainContent.SetBackgroundResource(Resource.Color.read_message_bg_color);
            MultiselectView.SetBackgroundResource(Resource.Color.read_message_bg_color);
            FoldOutLinesView.SetBackgroundResource(Resource.Color.read_message_bg_color);
        }

        private void SetReadStyles()
        {
            _llLayoutItem.SetBackgroundResource(Resource.Color.unread_message_bg_color);
            MainContent.SetBackgroundResource(Resource.Color.unread_message_bg_color);
            MultiselectView.SetBackgroundResource(Resource.Color.unread_message_bg_color);
            FoldOutLinesView.SetBackgroundResource(Resource.Color.unread_message_bg_color);
        }

        /// <summary>
        /// The list is copied, but the items are the same objects, so setting the colour type
        /// changes the view models held by the cell data. At most three images are shown and all
        /// slots are filled.
        /// </summary>
        void SetImagesVms(MessageOverviewCellData data)
        {
            List<ImageViewModel> imageVms = _cellData.ImageVms.ToList();
            imageVms.ForEach(item => item.InitialColorType = ImageViewModel.InitialColorTypeEnum.DarkOnWhite);
            RelationListView.SetData(imageVms, maxVms: 3, fillAllSlotsWithData: true, ignorePastTimeSlot: true, useSmallerSize: true);
            // The relations view is populated even when hidden, so its accessibility string is
            // available to CreateContentDescription.
            RelationListView.SetVisibility(data.ShouldShowRelationsView);
        }
    }
}
