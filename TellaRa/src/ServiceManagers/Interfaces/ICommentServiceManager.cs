using System.Threading.Tasks;
using TellaRa.Models.Comments.DTO;
using TellaRa.Models.Comments.Parameter;
using TellaRa.Services.Web;
using TellaRa.ViewModels.Comments;

namespace TellaRa.ServiceManagers.Interfaces
{
    /// <summary>
    /// Calls for comments on items of different types: add, page through, update, delete and
    /// report.
    /// </summary>
    public interface ICommentServiceManager
    {
        /// <summary>
        /// Add a new comment for different type
        /// </summary>
        /// <param name="addCommentParameter"></param>
        Task<CommentViewModel> AddComment(AddCommentRequestModel addCommentParameter);

        /// <summary>
        /// Get comments
        /// </summary>
        /// <param name="getCommentsParameter"></param>
        /// <returns></returns>
        Task<PagedCommentList> GetComments(GetCommmentsRequestModel getCommentsParameter);

        /// <summary>
        /// Update comment for different type
        /// </summary>
        /// <param name="updateCommentParameter"></param>
        /// <returns></returns>
        Task<bool> UpdateComment(UpdateCommentRequestModel updateCommentParameter);

        /// <summary>
        /// Delete comment for different type
        /// </summary>
        /// <param name="deleteCommentParameters"></param>
        Task<bool> DeleteComment(DeleteCommentRequestModel deleteCommentParameters);

        /// <summary>
        /// Report comment
        /// </summary>
        Task<bool> ReportComment(ReportCommentApiParameters parameter);
    }
}
