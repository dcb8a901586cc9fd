using TellaRa.Configuration;
using TellaRa.Models.Comments.DTO;
using TellaRa.Models.Comments.Parameter;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web;

public class CommentService : SimpleService
{
    public async Task<AulaServiceResponse<CommentResultModel>> AddComment(AddCommentRequestModel parameters)
    {
        return await Post<CommentResultModel>(Urls.ADD_COMMENT, parameters);
    }

    /// <summary>
    /// The request's public properties form the query.
    /// </summary>
    public async Task<AulaServiceResponse<PagedCommentList>> GetComments(GetCommmentsRequestModel parameters)
    {
        return await Get<PagedCommentList>(Urls.GET_COMMENTS, parameters);
    }

    /// <summary>
    /// Update and delete read the bool from the response body, as the manager acts on it.
    /// </summary>
    public async Task<AulaServiceResponse<bool>> UpdateComment(UpdateCommentRequestModel parameters)
    {
        return await Post<bool>(Urls.UPDATE_COMMENT, parameters);
    }

    public async Task<AulaServiceResponse<bool>> DeleteComment(DeleteCommentRequestModel parameters)
    {
        return await Post<bool>(Urls.DELETE_COMMENT, parameters);
    }

    public async Task<AulaServiceResponse<bool>> ReportComment(ReportCommentApiParameters parameters)
    {
        return await SimplePost(Urls.REPORT_COMMENT, parameters);
    }
}
