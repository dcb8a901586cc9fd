/*
 * Binds one comment row of a RecyclerView: author, date, avatar, text, an unread marker, a "load
 * more replies" row, and the reply and more-actions buttons. The constructor looks up the views
 * and attaches click handlers once. BindData runs on every bind and stores the current
 * CommentViewModel in a field that every click handler reads, so a recycled holder acts on the
 * comment it last showed. User actions are not handled here; they go out through the public Action
 * and EventHandler fields, and nothing happens for a field left null.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Enums.Comments;
using TellaRa.Locales;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Comments;
using TellaRa.ViewModels.ReportContent;
using static TellaRa.ViewModels.Comments.CommentViewModel;
using Color = Android.Graphics.Color;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;
using Android.Content;
using System.Threading.Tasks;

namespace TellaRa.Droid.Activities.Comments
{
    public class CommentCellViewHolder : RecyclerView.ViewHolder
    {
        private TextView _authorTextView, _commentTextView, _timeStampTextView;
        private AulaImageAbbreviation _profilePicture;
        private ViewGroup _moreActionsBtn;
        private LinearLayout _answerBtn, _addReplyToCommentView;
        private TextView _replyOnCommentTextView, _bullet;
        private View _subViewSpacer, _subViewSpacerAboveComment;
        private LinearLayout _loadMoreView;
        private ProgressBar _progressBar;
        private TextView _loadMoreText, _unreadTextView;
        
        public Action<CommentViewModel> ActionEditComment;
        public Action<CommentViewModel> ActionDeleteComment;
        public Action<CommentViewModel> ActionAnswerBtnClicked;
        public Action<CommentViewModel> ActionLoadMore;
        public EventHandler<CommentViewModel> OnLongClick;
        public Action<ReportContentPageViewModel> ActionOnReportSuccess;

        /// <summary>
        /// Copied from the display config on each bind and read only when the more-actions menu is
        /// opened, so the menu follows the config of the last bind.
        /// </summary>
        private bool _canEdit;
        /// <summary>
        /// The comment shown by the last BindData call; it is null until the first bind.
        /// </summary>
        private CommentViewModel _commentViewModel;

        /// <summary>
        /// Lookups and handler subscriptions happen here rather than in BindData, so recycling a
        /// holder never attaches a second handler to the same view.
        /// </summary>
        public CommentCellViewHolder(View itemView) : base(itemView)
        {
            BindView(itemView);
            AddEventHandlers(itemView);
            SetAccessibilityText();
            SetStaticText();
        }

        private void BindView(View currentCell)
        {
            _authorTextView = currentCell.FindViewById<TextView>(Resource.Id.authorTextView);
            _bullet = currentCell.FindViewById<TextView>(Resource.Id.bullet);
            _commentTextView = currentCell.FindViewById<TextView>(Resource.Id.commentTextView);
            _timeStampTextView = currentCell.FindViewById<TextView>(Resource.Id.timeStampTextView);
            _profilePicture = currentCell.FindViewById<AulaImageAbbreviation>(Resource.Id.profilePicture);
            _moreActionsBtn = currentCell.FindViewById<ViewGroup>(Resource.Id.moreActionsBtn);
            _answerBtn = currentCell.FindViewById<LinearLayout>(Resource.Id.answerBtn);

            _addReplyToCommentView = currentCell.FindViewById<LinearLayout>(Resource.Id.addReplyToCommentView);
            _replyOnCommentTextView = currentCell.FindViewById<TextView>(Resource.Id.replyOnCommentTextView);
            _subViewSpacer = currentCell.FindViewById<View>(Resource.Id.subViewSpacer);
            _subViewSpacerAboveComment = currentCell.FindViewById<View>(Resource.Id.subViewSpacerAboveComment);
            _replyOnCommentTextView.Text = COMMENTS_ANSWER;

            _loadMoreView = currentCell.FindViewById<LinearLayout>(Resource.Id.loadMoreView);
            _progressBar = currentCell.FindViewById<ProgressBar>(Resource.Id.progressBar);
            _loadMoreText = currentCell.FindViewById<TextView>(Resource.Id.loadMoreText);

            _unreadTextView = currentCell.FindViewById<TextView>(Resource.Id.unreadTextView);
        }

        private void AddEventHandlers(View itemView)
        {
            _answerBtn.Click += AnswerBtnClick;
            _moreActionsBtn.Click += MoreBtnClick;
            _loadMoreView.Click += LoadMoreViewClick;
            itemView.LongClick += OnLongClickInvoke;
        }

        private void SetAccessibilityText()
        {
            // This is only the initial description; BindLoadMoreSection replaces it with the
            // lower-cased formatted text on every bind.
            _loadMoreText.ContentDescription = CommentPagedListViewModel.COMMENT_LOAD_REPLY + " " + AccessibilityGenericTexts.BUTTON;
            _replyOnCommentTextView.ContentDescription = COMMENTS_ANSWER + " " + AccessibilityGenericTexts.BUTTON;
            _moreActionsBtn.ContentDescription = ACCESS_MORE;
        }
        
        private void SetStaticText()
        {
            _unreadTextView.Text = UNREAD_LABEL;
        }

        private void OnLongClickInvoke(object sender, View.LongClickEventArgs args)
        {
            OnLongClick?.Invoke(sender, _commentViewModel);
        }

        private void LoadMoreViewClick(object sender, EventArgs e)
        {
            // Invisible rather than Gone keeps the row's height while the progress bar shows. On
            // the next bind, BindLoadMoreSection sets the progress bar back to Gone and the row
            // back to its model visibility.
            _loadMoreView.Visibility = ViewStates.Invisible;
            _progressBar.Visibility = ViewStates.Visible;
            ActionLoadMore?.Invoke(_commentViewModel);
        }

        private void AnswerBtnClick(object sender, EventArgs e)
        {
            ActionAnswerBtnClicked?.Invoke(_commentViewModel);
        }

        /// <summary>
        /// The field is set first because BindLoadMoreSection, ShowAsUnreadIfNeeded and
        /// BindSpacingAndLayout read _commentViewModel rather than their argument.
        /// BindSpacingAndLayout runs after ShowAsUnreadIfNeeded, which colours the same spacer
        /// whose visibility it then decides.
        /// </summary>
        public void BindData(CommentViewModel commentViewModel, CommentDisplayConfig config)
        {
            _commentViewModel = commentViewModel;
            BindLoadMoreSection(commentViewModel);
            BindActionsSection(commentViewModel, config);
            BindProfileSection(commentViewModel);
            BindCommentContent(commentViewModel);
            ShowAsUnreadIfNeeded();
            BindSpacingAndLayout(config);
        }

        private void ShowAsUnreadIfNeeded()
        {
            Utils.Utils.SetVisibility(_unreadTextView, _commentViewModel.ShouldShowUnreadLine);

            // The dot is wrapped in an InsetDrawable with 8dp on its right side only, leaving a
            // gap before the author name. It is set as the start drawable only when IsUnread and
            // cleared otherwise, so a recycled row does not keep an old dot.
            Drawable dot = ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.textview_circle);
            var inset = (int)Utils.Utils.GetPxFromDp(ItemView.Context, 8f);
            InsetDrawable insetDot = new InsetDrawable(dot, 0, 0, inset, 0);
            _authorTextView.SetCompoundDrawablesWithIntrinsicBounds(_commentViewModel.IsUnread ? insetDot : null, null, null, null);
            
            // The spacer above the comment takes the primary colour as the unread divider when
            // ShouldShowUnreadLine is true, and the neutral spacing colour otherwise.
            var color = ColorUtils.GetColor(ItemView.Context,
                _commentViewModel.ShouldShowUnreadLine ? Resource.Color.color_primary : Resource.Color.comment_spacing);
            _subViewSpacerAboveComment.SetBackgroundColor(color);
        }

        private void BindLoadMoreSection(CommentViewModel commentViewModel)
        {
            Utils.Utils.SetVisibility(_loadMoreView, commentViewModel.ShouldShowLoadSubComment);
            _progressBar.Visibility = ViewStates.Gone;
            // The reply count is formatted into the placeholder of COMMENT_LOAD_REPLY, with 0 used
            // when there is no count; for example, a CommentCount of 4 puts 4 in that placeholder.
            _loadMoreText.Text = string.Format(CommentPagedListViewModel.COMMENT_LOAD_REPLY,
                _commentViewModel?.CommentCount ?? 0);
            _loadMoreText.ContentDescription = _loadMoreText.Text.ToLower();
            // The bullet follows the load-more row's visibility, so both appear or vanish
            // together.
            Utils.Utils.SetVisibility(_bullet, commentViewModel.ShouldShowLoadSubComment);
        }

        private void BindActionsSection(CommentViewModel commentViewModel, CommentDisplayConfig config)
        {
            _canEdit = config.CanEdit;
            Utils.Utils.SetVisibility(_moreActionsBtn, commentViewModel.ShouldShowMoreActionButton);
            // The reply button appears only for top-level comments that the config allows replies
            // to; sub-comments never get it.
            Utils.Utils.SetVisibility(_answerBtn, config != null && !config.IsSubComment && config.CanReplyTo);
        }


        private void BindProfileSection(CommentViewModel commentViewModel)
        {
            _authorTextView.Text = commentViewModel.AuthorName;
            _timeStampTextView.Text = commentViewModel.DisplayedDate;
            _profilePicture.SetProfileImageOrInitials(commentViewModel.CommentCreator?.GetProfileImageViewModel(), true);
        }
        private void BindCommentContent(CommentViewModel commentViewModel)
        {
            _commentTextView.Text = commentViewModel.Content;
        }

        private void BindSpacingAndLayout(CommentDisplayConfig config)
        {
            // Sub-comments get the indentation spacer. The spacer above the comment shows for an
            // unread line, or between top-level comments after the first, so the first top-level
            // comment and all sub-comments have none unless unread.
            Utils.Utils.SetVisibility(_subViewSpacer, config.IsSubComment);
            var shouldShowSpacing = _commentViewModel.ShouldShowUnreadLine || config != null && !config.IsFirstComment && !config.IsSubComment;
            Utils.Utils.SetVisibility(_subViewSpacerAboveComment, shouldShowSpacing);
        }

        private void MoreBtnClick(object sender, EventArgs e)
        {
            // This repeats the bind-time check, since the button's visibility and this guard come
            // from the same property.
            if (_commentViewModel.ShouldShowMoreActionButton)
            {
                // Menu item ids start at 1 and follow the array order, and the click handler
                // subtracts 1 to get the array index back. With three actions the ids are 1, 2 and
                // 3, and tapping id 2 selects moreActionItems[1].
                int itemId = 1;
                // The array is built on each tap and captured by the click handler below, which
                // maps ids back into this same array.
                SimpleDropdownPickerModel<CommentDropDownEnumeration>[] moreActionItems = _commentViewModel.MoreAction(_canEdit).ToArray();

                PopupMenu menu = new PopupMenu(ItemView.Context, _moreActionsBtn);
                foreach (var item in moreActionItems)
                {
                    menu.Menu.Add(0, itemId, itemId, item.Text);
                    itemId++;
                }

                // None of the three action methods awaits anything, so each finishes
                // synchronously; any enum value without a case is ignored.
                menu.MenuItemClick += async (s, menuEventArgs) =>
                {
                    var index = menuEventArgs.Item.ItemId - 1;
                    switch (moreActionItems[index].Data)
                    {
                        case CommentDropDownEnumeration.Edit:
                            await EditComment();
                            break;
                        case CommentDropDownEnumeration.Delete:
                            await DeleteComment();
                            break;
                        case CommentDropDownEnumeration.Report:
                            await ReportComment();
                            break;
                    }
                };
                menu.Show();
            }
        }

        private async Task ReportComment()
        {
            // The report screen gets the comment id, the Comments report type and
            // ActionOnReportSuccess, so the success callback is handed on rather than invoked
            // here.
            var newIntent = ReportActivity.NewIntent(ItemView.Context,
                new ReportActivityParameters(
                    new ReportContentPageViewModel { Id = _commentViewModel.Id, ReportEnum = ReportEnum.Comments },
                    ActionOnReportSuccess));
            ItemView.Context.StartActivity(newIntent);
            
            return;
        }

        private async Task DeleteComment()
        {
            ActionDeleteComment?.Invoke(_commentViewModel);
            return;
        }

        private async Task EditComment()
        {
            ActionEditComment?.Invoke(_commentViewModel);
            return;
        }
    }
}
