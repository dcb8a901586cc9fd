/*
 * Result of adding a comment: a success flag and the index path of the resulting comment.
 */
namespace TellaRa.ViewModels.Comments
{
    public class AddCommentResultViewModel
    {
        public bool Success { get; set; }

        public IndexPath ResultCommentIndexPath { get; set; }
    }
}
