/*
 * Covers the post endpoints: reading a page of posts or one post by id, creating, editing,
 * deleting and reporting. Reads use Get, while create, edit and delete use typed Post calls.
 * Report uses SimplePost and yields only a bool.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Models.Posts.Api;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace TellaRa.Services.Web;

public class PostService : SimpleService
{
    public async Task<AulaServiceResponse<GetPostApiResult>> GetPosts(GetPostApiParameters parameters, CancellationToken ctoken = default)
    {
        // Only this call forwards a cancellation token, so a caller can abandon a slow load of the
        // post list.
        var response = await Get<GetPostApiResult>(Urls.GET_POSTS, parameters,ctoken:ctoken);

        return response;
    }

    public async Task<AulaServiceResponse<PostApiDto>> GetPostById(long postId)
    {
        var response = await Get<PostApiDto>(Urls.GET_POST_BY_ID, new { id = postId });

        return response;
    }

    public async Task<AulaServiceResponse<CreatePostResult>> CreatePost(CreatePostApiParameter parameters)
    {
        var response = await Post<CreatePostResult>(Urls.CREATE_POST, parameters);

        return response;
    }

    public async Task<AulaServiceResponse<CreatePostResult>> EditPost(CreatePostApiParameter parameters)
    {
        // Editing sends the same parameter type as creating; only the endpoint differs.
        var response = await Post<CreatePostResult>(Urls.EDIT_POST, parameters);

        return response;
    }

    public async Task<AulaServiceResponse<bool>> DeletePost(long id)
    {
        var response = await Post<bool>(Urls.DELETE_POST, new { id = id});

        return response;
    }

    public async Task<AulaServiceResponse<bool>> ReportPost(ReportApiParameter parameter)
    {
        var response = await SimplePost(Urls.REPORT_POST, parameter);

        return response;
    }
}
