/*
 * Calls the post web service to fetch, create, edit, delete and report posts, and passes every
 * response to the base class's handlers. Single-post calls first change 404 and 403 responses to a
 * translated "post not available" message. Create, edit and delete show a success toast. Each
 * successful change is then broadcast through PostMessagingCenter so post lists can refresh.
 * Fetching a list skips all handling when its token has been cancelled.
 */
using TellaRa.ServiceManagers.ServiceHandling;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.Models.Posts.Api;
using TellaRa.Services.Web;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Post;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.ServiceManagers
{
    public class PostServiceManager : GenericServiceManager<PostService>
    {
        public PostServiceManager() : base(new PostService())
        {
        }

        public async Task<GetPostApiResult> GetPosts(PostTableFilterViewModel parameters, CancellationToken ctoken = default)
        {
            var result = await Service.GetPosts(new GetPostApiParameters(parameters), ctoken);

            // Cancellation is checked after the call returns. A cancelled fetch gives an empty
            // post list, not null, and skips response handling, so a superseded request does not
            // trigger error handling.
            if (ctoken.IsCancellationRequested)
                return new GetPostApiResult { Posts = new List<PostApiDto>() };

            await HandleResponseIgnoreError(result);

            // This can still be null when the service returns no data.
            return result?.Data;
        }

        public async Task<PostViewModel> GetPostById(long postId)
        {
            var response = await Service.GetPostById(postId);
            // This must run before HandleResponseShowError, so the shown error uses the replaced
            // message.
            SetPostNotAvailableErrorMessage(response);
            await HandleResponseShowError(response);

            // Returns null when the post could not be loaded, after the error has been passed to
            // the handler.
            if (response?.Data == null)
                return null;

            return new PostViewModel(response.Data);
        }

        /// <summary>
        /// Example: a 403 or a 404 gets the translated POST_NOT_AVAILABLE_TOAST text. Any other
        /// code, such as 500, keeps the server's message.
        /// </summary>
        void SetPostNotAvailableErrorMessage(Models.Web.AulaServiceResponse response)
        {
            List<int> postNotAvailableErrorCodes = new List<int> { 404, 403 };
            if (postNotAvailableErrorCodes.Contains(response.Status.HttpCode))
            {
                response.SetManualErrorMessage("POST_NOT_AVAILABLE_TOAST".Translate());
            }
        }

        public async Task<Models.Web.AulaServiceResponse<CreatePostResult>> CreatePost(CreatePostApiParameter parameters)
        {
            var data = await Service.CreatePost(parameters);
            await HandleResponseShowError(data, new SuccessToastServiceHandler("SUCCESS_TOAST_POST_CREATE".Translate()));

            if (data.Success)
            {
                // A created post is broadcast with id 0 and the Create type.
                PostMessagingCenter.NotifyPostListChanged(this, new PostChangeArguments(0L, PostMessagingCenter.PostChangeType.Create));
            }

            return data;
        }

        public async Task<Models.Web.AulaServiceResponse<CreatePostResult>> EditPost(CreatePostApiParameter parameters)
        {
            var data = await Service.EditPost(parameters);
            SetPostNotAvailableErrorMessage(data);
            await HandleResponseShowError(data, new SuccessToastServiceHandler("SUCCESS_TOAST_POST_EDIT".Translate()));

            if (data.Success)
            {
                PostMessagingCenter.NotifyPostListChanged(this, new PostChangeArguments(parameters.Id, PostMessagingCenter.PostChangeType.Update));
            }

            return data;
        }

        public async Task<bool> DeletePost(long id)
        {
            var data = await Service.DeletePost(id);
            SetPostNotAvailableErrorMessage(data);
            await HandleResponseShowError(data, new SuccessToastServiceHandler("SUCCESS_TOAST_POST_DELETE".Translate()));

            if (data.Success)
            {
                PostMessagingCenter.NotifyPostListChanged(this, new PostChangeArguments(id, PostMessagingCenter.PostChangeType.Delete));
            }

            // Returns the service's boolean payload rather than response.Success, so the payload
            // decides what the caller sees.
            return data.Data;
        }

        public async Task<bool> ReportPost(ReportApiParameter parameter)
        {
            var data = await Service.ReportPost(parameter);
            SetPostNotAvailableErrorMessage(data);
            await HandleResponseShowError(data, new SuccessToastServiceHandler("REPORT_SUCCESS_TOAST".Translate()));

            if(data.Success)
            {
                // A reported post is broadcast as a Delete, so listeners remove it from their
                // lists.
                PostMessagingCenter.NotifyPostListChanged(this, new PostChangeArguments(parameter.Id, PostMessagingCenter.PostChangeType.Delete));
            }

            return data.Success;
        }
    }
}
