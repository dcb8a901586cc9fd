/*
 * Shows a removed comment with its date, and optionally a control for loading its replies. The
 * constructor finds the views, fixes the control's label and hooks its tap. BindData fills in the
 * text and date, hides the spinner, and shows the control only when ShouldShowLoadSubComment is
 * true. A tap hides the control, shows the spinner and hands the bound comment to ActionLoadMore.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Comments;

namespace TellaRa.Droid.Activities.Comments
{
	public class RemovedCommentCellViewHolder : RecyclerView.ViewHolder
	{
        View _subViewSpacer;
        View _subViewSpacerAboveComment;
        TextView _commentRemovedTextView;
        TextView _timeStampTextView;
        LinearLayout _loadMoreView;
        ProgressBar _progressBar;
        TextView _loadMoreText;
        CommentViewModel _commentViewModel;

        public Action<CommentViewModel> ActionLoadMore { get; set; }

        public RemovedCommentCellViewHolder(View itemView) : base(itemView)
		{
            _subViewSpacer = itemView.FindViewById<View>(Resource.Id.sub_comment_spacer_view);
            _subViewSpacerAboveComment = itemView.FindViewById<View>(Resource.Id.spacer_above_comment_view);
            _commentRemovedTextView = itemView.FindViewById<TextView>(Resource.Id.comment_removed_text);
            _timeStampTextView = itemView.FindViewById<TextView>(Resource.Id.comment_timestamp_text);
            _loadMoreView = itemView.FindViewById<LinearLayout>(Resource.Id.bottom_comment_view_load_more_view);
            _progressBar = itemView.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            _loadMoreText = itemView.FindViewById<TextView>(Resource.Id.bottom_comment_view_load_more_text);
            // The label is set once here rather than on each bind, because every removed row uses
            // the same text.
            _loadMoreText.Text = CommentPagedListViewModel.COMMENT_LOAD_REPLY;
            // Hooked once per holder, so recycling does not stack handlers.
            _loadMoreView.Click += LoadMoreViewClick;
        }

		void LoadMoreViewClick(object sender, EventArgs e)
		{
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                // Invisible rather than Gone keeps the control's space in the layout while the
                // spinner shows.
                _loadMoreView.Visibility = ViewStates.Invisible;
                _progressBar.Visibility = ViewStates.Visible;
            });

            ActionLoadMore?.Invoke(_commentViewModel);
		}

		public void BindData(CommentViewModel commentViewModel, bool isFirstComment, bool isSubComment = false)
		{
            _commentViewModel = commentViewModel;
            // Unlike the load-more cell, this holder reads properties of the comment straight
            // away, so it needs a non-null comment.
            _commentRemovedTextView.Text = commentViewModel.CommentIsRemovedText;
            _timeStampTextView.Text = commentViewModel.DisplayedDate;
            // Clears a spinner left over from a tap made before this holder was recycled.
            _progressBar.Visibility = ViewStates.Gone;
            _loadMoreView.Visibility = commentViewModel.ShouldShowLoadSubComment ? ViewStates.Visible : ViewStates.Gone;

            // Uses the same spacer rule as the load-more cell: the upper spacer only for a
            // top-level row that is not first, and the side spacer only for a reply.
            _subViewSpacerAboveComment.Visibility = !isSubComment && !isFirstComment ? ViewStates.Visible : ViewStates.Gone;
            _subViewSpacer.Visibility = isSubComment ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
