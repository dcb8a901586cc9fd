/*
 * Wraps the search endpoints as asynchronous calls: each public method turns its parameters into a
 * request, sends it with the inherited Get or Post to a URL from Configuration.Urls, and returns
 * the AulaServiceResponse unchanged. The recipient searches all pass MapRecipientResult, which
 * maps the response envelope and then adds one typed item per entry in "results", choosing the
 * type from that entry's "docType". GlobalSearch supplies its own inline mapper, which chooses the
 * item type from the requested DocType instead and reads both "results" and "mediaResults".
 * SearchForMessages and SearchGroups pass no mapper of their own.
 */
using TellaRa.Configuration;
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Models.SearchRecipients;
using TellaRa.Models.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Utils;
using System;
using System.Threading.Tasks;

namespace TellaRa.Services.Web;

/// <summary>
/// Declares no fields, so each method is a single request whose whole state lives in its arguments
/// and the returned response.
/// </summary>
public class SearchService : WebUtils.SimpleService, ISearchService
{
    /// <summary>
    /// Searches in all messages
    /// </summary>
    public async Task<AulaServiceResponse<SearchResultMessagesResponse>> SearchForMessages(SearchMessageRequestModel arguments, System.Threading.CancellationToken ctoken)
    {
        // The only search sent with Post rather than Get, and it passes no custom mapper, unlike
        // the recipient searches.
        var response = await Post<SearchResultMessagesResponse>(Urls.SEARCH_IN_MESSAGES, arguments.ToApiObject(), ctoken: ctoken);

        return response;
    }

    /// <summary>
    /// Search for profiles and sub groups for groups
    /// </summary>
    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForProfilesAndGroups(SearchForProfilesAndGroupsParameters parameters, System.Threading.CancellationToken ctoken)
    {
        // Passing MapRecipientResult means Profile, Group and CommonInbox entries come back as
        // typed items; any other docType is dropped.
        var response = await Get<SearchRecipientResponse>(Urls.FIND_PROFILES_AND_GROUPS, parameters.ToApiObject(), MapRecipientResult, ctoken);

        return response;
    }

    /// <summary>
    /// Search for profiles with messaging permission
    /// </summary>
    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForProfiles(SearchForProfilesAndGroupsParameters parameters, System.Threading.CancellationToken ctoken)
    {
        // Same parameter type and mapper as SearchForProfilesAndGroups; only the URL differs.
        var response = await Get<SearchRecipientResponse>(Urls.FIND_PROFILES, parameters.ToApiObject(), MapRecipientResult, ctoken);

        return response;
    }

    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipients(SearchRecipientParameters searchRecipientParameters, System.Threading.CancellationToken ctoken)
    {
        // The three SearchRecipientParameters searches differ only in this URL and share the same
        // conversion and mapper.
        AulaUrl url = Configuration.Urls.FIND_RECIPIENTS;

        var response = await Get<SearchRecipientResponse>(url, searchRecipientParameters.ToApiObject(), MapRecipientResult, ctoken);

        return response;
    }

    /// <summary>
    /// Search for profiles with personal reference permission
    /// </summary>
    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForPersonalReference(SearchRecipientParameters searchRecipientParameters, System.Threading.CancellationToken ctoken)
    {
        AulaUrl url = Configuration.Urls.FIND_RECIPIENTS_FOR_PERSONAL_REFERENCE;

        var response = await Get<SearchRecipientResponse>(url, searchRecipientParameters.ToApiObject(), MapRecipientResult, ctoken);

        return response;
    }

    /// <summary>
    /// Search for recipients of a secure document
    /// </summary>
    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForRecipientsForSecureDocument(SearchRecipientParameters searchRecipientParameters, System.Threading.CancellationToken ctoken)
    {
        AulaUrl url = Configuration.Urls.FIND_RECIPIENTS_FOR_SECURED_DOCUMENT;

        var response = await Get<SearchRecipientResponse>(url, searchRecipientParameters.ToApiObject(), MapRecipientResult, ctoken);

        return response;
    }

    /// <summary>
    /// Search for profiles and groups for document
    /// </summary>
    public async Task<AulaServiceResponse<SearchRecipientResponse>> SearchForGroupsToAssociateDocument(SearchForAssociateSecureDocumentsParameter searchRecipientParameters, System.Threading.CancellationToken ctoken)
    {
        // Takes its own parameter type but still maps through MapRecipientResult, so results have
        // the same shape as the other recipient searches.
        AulaUrl url = Configuration.Urls.FIND_PROFILE_AND_GROUPS_TO_ASSOCIATE_DOCUMENT;

        var response = await Get<SearchRecipientResponse>(url, searchRecipientParameters.ToApiObject(), MapRecipientResult, ctoken);

        return response;
    }

    /// <summary>
    /// Returns null for a null token; otherwise maps the envelope, then appends one typed item per
    /// entry in "results".
    /// </summary>
    SearchRecipientResponse MapRecipientResult(Newtonsoft.Json.Linq.JToken jObject)
    {
        SearchRecipientResponse result;

        if (jObject != null)
        {
            // The envelope is mapped first; the loop below adds to result.Results, so that list
            // must be non-null after AutoMap or the first Add throws.
            result = AutoMap<SearchRecipientResponse>(jObject);
        }
        else
        {
            return null;
        }

        // SelectToken returns null when "results" is absent, so this loop then throws;
        // GlobalSearch guards this case.
        foreach (var data in jObject.SelectToken("results"))
        {
            SearchResultItem searchResultItem = null;

            // The item type comes from each entry's own "docType"; unknown or missing types give
            // null and are skipped.
            switch (data.Value<string>("docType"))
            {
                case "Profile":
                    // Uses the FindRecipients profile model, whereas GlobalSearch maps profiles to
                    // SearchResultProfileItemGlobalSearch.
                    searchResultItem = AutoMap<SearchResultProfileItemFindRecipients>(data);
                    break;
                case "Group":
                    searchResultItem = AutoMap<SearchResultGroupItem>(data);
                    break;
                case "CommonInbox":
                    searchResultItem = AutoMap<SearchResultCommonInboxItem>(data);
                    break;
            }

            // Entries with an unmatched type are dropped rather than added as null.
            if (searchResultItem != null)
                result.Results.Add(searchResultItem);
        }

        // Entries are not wrapped in try/catch here, so an exception while mapping any entry
        // leaves the mapper instead of skipping that entry.
        return result;
    }


    /// <summary>
    /// Search for all groups
    /// </summary>
    public async Task<AulaServiceResponse<SearchGroupResultModel>> SearchGroups(SearchGroupRequestModel searchGroupRequestModel, System.Threading.CancellationToken ctoken)
    {
        AulaUrl url = Configuration.Urls.FIND_GROUPS;

        // Sends the request model as it is, with no ToApiObject conversion and no custom mapper.
        var response = await Get<SearchGroupResultModel>(url, searchGroupRequestModel, ctoken: ctoken);

        return response;
    }

    /// <summary>
    /// Takes no CancellationToken and passes none to Get, unlike the other searches in this class.
    /// </summary>
    public async Task<AulaServiceResponse<SearchResponse>> GlobalSearch(GlobalSearchParameters globalSearchParameters)
    {
        // The mapper picks the item type from the requested DocType, not from each entry, so one
        // search returns a single item type.
        var response = await Get<SearchResponse>(Urls.GLOBAL_SEARCH, globalSearchParameters.ToApiObject(), jObject =>
                {
                    SearchResponse result;

                    if (jObject != null)
                    {
                        result = AutoMap<SearchResponse>(jObject);
                    }
                    else
                    {
                        return null;
                    }

                    // Standard results
                    if (jObject.SelectToken("results") != null)
                        foreach (var data in jObject.SelectToken("results"))
                        {
                            // Each entry is mapped on its own so a NullReferenceException drops
                            // just that entry and is logged with its JSON.
                            try
                            {
                                SearchResultItem searchResultItem = null;
                                // DocType is the same for every entry, so one response yields a
                                // single item type; for example, with DocType Event every entry is
                                // mapped as SearchResultEventItem, whatever it holds.
                                switch (globalSearchParameters.DocType)
                                {
                                    case SearchResultItemType.Profile:
                                        // Profiles here use the GlobalSearch profile model, not
                                        // the one MapRecipientResult uses.
                                        searchResultItem = AutoMap<SearchResultProfileItemGlobalSearch>(data);
                                        break;

                                    case SearchResultItemType.Group:
                                        searchResultItem = AutoMap<SearchResultGroupItem>(data);
                                        break;

                                    // The three message-like types share one simple item model.
                                    case SearchResultItemType.Message:
                                    case SearchResultItemType.Thread:
                                    case SearchResultItemType.ThreadMessage:
                                        searchResultItem = AutoMap<SearchResultMessageItemSimple>(data);
                                        break;

                                    case SearchResultItemType.Event:
                                        searchResultItem = AutoMap<SearchResultEventItem>(data);
                                        break;

                                    case SearchResultItemType.Post:
                                        searchResultItem = AutoMap<SearchResultPostItem>(data);
                                        break;

                                    // Internal and external secure files map to one model.
                                    case SearchResultItemType.InternalSecureFile:
                                    case SearchResultItemType.ExternalSecureFile:
                                        searchResultItem = AutoMap<SearchResultSecureFile>(data);
                                        break;

                                    case SearchResultItemType.CommonFile:
                                        searchResultItem = AutoMap<SearchResultCommonFile>(data);
                                        break;
                                }

                                // A DocType with no case here, such as Media, leaves the item
                                // null, so no standard result is added.
                                if (searchResultItem != null)
                                    result.Results.Add(searchResultItem);
                            }
                            catch (NullReferenceException ex)
                            {
                                // Only NullReferenceException is caught; any other exception from
                                // AutoMap escapes and ends the whole mapping. The entry's raw JSON
                                // is logged with the error.
                                LogUtils.LogExceptionForReport(ex, "Error mapping SearchService-GlobalSearch", Enums.LogLevel.Error, data.ToString());
                            }
                        }

                    // Media Results
                    if (jObject.SelectToken("mediaResults") != null)
                        foreach (var data in jObject.SelectToken("mediaResults"))
                        {
                            try
                            {
                                // Media entries are kept only when DocType is Media; for any other
                                // type this loop runs but adds nothing.
                                switch (globalSearchParameters.DocType)
                                {
                                    case SearchResultItemType.Media:
                                        // Media items go into the same Results list as standard
                                        // items. With DocType Media the loop over "results" adds
                                        // nothing, so Results then holds media items only.
                                        var mediaItem = AutoMap<SearchResultMediaItem>(data);
                                        if (mediaItem != null)
                                            result.Results.Add(mediaItem);
                                        break;
                                }
                            }
                            catch (NullReferenceException ex)
                            {
                                LogUtils.LogExceptionForReport(ex, "Error mapping SearchService-GlobalSearch", Enums.LogLevel.Error, data.ToString());
                            }
                        }

                    // Returns the envelope with whatever items survived mapping; entries that were
                    // skipped or failed leave no placeholder.
                    return result;
                });

        return response;
    }
}
