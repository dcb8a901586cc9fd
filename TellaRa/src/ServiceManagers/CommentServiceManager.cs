/*
 * Wraps the comment web service for adding, listing, updating, deleting and reporting comments,
 * passing each response to the inherited response handlers and returning the plain result to the
 * caller. Create, update and delete also raise a comment-list change through
 * CommentMessagingCenter once the server confirms it, so other views can refresh; listing and
 * reporting raise nothing. The bool-returning operations share HandleServiceResponse, which picks
 * the error message or success toast.
 */
using System.Threading.Tasks;
using TellaRa.Models.Comments.DTO;
using TellaRa.Models.Comments.Parameter;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.Services.Web;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Comments;
using I18NPortable;

namespace TellaRa.ServiceManagers;

public class CommentServiceManager : GenericServiceManager<CommentService>, ICommentServiceManager
{
    public CommentServiceManager() : base(new CommentService()) { }

    /// <summary>
    /// The response is handled before the notification is sent, and the notification carries the
    /// commentable item's type; when the response has no data, the method returns null instead of a
    /// view model.
    /// </summary>
    public async Task<CommentViewModel> AddComment(AddCommentRequestModel addCommentParameter)
    {
        var response = await Service.AddComment(addCommentParameter);

        await HandleResponseShowError(
            response
        );

        if (response?.Data != null)
        {
          CommentMessagingCenter.NotifyCommentListChanged(
            this,
            new CommentMessagingCenter.CommentChangeArguments(CommentMessagingCenter.CommentChangeType.Create, addCommentParameter.CommentableItem.Type));

          return new CommentViewModel(response?.Data);
        }
        else { return null; }
    }

    public async Task<PagedCommentList> GetComments(GetCommmentsRequestModel getCommentsParameter)
    {
        var response = await Service.GetComments(getCommentsParameter);

        await HandleResponseShowError(response);

        return response?.Data;
    }

    public async Task<bool> UpdateComment(UpdateCommentRequestModel updateCommentParameter)
    {
        var response = await Service.UpdateComment(updateCommentParameter);
        await HandleServiceResponse(response, "SUCCESS_TOAST_COMMENT_UPDATE".Translate());

        // The notification depends on Data being true, while the method returns the Success flag,
        // so the two can differ.
        if (response?.Data ?? false)
        {
            CommentMessagingCenter.NotifyCommentListChanged(
              this,
              new CommentMessagingCenter.CommentChangeArguments(CommentMessagingCenter.CommentChangeType.Update)
            );
        }

        return response.Success;
    }

    public async Task<bool> DeleteComment(DeleteCommentRequestModel deleteCommentParameters)
    {
        var response = await Service.DeleteComment(deleteCommentParameters);
        await HandleServiceResponse(response);

        if (response?.Data ?? false)
        {
            // Unlike an update, a delete notification carries the parent type of the deleted
            // comment.
            CommentMessagingCenter.NotifyCommentListChanged(
              this,
              new CommentMessagingCenter.CommentChangeArguments(CommentMessagingCenter.CommentChangeType.Delete, deleteCommentParameters.ParentType));
        }

        return response.Success;
    }

    public async Task<bool> ReportComment(ReportCommentApiParameters parameter)
    {
        var response = await Service.ReportComment(parameter);
        await HandleServiceResponse(response, "SUCCESS_TOAST_COMMENT_REPORT".Translate());

        return response.Success;
    }

    /// <summary>
    /// A 404 takes precedence over any toast: the response gets the translated
    /// COMMENTS_COMMONT_IS_GONE message and goes to the base handler with no toast. Otherwise a
    /// non-null toasterMessage adds a SuccessToastServiceHandler, and a null one leaves plain error
    /// handling, as DeleteComment uses.
    /// </summary>
    private async Task HandleServiceResponse(Models.Web.AulaServiceResponse<bool> response, string toasterMessage = null)
    {
        if (response.Status.HttpCode == 404)
        {
            response.SetManualErrorMessage("COMMENTS_COMMONT_IS_GONE".Translate());
            await base.HandleResponseShowError(response);
        }
        else if (toasterMessage != null)
        {
            await HandleResponseShowError(response, new SuccessToastServiceHandler(toasterMessage));
        }
        else
        {
            await HandleResponseShowError(response);
        }
    }
}
