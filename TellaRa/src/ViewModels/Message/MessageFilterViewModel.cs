/*
 * Holds the state of the message advanced-search form: text fields, date range, attachment flag,
 * creator and participant lists, and the inbox and folder scope the search runs in. EmptyViewModel
 * is the reference for default values; IsAdvancedSearchActive compares against it and ClearData
 * copies from it. AddInboxData sets the scope, which then drives ScopeLabelString. Recipient
 * lookup for the creator and participant pickers goes through GetRecipientData, which the
 * selection page model built by SearchRecipientsViewModel calls with the typed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.ServiceManagers;
using I18NPortable;

namespace TellaRa.ViewModels.Message
{
    public class MessageFilterViewModel : ICloneable
    {
        #region Strings
        /// <summary>
        /// These static labels are translated once, when the type is first used, unlike the
        /// instance scope strings below, which translate on every read.
        /// </summary>
        public static string TITLE = "ADVANCED_SEARCH_TITLE".Translate().ToUpper();
        public static string KEYWORD_LABEL = "ADVANCED_SEARCH_KEYWORD".Translate().ToUpper();
        public static string KEYWORD_PLACEHOLDER = "ADVANCED_SEARCH_KEYWORD_PLACEHOLDER".Translate();
        public static string SUBJECT_LABEL = "ADVANCED_SEARCH_SUBJECT".Translate().ToUpper();
        public static string SUBJECT_PLACEHOLDER = "ADVANCED_SEARCH_SUBJECT_PLACEHOLDER".Translate();
        public static string MESSAGE_CONTENT_LABEL = "ADVANCED_SEARCH_MESSAGE_CONTENT".Translate().ToUpper();
        public static string MESSAGE_CONTENT_PLACEHOLDER = "ADVANCED_SEARCH_MESSAGE_CONTENT_PLACEHOLDER".Translate();
        public static string FILTER_LABEL = "ADVANCED_SEARCH_FILTER".Translate().ToUpper();
        public static string START_DATE_LABEL = "ADVANCED_SEARCH_START_DATE".Translate().ToUpper();
        public static string END_DATE_LABEL = "ADVANCED_SEARCH_END_DATE".Translate().ToUpper();
        public static string CREATOR_LABEL = "ADVANCED_SEARCH_CREATOR".Translate().ToUpper();
        public static string CREATOR_PLACEHOLDER = "ADVANCED_SEARCH_CREATOR_PLACEHOLDER".Translate();
        public static string PARTICIPANTS_LABEL = "ADVANCED_SEARCH_PARTICIPANTS".Translate().ToUpper();
        public static string PARTICIPANTS_PLACEHOLDER = "ADVANCED_SEARCH_PARTICIPANTS_PLACEHOLDER".Translate();
        public static string ATTACHMENT_LABEL = "ADVANCED_SEARCH_ATTACHMENT".Translate();
        public static string CLEAR_ALL = "ADVANCED_SEARCH_CLEAR_ALL".Translate();
        public static string SEARCH = "ADVANCED_SEARCH_SEARCH".Translate().ToUpper();

        public string INBOX => string.Format("MESSAGE_SCOPE_INBOX".Translate());
        /// <summary>
        /// Missing folder or inbox names are filled in as empty text instead of null.
        /// </summary>
        public string INBOX_FOLDER => string.Format("MESSAGE_SCOPE_INBOX_FOLDER".Translate(), FolderName ?? string.Empty);
        public string COMMON_INBOX => string.Format("MESSAGE_SCOPE_COMMON_INBOX".Translate(), InboxName ?? string.Empty);
        public string COMMON_INBOX_FOLDER => string.Format("MESSAGE_SCOPE_COMMON_INBOX_FOLDER".Translate(), InboxName ?? string.Empty, FolderName ?? string.Empty);

        #endregion

        #region Users
        /// <summary>
        /// One search service instance is shared by every filter model.
        /// </summary>
        private static readonly SearchServiceManager SearchServiceManager = new SearchServiceManager();
        #endregion

        /// <summary>
        /// A freshly built model gives the defaults: null text, dates and lists, and HasAttachments
        /// false.
        /// </summary>
        public static MessageFilterViewModel EmptyViewModel { get; } = new MessageFilterViewModel();
        public bool IsAdvancedSearchActive
        {
            // Keyword and scope are not considered, so a filter with only a keyword such as
            // "report" reports false. A non-empty subject or content, a set date, a true
            // attachment flag or a non-empty list reports true.
            get =>
                !(string.IsNullOrEmpty(Subject) && string.IsNullOrEmpty(MessageContent)) ||
                StartDate != EmptyViewModel.StartDate ||
                EndDate != EmptyViewModel.EndDate ||
                HasAttachments != EmptyViewModel.HasAttachments ||
                (Creators != null && Creators.Any()) ||
                (Participants != null && Participants.Any());
        }

        #region Properties

        public string ScopeLabelString
        {
            get
            {
                // The two nullable ids choose among four labels; for example, InboxId 5 with no
                // FolderId gives the common-inbox label.
                if (!InboxId.HasValue && !FolderId.HasValue)
                {
                    return INBOX;
                }
                else if (!InboxId.HasValue && FolderId.HasValue)
                {
                    return INBOX_FOLDER;
                }
                else if (InboxId.HasValue && !FolderId.HasValue)
                {
                    return COMMON_INBOX;
                }
                else
                {
                    return COMMON_INBOX_FOLDER;
                }
            }
        }
        public MessageFilterViewModel DataToReset { get; set; }
        public string Keyword { get; set; }
        public string Subject { get; set; }
        public string MessageContent { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public List<RecipientViewModel> Creators { get; set; }
        public List<RecipientViewModel> Participants { get; set; }

        public bool HasAttachments { get; set; } = false;

        public long? FolderId { get; set; }
        public long? InboxId { get; set; }
        public string FolderName { get; set; }
        public string InboxName { get; set; }


        #endregion

        #region Methods
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the original's Creators and
        /// Participants list objects until one of them is reassigned.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// All four scope values are overwritten together, so passing null clears that part of the
        /// scope.
        /// </summary>
        public void AddInboxData(string inboxName, string folderName, long? inboxId, long? folderId)
        {
            InboxName = inboxName;
            FolderName = folderName;
            InboxId = inboxId;
            FolderId = folderId;
        }

        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientData(string text, CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            // The search covers employees, children and guardians across all institutions and
            // returns both profiles and common inboxes.
            var searchRecipientParameters = new SearchRecipientParameters(text, true)
            {
                FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Messages,
                ScopeEmployeesToInstitution = false,
                FilterDelegate = new SearchRecipientsFilterDelegate(false, null, null, null),
                PortalRoles = SearchRecipientParameters.SearchRecipientPortalRoleEnum.Employee |
                              SearchRecipientParameters.SearchRecipientPortalRoleEnum.Child |
                              SearchRecipientParameters.SearchRecipientPortalRoleEnum.Guardian,
                DocTypes = SearchRecipientParameters.SearchRecipientDocTypeEnum.Profile |
                           SearchRecipientParameters.SearchRecipientDocTypeEnum.CommonInbox,
            };


            // The token is passed on so that a newer keystroke can cancel an outstanding lookup.
            var searchRecipientsResult = await SearchServiceManager.SearchForRecipients(searchRecipientParameters, ctoken);

            return RecipientViewModel.GroupDataFromResult<
                ProfileRecipientViewModel,
                GroupRecipientViewModel>(
                searchRecipientsResult.Data,
                searchRecipientParameters.FilterDelegate,
                null,
                null,
                groupsData =>
                    groupsData.OrderBy(x => x.Key switch
                        {
                            PortalRole.Employee => 1,
                            PortalRole.Child => 2,
                            PortalRole.Guardian => 3,
                            _ => 4
                        }).AsEnumerable(),
                null
            );
        }

            /// <summary>
            /// Each read builds a new selection page model bound to GetRecipientData.
            /// </summary>
            public SearchRecipientsAutoCompleteControlSelectionPageViewModel SearchRecipientsViewModel
            => SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(GetRecipientData,
                   SearchRecipientTypeEnum.Profile, false, false, null);

        /// <summary>
        /// Only the search criteria are reset; the inbox and folder scope and DataToReset keep
        /// their values. The lists are replaced by EmptyViewModel's lists, which are null by
        /// default.
        /// </summary>
        public void ClearData()
        {
            Keyword = EmptyViewModel.Keyword;
            Subject = EmptyViewModel.Subject;
            MessageContent = EmptyViewModel.Subject;
            StartDate = EmptyViewModel.StartDate;
            EndDate = EmptyViewModel.EndDate;
            HasAttachments = EmptyViewModel.HasAttachments;
            Creators = EmptyViewModel.Creators;
            Participants = EmptyViewModel.Participants;
        }



        #endregion




    }

}
