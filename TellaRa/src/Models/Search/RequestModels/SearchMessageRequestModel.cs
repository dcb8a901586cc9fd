/*
 * Collects message-thread search criteria and turns them into an anonymous object for the search
 * API. AddAdvancedFilter copies a filter view model's fields onto the instance and returns it for
 * chaining. ToApiObject then computes the skip count from Page and a fixed limit of 20, reduces
 * creators and participants to id/type pairs, and converts the enums to strings. It adds either
 * the selected children's institution profile ids or the selected institution codes, depending on
 * whether the current profile is a guardian. These are read from ProfileManager at the moment
 * ToApiObject runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.Institutions;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Message;

namespace TellaRa.Models.Search.RequestModels
{
    public class SearchMessageRequestModel {
        public FilterAndSortType Filter { get; set; } = FilterAndSortType.FilterAll;

        public FilterAndSortType SortType { get; set; } = FilterAndSortType.SortDate;

        public SortOrderEnum SortOrder { get; set; } = SortOrderEnum.Ascending;

        /// <summary>
        /// Fixed page size sent with every request. Page is zero-based, so Page 3 skips 60 items.
        /// </summary>
        private const int Limit = 20;
        
        public List<RecipientViewModel> ThreadCreators;

        public List<RecipientViewModel> Participants;

        public string Keyword { get; set; }

        public string ThreadSubject { get; set; }

        public string MessageContent { get; set; }

        public bool? HasAttachments { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }
        
        public int Page { get; set; }

        public long? CommonInboxId {get; set; }

        public long? FolderId { get; set; }

        /// <summary>
        /// Only guardians send child institution profile ids. Every other profile gets null here
        /// and sends institution codes instead.
        /// </summary>
        List<long> ActiveChildrenInstitutionProfileIds =>
            ProfileManager.Instance.IsGuardian() 
            ? ProfileManager.Instance.SelectedChildrenInstitutionProfileIds
            : null;

        /// <summary>
        /// The reverse of the property above: null for guardians, otherwise the code of each
        /// selected institution.
        /// </summary>
        List<string> InstitutionCodes =>
            ProfileManager.Instance.IsGuardian()
            ? null
            : ProfileManager.Instance.SelectedInstitutions.Select(institution =>{ return institution.InstitutionCode;}).ToList();

        public SearchMessageRequestModel AddAdvancedFilter(MessageFilterViewModel advancedFilter)
        {
            Keyword = advancedFilter.Keyword;
            ThreadSubject = advancedFilter.Subject;
            MessageContent = advancedFilter.MessageContent;
            // Each bound goes through DateUtils.GetStartOfDate or GetEndOfDate. An unset date
            // stays null instead of being converted.
            FromDate = advancedFilter.StartDate == null
                ? null
                : (DateTime?) DateUtils.GetStartOfDate(advancedFilter.StartDate.Value);
            ToDate = advancedFilter.EndDate == null
                ? null
                : (DateTime?) DateUtils.GetEndOfDate(advancedFilter.EndDate.Value);
            ThreadCreators = advancedFilter.Creators;
            Participants = advancedFilter.Participants;
            HasAttachments = advancedFilter.HasAttachments;
            // Returns the same instance, so a caller can build the request and apply the filter in
            // one expression.
            return this;
        }

        public object ToApiObject()
        {
            // Zero-based paging: Page 0 skips 0 items and Page 2 skips 40.
            var itemToSkip = Page * Limit;
            // Profile recipients map to their institution profile id and common inboxes to their
            // inbox id. Any other recipient gets Id -1 and type Unknown, and the Where drops it,
            // so no Unknown entry reaches the payload. A null list stays null.
            var threadCreators = ThreadCreators?.Select(creator =>
                new
                {
                    Id = creator is ProfileRecipientViewModel profileRecipient ? profileRecipient.InstitutionProfileId :
                        creator is CommonInboxRecipientViewModel commonInboxRecipient? 
                            commonInboxRecipient.CommonInboxId : -1,
                    Type = creator is ProfileRecipientViewModel ? RecipientApiType.InstitutionProfile :
                        creator is CommonInboxRecipientViewModel? RecipientApiType.CommonInbox : RecipientApiType.Unknown
                }).Where(el => el.Id != -1).ToList();
            
            // Applies the same mapping and -1 filtering as for thread creators.
            var participants = Participants?.Select(creator =>
                new
                {
                    Id = creator is ProfileRecipientViewModel profileRecipient ? profileRecipient.InstitutionProfileId :
                    creator is CommonInboxRecipientViewModel commonInboxRecipient? 
                        commonInboxRecipient.CommonInboxId : -1,
                    Type = creator is ProfileRecipientViewModel ? RecipientApiType.InstitutionProfile :
                    creator is CommonInboxRecipientViewModel? RecipientApiType.CommonInbox : RecipientApiType.Unknown
                }).Where(el => el.Id != -1).ToList();
            
            // The anonymous member names become the payload keys, so the skip count is sent as
            // itemToSkip. Filter, sort type and sort order go through their helper classes to
            // become strings.
            return new
            {
                Keyword,
                ThreadSubject,
                MessageContent,
                HasAttachments,
                FromDate,
                ToDate,
                ThreadCreators = threadCreators,
                Participants = participants, 
                itemToSkip,
                Limit,
                CommonInboxId,
                FolderId,
                Filter = FilterTypeHelpers.ToFilterTypeString(Filter),
                SortType = FilterTypeHelpers.ToFilterTypeString(SortType),
                SortOrder = SortOrderEnumHelpers.ToSortOrderString(SortOrder),
                ActiveChildrenInstitutionProfileIds,
                InstitutionCodes
            };
        }
    }
}
