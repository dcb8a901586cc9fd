/*
 * Feeds a RecyclerView with a copy of the view model's posts plus one trailing status cell. Posts
 * holds the copy taken by RefreshData, so the adapter's list changes only through RefreshData or
 * UpdateListAfterDeletePost. Each bind hands a post to PostListViewHolder and rewires the holder's
 * callbacks to this adapter's events, which the owning screen subscribes to. Binding the row six
 * places before the end raises OnLoadMoreDelegate so more posts can be fetched. The last position
 * always holds the status cell, which shows ListStatusText.
 */
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.Post;
using System;
using Android.Content;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Adapters;
using TellaRa.ViewModels;
using System.Collections.Generic;
using Android.Views;
using System.Linq;
using System.Threading.Tasks;
using Java.Lang;

namespace TellaRa.Droid.Activities.Posts.PostsList
{
    public class PostListAdapter : RecyclerSwipeAdapter
    {
        /// <summary>
        /// Rows from the end at which paging starts. With 20 posts, binding position 14 (20 - 5 -
        /// 1) raises OnLoadMoreDelegate. With fewer than 6 posts the trigger position is negative
        /// and is never bound.
        /// </summary>
        private const int PRE_LOAD_COUNT = 5;
        private readonly Context _context;
        /// <summary>
        /// The owner sets the root view size, and every bound holder receives it to size the
        /// content of long posts.
        /// </summary>
        public int RootViewHeight { get; set; }
        public int RootViewWidth { get; set; }

        private const int PostViewType = 0;
        private const int NoItemViewType = 1;

        private readonly PostListViewModel _postListViewModel;

        /// <summary>
        /// The handler returns a Task&lt;bool&gt;. DeletePostInvoke awaits it but ignores the
        /// result, so removing the row is done separately through UpdateListAfterDeletePost.
        /// </summary>
        public event Func<PostViewModel, Task<bool>>? OnDeletePostAction;

        public event Action<PostViewModel>? OnEditPostAction;

        public event Action<PostViewModel>? OnReportPostAction;

        public event Action<PostViewModel>? OnViewPostAction;
        
        public event Action<PostViewModel>? OnGoToCommentViewAction;

        public PostListAdapter(Context context, PostListViewModel viewModel)
        {
            _context = context;
            _postListViewModel = viewModel;
            RefreshData();
        }

        public event Action? OnLoadMoreDelegate;

        public List<PostViewModel> Posts { get; set; }

        public void RefreshData()
        {
            // Takes a copy, so later changes to the view model list are not seen until this runs
            // again. The adapter raises no change notification here itself.
            Posts = _postListViewModel.Posts.ToList();
        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            if (viewHolder is PostListViewHolder myPostListViewHolder)
            {
                // The footer position equals Posts.Count and is never a post. This check also
                // covers a holder bound after Posts has shrunk.
                if (Posts.Count <= position)
                {
                    return;
                }

                myPostListViewHolder.UpdateUi(Posts[position], RootViewHeight, RootViewWidth);

                // The callbacks are reassigned on every bind and replace those from the holder's
                // previous row, so a recycled holder raises events only for its current binding.
                myPostListViewHolder.OnDeletePostAction = DeletePostInvoke;
                myPostListViewHolder.OnReportPostAction = post => OnReportPostAction?.Invoke(post);
                myPostListViewHolder.OnEditPostAction = post => OnEditPostAction?.Invoke(post);
                myPostListViewHolder.OnViewPostAction = post => OnViewPostAction?.Invoke(post);
                myPostListViewHolder.OnGoToCommentViewAction = post => OnGoToCommentViewAction?.Invoke(post);

                if (position == Posts.Count - PRE_LOAD_COUNT - 1)
                {
                    OnLoadMoreDelegate?.Invoke();
                }
            }
            else if (viewHolder is NoDataViewHolder viewHolderData)
            {
                // The status cell also appears below a non-empty list. Its text is read from the
                // view model on each bind.
                viewHolderData.NoDataTextView.Text = _postListViewModel.ListStatusText;
            }
        }

        public async void DeletePostInvoke(PostViewModel obj)
        {
            await OnDeletePostAction.Invoke(obj);
        }

        public void UpdateListAfterDeletePost(PostViewModel obj)
        {
            // IndexOf relies on PostViewModel equality, and a post not in the copy gives -1, which
            // changes nothing. Only the adapter's copy is changed, not the view model's list.
            var index = Posts.IndexOf(obj);
            if (Posts.Count > index && index > -1)
            {
                Posts.RemoveAt(index);
                NotifyItemRemoved(index);
            }
        }

        public override int GetSwipeLayoutResourceId(int position)
        {
            // Every row uses the same swipe layout id, which is also the one PostListViewHolder
            // looks up.
            return Resource.Id.swipe;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case PostViewType:
                    View v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.post_list_cell, parent, false);
                    return new PostListViewHolder(v, _context, this);
                case NoItemViewType:
                    var viewHolder = NoDataCellViewHolderManager.CreateNoDataViewHolder(parent);
                    viewHolder.ItemView.SetBackgroundResource(Resource.Color.timeline_line_color);
                    return viewHolder;
                default:
                    return default;
            }
        }

        public override int GetItemViewType(int position)
        {
            // The position after the last post is the status cell; with no posts that is position
            // 0.
            if (Posts.Count == position)
            {
                return NoItemViewType;
            }

            return PostViewType;
        }

        public override int ItemCount
        {
            get
            {
                // Both branches give Posts.Count + 1, so an empty list yields only the status
                // cell.
                if (!Posts.Any())
                {
                    return 1;
                }

                return Posts.Count + 1;
            }
        }
    }
}
