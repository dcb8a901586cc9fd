/*
 * Search operations of the web layer, each returning the service response wrapper. Message,
 * profile, recipient and group searches take a cancellation token so the caller can cancel them.
 */
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Models.Common;
using TellaRa.Models.Calendar;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Models.SearchRecipients;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web.Interfaces
{
	public interface ISearchService : ISimpleService
	{
		Task<AulaServiceResponse<SearchResultMessagesResponse>> SearchForMessages(SearchMessageRequestModel arguments, CancellationToken ctoken);
		Task<AulaServiceResponse<SearchRecipientResponse>> SearchForProfilesAndGroups(SearchForProfilesAndGroupsParameters parameters, CancellationToken ctoken);
		/// <summary>
		/// Shares its parameter and result types with SearchForProfilesAndGroups, so the two are
		/// interchangeable at the type level.
		/// </summary>
		Task<AulaServiceResponse<SearchRecipientResponse>> SearchForProfiles(SearchForProfilesAndGroupsParameters parameters, CancellationToken ctoken);
		/// <summary>
		/// These three recipient searches have identical signatures, so the caller picks the
		/// context by choosing the method, not through a parameter.
		/// </summary>
		Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipients(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken);
		Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForPersonalReference(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken);
		Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForSecureDocument(SearchRecipientParameters searchRecipientParameters, CancellationToken ctoken);
		/// <summary>
		/// Uses its own parameter type for associating documents but returns the same recipient
		/// response as the searches above.
		/// </summary>
		Task<AulaServiceResponse<SearchRecipientResponse>> SearchForGroupsToAssociateDocument(SearchForAssociateSecureDocumentsParameter searchRecipientParameters, CancellationToken ctoken);
		Task<AulaServiceResponse<SearchGroupResultModel>> SearchGroups(SearchGroupRequestModel searchGroupRequestModel, CancellationToken ctoken);
		/// <summary>
		/// The only search here without a cancellation token.
		/// </summary>
		Task<AulaServiceResponse<SearchResponse>> GlobalSearch(GlobalSearchParameters globalSearchParameters);
	}
}
