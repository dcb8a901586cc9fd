using I18NPortable;

namespace TellaRa.ViewModels.Post
{
    /// <summary>
    /// Texts of the post page.
    /// </summary>
    public static class PostDetailViewModel
    {
        public static string PAGE_TITLE => "POSTS_DETAIL_PAGE_TITLE".Translate();
        public static string POST_CONTENT_TITLE_TEXT => "POSTS_CONTENT_TITLE".Translate();
    }
}
