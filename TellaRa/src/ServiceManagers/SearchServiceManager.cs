/*
 * Wraps each search call of the injected search service: the service is awaited, its response goes
 * through Handle and is then returned. Handle shows the usual error only while the call's
 * cancellation token has not been cancelled. Most methods return the whole response, but the group
 * searches unwrap its data: one to null and one to an empty array when nothing came back. The
 * parameterless constructor builds its own SearchService, and the other takes any ISearchService.
 */
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Models.SearchRecipients;
using TellaRa.Models.Web;
using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;

namespace TellaRa.ServiceManagers;

/// <summary>
/// Search calls with the usual error display. A search whose token was cancelled, because the user
/// typed on, shows no error.
/// </summary>
public class SearchServiceManager : GenericServiceManager<ISearchService>, ISearchServiceManager
{
    public SearchServiceManager() : base(new SearchService())
    {
    }

    public SearchServiceManager(ISearchService service) : base(service)
    {
    }

    /// <summary>
    /// The wrapper that every search goes through: it gates the error display on the token and
    /// hands back the very response it was given.
    /// </summary>
    private async Task<AulaServiceResponse<T>> Handle<T>(AulaServiceResponse<T> response, CancellationToken ctoken)
    {
        // The token is checked only after the service call has returned. A search cancelled while
        // in flight therefore still has its response returned, but it shows no error.
        if (!ctoken.IsCancellationRequested)
        {
            await HandleResponseShowError(response);
        }
        // Returned unchanged whether or not an error was shown, so callers still need to check the
        // response themselves.
        return response;
    }

    public async Task<AulaServiceResponse<SearchResultMessagesResponse>> SearchForMessages(SearchMessageRequestModel request, CancellationToken ctoken)
    {
        return await Handle(await Service.SearchForMessages(request, ctoken), ctoken);
    }

    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForProfilesAndGroups(SearchForProfilesAndGroupsParameters parameters, CancellationToken ctoken)
    {
        return await Handle(await Service.SearchForProfilesAndGroups(parameters, ctoken), ctoken);
    }

    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipients(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken)
    {
        return await Handle(await Service.SearchForRecipients(searchRecipientParameters, ctoken), ctoken);
    }

    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForPersonalReference(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken)
    {
        return await Handle(await Service.SearchForRecipientsForPersonalReference(searchRecipientParameters, ctoken), ctoken);
    }

    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForSecureDocument(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken)
    {
        return await Handle(await Service.SearchForRecipientsForSecureDocument(searchRecipientParameters, ctoken), ctoken);
    }

    public async Task<SearchRecipientResponse> SearchForGroupsToAssociateDocument(SearchForAssociateSecureDocumentsParameter searchRecipientParameters, CancellationToken ctoken)
    {
        var response = await Handle(await Service.SearchForGroupsToAssociateDocument(searchRecipientParameters, ctoken), ctoken);
        // Null when the service gave no response or no data. Unlike the methods above, the caller
        // gets only the payload and never sees the response's status.
        return response?.Data;
    }

    public async Task<AulaServiceResponse<SearchResponse>> GlobalSearch(GlobalSearchParameters globalSearchParams)
    {
        // GlobalSearch takes no token, so CancellationToken.None makes Handle show the error for
        // every failed global search.
        return await Handle(await Service.GlobalSearch(globalSearchParams), CancellationToken.None);
    }

    /// <summary>
    /// An empty array when the call failed or found nothing.
    /// </summary>
    public async Task<SearchGroupItemResultModel[]> SearchGroups(SearchGroupRequestModel request, CancellationToken ctoken = default)
    {
        var response = await Handle(await Service.SearchGroups(request, ctoken), ctoken);
        // For example, a failed call whose response has Data null gives an empty array rather than
        // null, so callers can loop over the result without checks.
        return response?.Data?.Results ?? new SearchGroupItemResultModel[0];
    }
}
