/*
 * Declares the asynchronous search calls: searches for profiles and groups, recipient searches for
 * several purposes, associating groups with a secure document, a global search and a group search.
 * Five calls wrap their result in AulaServiceResponse so callers can check the service outcome,
 * while the other two hand back bare results.
 */
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Exceptions;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.Models.SearchRecipients;
using TellaRa.Models.Web;
using TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers;
using TellaRa.Services.Web;

namespace TellaRa.ServiceManagers;

public interface ISearchServiceManager
{
    /// <summary>
    /// Perform search for all sending systems Messages  possibly limited by <paramref name="parameters"/>.AgeGroups
    /// </summary>
    Task<AulaServiceResponse<SearchRecipientResponse>> SearchForProfilesAndGroups(SearchForProfilesAndGroupsParameters parameters, CancellationToken ctoken);

    Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipients(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken);

    Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForPersonalReference(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken);

    Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForSecureDocument(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken);
    /// <summary>
    /// Unlike the recipient searches above, this returns the bare response rather than an
    /// AulaServiceResponse wrapper, so callers get no service status to inspect.
    /// </summary>
    Task<SearchRecipientResponse> SearchForGroupsToAssociateDocument(SearchForAssociateSecureDocumentsParameter searchRecipientParameters, CancellationToken ctoken);
    /// <summary>
    /// Takes no cancellation token, so a global search can't be cancelled through this call.
    /// </summary>
    Task<AulaServiceResponse<Models.Search.SearchResponse>> GlobalSearch(GlobalSearchParameters globalSearchParams);
    /// <summary>
    /// The token defaults to none, so callers may omit it, and results come back as a plain array.
    /// </summary>
    Task<SearchGroupItemResultModel[]> SearchGroups(SearchGroupRequestModel request, CancellationToken ctoken = default);
}
