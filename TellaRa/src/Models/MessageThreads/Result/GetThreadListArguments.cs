/*
 * Builds the request for a page of message threads and turns it into an anonymous object for the
 * API. Every constructor funnels into InitArguments. It stores thread ids and folder, then fills
 * the mailbox-owner filter either from a common inbox id or from the current profile read through
 * ProfileManager.Instance. Filter, sort, order and page stay settable and are read only when
 * ToApiRequestDto runs.
 */
using TellaRa.Enums;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Result
{
    /// <summary>
    /// Get messages from your inbox
    /// </summary>
    public class GetThreadListArguments
    {
        /// <summary>
        /// Field initializers run before constructor bodies, so this is set before InitArguments
        /// reads it.
        /// </summary>
        private ProfileManager _profileManager = ProfileManager.Instance;

        public GetThreadListArguments(long threadId, long? commonInboxId, long? folderId) => InitArguments(new long[] { threadId }, commonInboxId, folderId);

        public GetThreadListArguments(long[] threadIds, long? commonInboxId, long? folderId) => InitArguments(threadIds, commonInboxId, folderId);

        /// <summary>
        /// Uses an empty array, not null, so ThreadIds is never null after any constructor.
        /// </summary>
        public GetThreadListArguments(long? commonInboxId, long? folderId) => InitArguments(new long[0], commonInboxId, folderId);

        public long? FolderId { get; set; }

        public FilterAndSortType FilterType { get; set; } = FilterAndSortType.FilterAll;

        public FilterAndSortType SortType { get; set; } = FilterAndSortType.SortDate;

        public SortOrderEnum SortOrder { get; set; }

        public int Page { get; set; }

        // Unlike mojn, this one takes an array of value
        public long[] ThreadIds { get; set; }

        public RecipientApiType? MailBoxOwnerType { get; set; }

        public List<long> MailBoxOwners { get; set; }

        public List<long> ActiveChildren { get; set; }

        /// <summary>
        /// A non-null common inbox id wins outright: the profile-based branch is skipped, so
        /// ActiveChildren stays null.
        /// </summary>
        private void InitArguments(long[] threadIds, long? commonInboxId, long? folderId)
        {
            ThreadIds = threadIds;
            FolderId = folderId;

            if (commonInboxId != null)
            {
                InitCommonInboxArguments((long)commonInboxId);
                return;
            }

            InitPersonalInboxArguments();
        }

        private void InitCommonInboxArguments(long commonInboxId)
        {
            MailBoxOwners = new List<long>() { commonInboxId };
            MailBoxOwnerType = RecipientApiType.CommonInbox;
        }

        private void InitPersonalInboxArguments()
        {
            // If the currently selected profile is an employee, then we must say "all inst profile of is employee of" in the request
            if (_profileManager.IsEmployee() || _profileManager.IsChild())
            {
                // All institutions selected gives null, meaning no owner list. Otherwise the list
                // holds the selected institutions' profile ids, or is empty if
                // SelectedInstitutions is null.
                MailBoxOwners = _profileManager.AllInstitutionsAreSelected ? null : _profileManager.SelectedInstitutions?.Select(x => x.InstitutionProfileId).ToList() ?? new List<long>();
            }

            // If its profiles, then we procceed to start pulling inst profile ids and squish em all inside mailbox owners
            else if (_profileManager.IsGuardian())
            {
                // Guardians filter by children instead. MailBoxOwners stays null here, so
                // MailBoxOwnerType is never set on this path.
                ActiveChildren = _profileManager.AllChildrenAreSelected ? null : _profileManager.GenerateInstProfileIds(true,true);
            }

            // If the mailbox owners are not empty, set the recipient type. Otherwise, leave the types null, which will return
            // unfiltered results (?????)
            else
            {
                // Any other profile uses the ids of all its institution profiles, falling back to
                // an empty list when Profile or Institutions is null.
                MailBoxOwners = _profileManager.Profile?.Institutions?.Select(x => x.InstitutionProfileId).ToList() ??
                    new List<long>();
            }

            // The owner type is set only when at least one id is present. For example, an employee
            // with all institutions selected has null MailBoxOwners, so MailBoxOwnerType stays
            // null.
            if (MailBoxOwners != null && MailBoxOwners.Any())
            {
                MailBoxOwnerType = RecipientApiType.InstitutionProfile;
            }
        }

        /// <summary>
        /// Enums become the strings the API takes. MailBoxOwnerType goes through ToRecipientString,
        /// so CommonInbox becomes "commonInbox", and a null type stays null.
        /// </summary>
        public object ToApiRequestDto()
        {
            var expandoObject = new
            {
                FolderId,
                FilterType = GetFilterType(FilterType),
                SortType = GetSortType(SortType),
                SortOrder = GetSortOrder(SortType, SortOrder),
                Page,
                MailBoxOwners,
                MailBoxOwnerType = MailBoxOwnerType?.ToRecipientString(), // etc: institutionProfile, commonInbox etc.
                ActiveChildren, // remnant
                ThreadIds
            };

            return expandoObject;
        }

        /// <summary>
        /// Only marked and unread map to a value. FilterAll, and any sort value passed here, yield
        /// null.
        /// </summary>
        private string GetFilterType(FilterAndSortType type)
        {
            switch (type)
            {
                case FilterAndSortType.FilterMarked:
                    return "marked";
                case FilterAndSortType.FilterUnread:
                    return "unread";
                default:
                    return null;
            }
            ;
        }

        /// <summary>
        /// SortDate gives "date" and SortSubject gives "subject"; any filter value yields null.
        /// </summary>
        private string GetSortType(FilterAndSortType type)
        {
            switch (type)
            {
                case FilterAndSortType.SortDate:
                    return "date";
                case FilterAndSortType.SortSubject:
                    return "subject";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only Descending gives "desc". Ascending and any other enum value fall back to "asc".
        /// </summary>
        private string GetSortOrder(FilterAndSortType sortType, SortOrderEnum order)
        {
            return order switch { SortOrderEnum.Ascending => "asc", SortOrderEnum.Descending => "desc",
                _ => "asc" };
        }
    }
}
