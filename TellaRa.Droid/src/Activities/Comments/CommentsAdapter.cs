/*
 * Adapts a CommentPagedListViewModel to a sectioned RecyclerView. Row 0 of a section is a
 * top-level comment, and later rows are replies to it. GetItemViewTypeForCell picks one of three
 * cell kinds from the comment at a slot. OnCreateViewHolderForCell builds the matching holder and
 * forwards its actions to the public callbacks, and OnBindViewHolderForCell fills it from the view
 * model. Section headers are not drawn, because their create and bind methods produce nothing.
 * Callers assign the callbacks, and any callback left unset is skipped.
 */
using System;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Comments;
using TellaRa.ViewModels.ReportContent;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Activities.Comments
{
    public class CommentsAdapter : RecycleViewSectionAdapter
    {
        /// <summary>
        /// Read on every count, type and bind call, so changes show only once the RecyclerView is
        /// told to refresh.
        /// </summary>
        public CommentPagedListViewModel CommentPageViewmodel;

        public Action<CommentViewModel> OnLoadMoreCellClicked;

        public Action<CommentViewModel> OnAnswerCommentClicked;

        public Action<CommentViewModel> OnEditCommentClicked;

        public Action<CommentViewModel> OnDeleteCommentClicked;

        public EventHandler<CommentViewModel> OnCellLongClicked;

        /// <summary>
        /// View-type codes returned by GetItemViewTypeForCell and switched on in
        /// OnCreateViewHolderForCell; the two must agree.
        /// </summary>
        const int COMMENT_CELL_TYPE_NORMAL = 1;
        const int COMMENT_CELL_TYPE_LOAD_MORE = 2;
        const int COMMENT_CELL_TYPE_REMOVED = 3;
        public Action<ReportContentPageViewModel> OnReportSuccess;

        public CommentsAdapter(CommentPagedListViewModel commentViewmodel)
        {
            CommentPageViewmodel = commentViewmodel;
        }

		public override int ItemsInSectionCount(int section)
		{
            return CommentPageViewmodel.RowCount(section);
		}

		public override int SectionCount()
		{
            return CommentPageViewmodel.SectionCount();
		}

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // Row 0 is the section's top comment, and any later row is treated as a reply and gets
            // the reply spacer.
            bool isSubComment = indexPath.Row > 0;
            var commentViewModel = CommentPageViewmodel.GetComment(indexPath.Row, indexPath.Section);

            if (holder is CommentCellViewHolder commentCellViewHolder)
            {
                commentCellViewHolder.BindData(commentViewModel,
                    new CommentViewModel.CommentDisplayConfig
                    {
                        CanReplyTo = CommentPageViewmodel.AllowComment,
                        CanEdit = CommentPageViewmodel.CanEditComment(commentViewModel),
                        IsFirstComment = indexPath != null && indexPath.Section == 0 && indexPath.Row == 0,
                        IsSubComment = isSubComment
                    });
            }
            else if (holder is LoadMoreCommentCellViewHolder loadMoreCommentCellViewHolder)
            {
                // This holder type was chosen because GetComment returned null for this slot, so
                // this branch is the normal path.
                if (commentViewModel == null)
                {
                    // Load more cell is not in the list
                    if (isSubComment)
                    {
                        // For a reply slot, binds the section's top comment instead, so the
                        // load-more action reports which thread to expand. For example, row 3 of
                        // section 2 binds the comment at row 0 of section 2.
                        commentViewModel = CommentPageViewmodel.GetComment(0, indexPath.Section);
                    }

                    // For a top-level slot the comment stays null, and the holder falls back to
                    // the shared default load-more text.
                    loadMoreCommentCellViewHolder.BindData(commentViewModel, indexPath.Section == 0 && indexPath.Row == 0, isSubComment);
                }
            }
            else if (holder is RemovedCommentCellViewHolder removedCommentCellViewHolder)
            {
                removedCommentCellViewHolder.BindData(commentViewModel, indexPath.Section == 0 && indexPath.Row == 0, isSubComment);
            }
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(Android.Views.ViewGroup parent, int viewType)
        {
            // Each holder's events are wired once, at creation. The lambdas forward whatever
            // comment the holder passes, so recycled holders need no rewiring.
            switch (viewType)
            {
                case COMMENT_CELL_TYPE_LOAD_MORE:
                    {
                        var loadMoreCommentCellViewHolder = new LoadMoreCommentCellViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.load_more_comments_cell, parent, false));
                        loadMoreCommentCellViewHolder.ActionLoadMore += (CommentViewModel comment) =>
                        {
                            OnLoadMoreCellClicked?.Invoke(comment);
                        };

                        return loadMoreCommentCellViewHolder;
                    }

                case COMMENT_CELL_TYPE_NORMAL:
                    {
                        var commentCellViewHolder = new CommentCellViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.comment_cell, parent, false));
                        commentCellViewHolder.ActionAnswerBtnClicked += (CommentViewModel comment) =>
                        {
                            OnAnswerCommentClicked?.Invoke(comment);
                        };

                        commentCellViewHolder.ActionDeleteComment += (CommentViewModel comment) =>
                        {
                            OnDeleteCommentClicked?.Invoke(comment);
                        };

                        commentCellViewHolder.ActionEditComment += (CommentViewModel comment) =>
                        {
                            OnEditCommentClicked?.Invoke(comment);
                        };

                        commentCellViewHolder.ActionLoadMore += (CommentViewModel comment) =>
                        {
                            OnLoadMoreCellClicked?.Invoke(comment);
                        };

                        commentCellViewHolder.ActionOnReportSuccess += (ReportContentPageViewModel data) =>
                        {
                            OnReportSuccess?.Invoke(data);
                        };

                        commentCellViewHolder.OnLongClick += (object sender, CommentViewModel comment) =>
                        {
                            OnCellLongClicked?.Invoke(sender, comment);
                        };

                        return commentCellViewHolder;
                    }

                case COMMENT_CELL_TYPE_REMOVED:
                    {
                        var removedCommentCellViewHolder = new RemovedCommentCellViewHolder(Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.removed_comment_cell, parent, false));
                        removedCommentCellViewHolder.ActionLoadMore += (CommentViewModel comment) =>
                        {
                            OnLoadMoreCellClicked?.Invoke(comment);
                        };

                        return removedCommentCellViewHolder;
                    }
            }

            // An unknown view type yields null.
            return null;
        }

		public override int GetItemViewTypeForCell(IndexPath position)
		{
            var comment = CommentPageViewmodel.GetComment(position.Row, position.Section);
			// An empty slot means more can be loaded there. Deleted and reported comments share
			// the removed cell, and every other comment is a normal cell.
			if (comment == null)
			{
                return COMMENT_CELL_TYPE_LOAD_MORE;
			}
            else if (comment.IsDeleted || comment.IsReported)
            {
                return COMMENT_CELL_TYPE_REMOVED;
            }
            else
            {
				return COMMENT_CELL_TYPE_NORMAL;
			}
		}

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(Android.Views.ViewGroup parent, int viewType)
        {
            return null;
        }
    }
}
