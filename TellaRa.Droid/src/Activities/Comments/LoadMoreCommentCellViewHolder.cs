/*
 * Draws the load-more row in a comment list and reports taps on it. BindData sets the spacers for
 * a top-level or reply position, shows the tap target and chooses its text. A tap swaps the target
 * for a spinner and passes the bound comment to ActionLoadMore. The swap lasts until the holder is
 * bound again, which resets both views.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Comments;

namespace TellaRa.Droid.Activities.Comments
{
    public class LoadMoreCommentCellViewHolder : RecyclerView.ViewHolder
    {
        View _subViewSpacer;
        View _subViewSpacerAboveComment;
        LinearLayout _loadMoreView;
        ProgressBar _progressBar;
        TextView _loadMoreText;
        CommentViewModel _commentViewModel;

        public Action<CommentViewModel> ActionLoadMore;

        public LoadMoreCommentCellViewHolder(View itemView) : base(itemView)
        {
            BindView(itemView);
        }

		public void BindData(CommentViewModel commentViewModel, bool isFirstComment, bool isSubComment = false)
		{
            _commentViewModel = commentViewModel;
            // The upper spacer shows only for a top-level row that is not the list's first, and a
            // reply gets the side spacer instead. At most one spacer is ever visible; the very
            // first top-level row shows neither.
            _subViewSpacerAboveComment.Visibility = !isSubComment && !isFirstComment ? ViewStates.Visible : ViewStates.Gone;
            _subViewSpacer.Visibility = isSubComment ? ViewStates.Visible : ViewStates.Gone;
            _loadMoreView.Visibility = ViewStates.Visible;
            _progressBar.Visibility = ViewStates.Gone;
            // With no comment bound, the shared default text is used; otherwise the comment
            // supplies its own text.
            _loadMoreText.Text = commentViewModel == null ? CommentPagedListViewModel.COMMENT_LOAD_MORE_COMMENT : commentViewModel.LoadMoreText;
        }

		void BindView(View itemView)
		{
            _subViewSpacer = itemView.FindViewById<View>(Resource.Id.sub_comment_spacer_view);
            _subViewSpacerAboveComment = itemView.FindViewById<View>(Resource.Id.spacer_above_comment_view);
            _loadMoreView = itemView.FindViewById<LinearLayout>(Resource.Id.bottom_comment_view_load_more_view);
            // Subscribed once from the constructor, so rebinding never adds further handlers.
            _loadMoreView.Click += LoadMoreViewClick;
            _progressBar = itemView.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            _loadMoreText = itemView.FindViewById<TextView>(Resource.Id.bottom_comment_view_load_more_text);
		}

        void LoadMoreViewClick(object sender, EventArgs e)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _loadMoreView.Visibility = ViewStates.Invisible;
                _progressBar.Visibility = ViewStates.Visible;
            });

            // Passes whatever comment was last bound, which may be null for a top-level slot.
            ActionLoadMore?.Invoke(_commentViewModel);
        }
    }
}
