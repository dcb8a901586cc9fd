using TellaRa.Enums.Posts;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.Post
{
    /// <summary>
    /// One choice of the post list filter.
    /// </summary>
    public class PostFilterSelectionModel : SelectionControl
    {
        public static string AccessFilterButton => "ACCESS_POSTS_FILTER_BUTTON".Translate();

        public PostFilterTypeEnum Type { get; set; }

        /// <summary>
        /// All posts, unread, important, by staff, by parents, by children and own posts, with "All"
        /// chosen. Own posts is offered only to those who may write posts.
        /// </summary>
        public static List<PostFilterSelectionModel> GetDefaultFilterList()
        {
            var types = new List<PostFilterTypeEnum>
            {
                PostFilterTypeEnum.All,
                PostFilterTypeEnum.Unread,
                PostFilterTypeEnum.IsImportant,
                PostFilterTypeEnum.FromStaff,
                PostFilterTypeEnum.FromParents,
                PostFilterTypeEnum.FromStudents
            };
            if (new EditPostViewModel().InstitutionProfilesThatCanCreatePosts.Any())
            {
                types.Add(PostFilterTypeEnum.OwnPost);
            }

            return types.Select(x => new PostFilterSelectionModel
            {
                Type = x,
                Text = PostListViewModel.GetFilterText(x),
                IsSelected = x == PostFilterTypeEnum.All
            }).ToList();
        }
    }
}
