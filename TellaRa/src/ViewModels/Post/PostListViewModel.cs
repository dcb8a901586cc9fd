using TellaRa.Enums.Posts;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Notification;
using I18NPortable;

namespace TellaRa.ViewModels.Post
{
    /// <summary>
    /// The post list: a page of ten posts at a time, newest first, under the chosen filter.
    /// </summary>
    public class PostListViewModel
    {
        public static string POSTS_FILTER_LABEL => "POSTS_FILTER_ALL".Translate();
        public static string POSTS_FILTER_UNREAD => "POSTS_FILTER_UNREAD".Translate();
        public static string POSTS_FILTER_MARKED => "POSTS_FILTER_IMPORTANT".Translate();
        public static string POSTS_FILTER_STAFFS_FOR_EMPLOYEES => "POSTS_FILTER_EMPLOYEES".Translate();
        public static string POSTS_FILTER_STAFFS_FOR_GUARDIANS_AND_CHILDREN => "POSTS_FILTER_STAFF".Translate();
        public static string POSTS_FILTER_PARENTS => "POSTS_FILTER_PARENTS".Translate();
        public static string POSTS_FILTER_STUDENTS => "POSTS_FILTER_CHILDREN".Translate();
        public static string POSTS_FILTER_OWN => "POSTS_FILTER_OWN".Translate();
        public static string POSTS_TOAST_TEXT => "POSTS_NEW_POSTS_TOAST".Translate();

        private readonly PostServiceManager _postServiceManager;

        public PostListViewModel() : this(new PostServiceManager())
        {
        }

        public PostListViewModel(PostServiceManager postServiceManager)
        {
            _postServiceManager = postServiceManager;
        }

        public PostTableFilterViewModel PostTableFilterViewModel { get; } = new PostTableFilterViewModel();

        public List<PostViewModel> Posts { get; private set; } = new List<PostViewModel>();

        public bool HasMorePosts { get; private set; }

        /// <summary>
        /// The text of the row below the posts: the no-posts text when the list is empty.
        /// </summary>
        public string ListStatusText => Posts.Any() ? string.Empty : "POSTS_NO_POSTS".Translate();

        public static string GetFilterText(PostFilterTypeEnum type) => type switch
        {
            PostFilterTypeEnum.Unread => POSTS_FILTER_UNREAD,
            PostFilterTypeEnum.IsImportant => POSTS_FILTER_MARKED,
            PostFilterTypeEnum.FromStaff => ProfileManager.Instance.IsEmployee()
                ? POSTS_FILTER_STAFFS_FOR_EMPLOYEES
                : POSTS_FILTER_STAFFS_FOR_GUARDIANS_AND_CHILDREN,
            PostFilterTypeEnum.FromParents => POSTS_FILTER_PARENTS,
            PostFilterTypeEnum.FromStudents => POSTS_FILTER_STUDENTS,
            PostFilterTypeEnum.OwnPost => POSTS_FILTER_OWN,
            _ => POSTS_FILTER_LABEL
        };

        /// <summary>
        /// Loads the first page again and replaces the list.
        /// </summary>
        public async Task RefreshData(CancellationToken ctoken = default)
        {
            PostTableFilterViewModel.ResetPage();
            var result = await _postServiceManager.GetPosts(PostTableFilterViewModel, ctoken);
            if (ctoken.IsCancellationRequested || result == null)
                return;

            Posts = result.Posts?.Select(x => new PostViewModel(x)).ToList() ?? new List<PostViewModel>();
            HasMorePosts = result.HasMorePosts;
            await UpdateNewLabelsAndUnreadCommentData();
        }

        /// <summary>
        /// Loads the next page and appends the posts not shown yet; the page number goes back when
        /// the call fails, so it can be tried again.
        /// </summary>
        public async Task<List<PostViewModel>> LoadMoreData(CancellationToken ctoken = default)
        {
            PostTableFilterViewModel.IncreasePage();
            var result = await _postServiceManager.GetPosts(PostTableFilterViewModel, ctoken);
            if (ctoken.IsCancellationRequested || result == null)
            {
                PostTableFilterViewModel.DecreasePage();
                return new List<PostViewModel>();
            }

            var shownIds = Posts.Select(x => x.Id).ToHashSet();
            var newPosts = result.Posts?.Where(x => !shownIds.Contains(x.Id)).Select(x => new PostViewModel(x)).ToList()
                           ?? new List<PostViewModel>();
            Posts.AddRange(newPosts);
            HasMorePosts = result.HasMorePosts;
            await UpdateNewLabelsAndUnreadCommentData();
            return newPosts;
        }

        /// <summary>
        /// Fetches the first page in the background; true when it holds a post not in the list, so
        /// the user is told about new posts instead of the list jumping.
        /// </summary>
        public async Task<bool> FetchDataAndCheckShouldShowToast()
        {
            var filter = new PostTableFilterViewModel { FilterType = PostTableFilterViewModel.FilterType, GroupId = PostTableFilterViewModel.GroupId };
            var result = await _postServiceManager.GetPosts(filter);
            if (result?.Posts == null)
                return false;

            var shownIds = Posts.Select(x => x.Id).ToHashSet();
            return result.Posts.Any(x => !shownIds.Contains(x.Id));
        }

        /// <summary>
        /// Marks unread posts and counts unread comments from the badge notifications.
        /// </summary>
        public async Task UpdateNewLabelsAndUnreadCommentData()
        {
            var badges = await NotificationDataManager.Instance.GetBadgeViewModelFromAllModules();
            foreach (var post in Posts)
            {
                post.SetUnreadCommentData(badges);
            }
        }
    }
}
