/*
 * Maps each backend operation to an AulaUrl that pairs a numeric code with an address. Most
 * addresses join Conf.BackendUrlApi, a private module prefix such as "?method=messaging." and a
 * method name, so each entry targets one query-string method on the API host. The static readonly
 * fields are computed once, in textual order, when the class initializes, so every prefix must sit
 * above the fields that read it, and later changes to Conf do not reach them. The one property and
 * the two methods rebuild their address on each use. Several codes repeat, so a code alone may
 * match more than one address.
 */
using System;
using TellaRa.Models.Web;

namespace TellaRa.Configuration
{
    /// <summary>
    /// Holds no instance state, and every member is read through the class name. With no static
    /// constructor, the runtime may run the field initializers at any point before a field is first
    /// read. At that moment Conf, CloudConf and the AulaUrl constructor are all called, so the Conf
    /// values these entries read must already be in place.
    /// </summary>
    public static class Urls
    {
        /// <summary>
        /// A getter rather than a field, so each read builds a new AulaUrl from the current
        /// Conf.BackendUrlApi and the SEARCH prefix, giving BackendUrlApi followed by
        /// "?method=search.findMessage". Two reads return distinct instances with equal contents.
        /// Its code 405 fits between GLOBAL_SEARCH (404) and FIND_PROFILES_AND_GROUPS (406) in the
        /// search block.
        /// </summary>
        public static AulaUrl SEARCH_IN_MESSAGES { get => new AulaUrl(405, Conf.BackendUrlApi + SEARCH + "findMessage"); }
        /// <summary>
        /// Builds the address on every call by appending the id as a second query parameter after
        /// the method name. For groupId 42 the result is BackendUrlApi +
        /// "?method=groups.getGroupById&amp;groupId=42", and a negative id keeps its minus sign.
        /// GROUPS is declared further down, which works because a method body only runs after the
        /// type's fields are set.
        /// </summary>
        public static AulaUrl GET_GROUP(long groupId) => new AulaUrl(501, Conf.BackendUrlApi + GROUPS + "getGroupById&groupId=" + groupId);
        /// <summary>
        /// Follows the GET_GROUP pattern with a string argument. widgetId is appended exactly as
        /// given, with no escaping, so the caller must pass a value fit for a query string. A null
        /// widgetId concatenates as an empty string, leaving the address ending in "WidgetId=".
        /// AULA_TOKEN is the last field in the class and is already set when this runs.
        /// </summary>
        public static AulaUrl GET_AULA_TOKEN(string widgetId) => new AulaUrl(1601, Conf.BackendUrlApi + AULA_TOKEN + "getAulaToken&WidgetId=" + widgetId);

        /// <summary>
        /// Places Conf's basic-auth user name and password in the userinfo part of the address and
        /// takes the host from Conf.EnvConfig.AuthHost rather than from AuthBackendUrl. It shares
        /// code 101 with LOGOUT_URL, so the two entries differ only in their address.
        /// </summary>
        public static readonly AulaUrl LOGOUT_DEV_URL = new AulaUrl(101, $"https://{Conf.BasicAuthUserName}:{Conf.BasicAuthUserPassword}@{Conf.EnvConfig.AuthHost}/auth/logout.php");
        /// <summary>
        /// Adds a slash after AuthBackendUrl before the logout path.
        /// </summary>
        public static readonly AulaUrl LOGOUT_URL = new AulaUrl(101, $"{Conf.AuthBackendUrl}/auth/logout.php");
        /// <summary>
        /// Appends the OIDC path straight after AuthBackendUrl with no slash in between, so any
        /// separator must come from the value of AuthBackendUrl itself.
        /// </summary>
        public static readonly AulaUrl AUTHORISE_URL = new AulaUrl(102, $"{Conf.AuthBackendUrl}simplesaml/module.php/oidc/authorize.php");
        /// <summary>
        /// Uses the same host and module folder as AUTHORISE_URL and differs only in the final file
        /// name. Both are fixed from AuthBackendUrl at class initialization.
        /// </summary>
        public static readonly AulaUrl ACCESS_TOKEN_URL = new AulaUrl(103, $"{Conf.AuthBackendUrl}simplesaml/module.php/oidc/token.php");
        /// <summary>
        /// These third-party endpoints are absolute addresses and do not depend on Conf; the
        /// drives' host setting of CloudConf may point them at another host.
        /// </summary>
        public static readonly AulaUrl GOOGLE_API_URL = new AulaUrl(104, CloudConf.OnHost("https://www.googleapis.com/drive/v3/files"));
        /// <summary>
        /// Built like GOOGLE_API_URL, with the literal passed through CloudConf.OnHost. Its code
        /// 105 is also used by IS_ALIVE and GET_AUTHORIZED_FILE_FORMATS.
        /// </summary>
        public static readonly AulaUrl ONEDRIVE_API_URL = new AulaUrl(105, CloudConf.OnHost("https://graph.microsoft.com/v1.0/me/drive"));
        /// <summary>
        /// The only entry built on Conf.BackendUrl rather than BackendUrlApi. It adds a path
        /// segment instead of a "?method=" query, so it names no API method.
        /// </summary>
        public static readonly AulaUrl IS_ALIVE = new AulaUrl(105, $"{Conf.BackendUrl}alivecheck/");

        #region DIAGNOSTIC

        /// <summary>
        /// Module prefixes like this one are private and begin with "?method=". Joining
        /// BackendUrlApi, the prefix and a name gives, for example, BackendUrlApi followed by
        /// "?method=centralConfiguration.getMaxFileSize". A prefix must stay above every field that
        /// uses it: a static readonly string read before its own initializer has run is still null,
        /// and it would add nothing to the address.
        /// </summary>
        private static readonly string CENTRAL_CONFIGURATION = "?method=centralConfiguration.";
        /// <summary>
        /// Code 104 is also the code of GOOGLE_API_URL.
        /// </summary>
        public static readonly AulaUrl GET_MAX_FILE_SIZE = new AulaUrl(104, Conf.BackendUrlApi + CENTRAL_CONFIGURATION + "getMaxFileSize");
        public static readonly AulaUrl GET_AUTHORIZED_FILE_FORMATS = new AulaUrl(105, Conf.BackendUrlApi + CENTRAL_CONFIGURATION + "getauthorizedfileformats");
        public static readonly AulaUrl GET_DATA_POLICY = new AulaUrl(111, Conf.BackendUrlApi + CENTRAL_CONFIGURATION + "getDataPolicy");
        public static readonly AulaUrl IS_APP_DEPRECATED = new AulaUrl(112, Conf.BackendUrlApi + CENTRAL_CONFIGURATION + "isAppVersionDeprecated");
        public static readonly AulaUrl LOGIN_GET_IMPORTANT_INFO = new AulaUrl(100, Conf.BackendUrlApi + CENTRAL_CONFIGURATION + "getLoginImportantInformation");

        /// <summary>
        /// Prefix with a lower-case leading m. The calendar-feed municipality block further down
        /// declares its own constant with a capital M, so editing this one leaves that entry as it
        /// is.
        /// </summary>
        private static readonly string MUNICIPAL_CONFIGURATION = "?method=municipalConfiguration.";
        public static readonly AulaUrl GET_ADMIN_AUTHORITIES = new AulaUrl(106, Conf.BackendUrlApi + MUNICIPAL_CONFIGURATION + "getSameAdministrativeAuthorityInstitutions");
        public static readonly AulaUrl GET_BLOCKED_COMMUNICATION_INSTITUTION_PROFILES_AND_GROUPS = new AulaUrl(110, Conf.BackendUrlApi + MUNICIPAL_CONFIGURATION + "getBlockedCommunicationInstitutionProfilesAndGroups");


        /// <summary>
        /// Prefix with a single entry. LOG_IN_BULK takes code 107, which lies between the municipal
        /// codes 106 and 110.
        /// </summary>
        private static readonly string LOGGING = "?method=appLogging.";
        public static readonly AulaUrl LOG_IN_BULK = new AulaUrl(107, Conf.BackendUrlApi + LOGGING + "bulkLog");


        #endregion

        #region MESSAGES

        /// <summary>
        /// Every entry in this block joins BackendUrlApi, this prefix and one method name.
        /// REPLY_TO_THREAD, for instance, becomes BackendUrlApi followed by
        /// "?method=messaging.reply". Codes run from 201 to 232 with gaps. SEARCH_IN_MESSAGES at
        /// the top belongs to the search module, not to this one.
        /// </summary>
        private static readonly string MESSAGES = "?method=messaging.";
        public static readonly AulaUrl REPLY_TO_THREAD = new AulaUrl(201, Conf.BackendUrlApi + MESSAGES + "reply");
        public static readonly AulaUrl START_NEW_THREAD = new AulaUrl(202, Conf.BackendUrlApi + MESSAGES + "startNewThread");
        public static readonly AulaUrl GET_THREADS = new AulaUrl(205, Conf.BackendUrlApi + MESSAGES + "getThreads");
        public static readonly AulaUrl MESSAGES_RESOURCE = new AulaUrl(206, Conf.BackendUrlApi + MESSAGES + "getMessagesForThread");
        public static readonly AulaUrl SET_LAST_READ_MESSAGE = new AulaUrl(207, Conf.BackendUrlApi + MESSAGES + "setLastReadMessage");
        /// <summary>
        /// Resolves to the plural deleteThreads method, as SET_THREAD_MUTED and SET_THREAD_MARKED
        /// below resolve to plural names. Leaving a thread has separate single and plural entries.
        /// </summary>
        public static readonly AulaUrl DELETE_THREAD = new AulaUrl(208, Conf.BackendUrlApi + MESSAGES + "deleteThreads");
        public static readonly AulaUrl LEAVE_THREAD = new AulaUrl(209, Conf.BackendUrlApi + MESSAGES + "leaveThread");
        public static readonly AulaUrl LEAVE_THREADS = new AulaUrl(210, Conf.BackendUrlApi + MESSAGES + "leaveThreads");
        public static readonly AulaUrl SET_THREAD_MUTED = new AulaUrl(211, Conf.BackendUrlApi + MESSAGES + "setThreadsMuted");
        public static readonly AulaUrl SET_THREAD_MARKED = new AulaUrl(212, Conf.BackendUrlApi + MESSAGES + "setThreadsMarked");
        public static readonly AulaUrl SET_AUTOREPLY = new AulaUrl(214, Conf.BackendUrlApi + MESSAGES + "setAutoReply");
        public static readonly AulaUrl GET_AUTOREPLY = new AulaUrl(215, Conf.BackendUrlApi + MESSAGES + "getAutoReply");
        public static readonly AulaUrl DELETE_AUTOREPLY = new AulaUrl(216, Conf.BackendUrlApi + MESSAGES + "deleteAutoReply");
        public static readonly AulaUrl SET_SENSITIVITY_LEVEL = new AulaUrl(217, Conf.BackendUrlApi + MESSAGES + "setSensitivityLevel");
        public static readonly AulaUrl FOLDERS_RESOURCE = new AulaUrl(218, Conf.BackendUrlApi + MESSAGES + "getFolders");
        public static readonly AulaUrl CREATE_FOLDER = new AulaUrl(219, Conf.BackendUrlApi + MESSAGES + "createFolder");
        public static readonly AulaUrl DELETE_FOLDER = new AulaUrl(220, Conf.BackendUrlApi + MESSAGES + "deletefolder");
        public static readonly AulaUrl UPDATE_FOLDER = new AulaUrl(221, Conf.BackendUrlApi + MESSAGES + "updateFolder");
        public static readonly AulaUrl MOVE_THREADS_TO_FOLDER = new AulaUrl(222, Conf.BackendUrlApi + MESSAGES + "moveThreadsToFolder");
        public static readonly AulaUrl ADD_RECIPIENTS_TO_THREAD = new AulaUrl(223, Conf.BackendUrlApi + MESSAGES + "addRecipients");
        public static readonly AulaUrl ATTACH_MESSAGES_TO_SECURE_DOCUMENT = new AulaUrl(224, Conf.BackendUrlApi + MESSAGES + "attachMessagesToSecureDocument");
        public static readonly AulaUrl GET_COMMON_INBOXES = new AulaUrl(225, Conf.BackendUrlApi + MESSAGES + "getCommonInboxes");
        public static readonly AulaUrl UPDATE_SUBSCRIPTION_STATUS = new AulaUrl(226, Conf.BackendUrlApi + MESSAGES + "updateSubscriptionStatus");
        public static readonly AulaUrl GET_THREADS_IN_BUNDLE = new AulaUrl(227, Conf.BackendUrlApi + MESSAGES + "getThreadsInBundle");
        public static readonly AulaUrl DELETE_MESSAGE = new AulaUrl(228, Conf.BackendUrlApi + MESSAGES + "deleteMessage");
        public static readonly AulaUrl EDIT_MESSAGE = new AulaUrl(229, Conf.BackendUrlApi + MESSAGES + "editMessage");
        public static readonly AulaUrl SEND_EVENT_REMINDER = new AulaUrl(230, Conf.BackendUrlApi + MESSAGES + "sendEventReminder");
        public static readonly AulaUrl GET_MESSAGE_INFO_LIGHT = new AulaUrl(232, Conf.BackendUrlApi + MESSAGES + "getMessageInfoLight");
        #endregion

        #region PROFILE
        /// <summary>
        /// Profile prefix used by most entries below. GET_POLICY_LINKS instead writes its own
        /// module prefix inline.
        /// </summary>
        private static readonly string PROFILE = "?method=profiles.";
        public static readonly AulaUrl ALL_PROFILES_URL = new AulaUrl(301, Conf.BackendUrlApi + PROFILE + "getAllProfiles");
        public static readonly AulaUrl GET_PROFILE = new AulaUrl(302, Conf.BackendUrlApi + PROFILE + "getProfileContext");
        public static readonly AulaUrl GET_PROFILE_TYPES = new AulaUrl(303, Conf.BackendUrlApi + PROFILE + "getProfileTypesByLogin");
        public static readonly AulaUrl GET_ADDITIONAL_MASTER_DATA_FOR_OWNER = new AulaUrl(304, Conf.BackendUrlApi + PROFILE + "getAdditionalDataResponsesForOwner");
        public static readonly AulaUrl GET_ADDITIONAL_MASTER_DATA_BY_INSTPROFILEID = new AulaUrl(305, Conf.BackendUrlApi + PROFILE + "getAdditionalDataResponsesByInstitutionProfileIds");
        public static readonly AulaUrl POST_ADDITIONAL_MASTER_DATA_FOR_OWNER = new AulaUrl(306, Conf.BackendUrlApi + PROFILE + "updateAdditionalDataResponses");
        public static readonly AulaUrl GET_MASTER_DATA = new AulaUrl(307, Conf.BackendUrlApi + PROFILE + "getProfileMasterData");
        public static readonly AulaUrl GET_ONBOARDING_MASTER_DATA = new AulaUrl(308, Conf.BackendUrlApi + PROFILE + "getProfilesByLogin");
        public static readonly AulaUrl POST_MASTER_DATA = new AulaUrl(309, Conf.BackendUrlApi + PROFILE + "updateProfileMasterData");
        /// <summary>
        /// Resolves to the same method name as GET_ONBOARDING_MASTER_DATA except for letter case,
        /// under a different code (310 rather than 308).
        /// </summary>
        public static readonly AulaUrl GET_PROFILE_BY_LOGIN = new AulaUrl(310, Conf.BackendUrlApi + PROFILE + "getprofilesbylogin");
        public static readonly AulaUrl SET_ONBOARDING_COMPLETED = new AulaUrl(311, Conf.BackendUrlApi + PROFILE + "markOnboardingCompleted");
        /// <summary>
        /// Does not read PROFILE. The inline literal names the CommonFiles module with a capital C,
        /// while the COMMON_FILES constant in the documents block starts in lower case. Changing
        /// either string leaves the other untouched.
        /// </summary>
        public static readonly AulaUrl GET_POLICY_LINKS = new AulaUrl(312, Conf.BackendUrlApi + "?method=CommonFiles.getPersonalDataPolicies");
        public static readonly AulaUrl UPDATE_DELETE_PROFILE_PICTURE = new AulaUrl(313, Conf.BackendUrlApi + PROFILE + "updateProfilePicture");
        public static readonly AulaUrl GET_CONTACT_LIST = new AulaUrl(314, Conf.BackendUrlApi + PROFILE + "getContactList");
        public static readonly AulaUrl POST_ADDITIONAL_MASTER_DATA_BY_EMPLOYEE = new AulaUrl(315, Conf.BackendUrlApi + PROFILE + "updateAdditionalDataResponsesEmployee");
        public static readonly AulaUrl GET_CONTACT_PARENTS = new AulaUrl(316, Conf.BackendUrlApi + PROFILE + "getContactParents");


        #endregion

        #region CONSENTS

        /// <summary>
        /// Consents prefix, with one read entry (401) and one write entry (402). The search codes
        /// continue from 403.
        /// </summary>
        private static readonly string CONSENTS = "?method=consents.";
        public static readonly AulaUrl GET_CONSENTS = new AulaUrl(401, Conf.BackendUrlApi + CONSENTS + "getConsentResponses");
        public static readonly AulaUrl POST_CONSENTS = new AulaUrl(402, Conf.BackendUrlApi + CONSENTS + "updateConsentResponses");
        #endregion

        #region SEARCH

        /// <summary>
        /// Search prefix. The SEARCH_IN_MESSAGES property at the top also reads it and rebuilds its
        /// address from this value on every access.
        /// </summary>
        private static readonly string SEARCH = "?method=search.";
        public static readonly AulaUrl FIND_RECIPIENTS = new AulaUrl(403, Conf.BackendUrlApi + SEARCH + "findRecipients");
        public static readonly AulaUrl GLOBAL_SEARCH = new AulaUrl(404, Conf.BackendUrlApi + SEARCH + "findGeneric");
        /// <summary>
        /// From here to the end of the search block the fields lack readonly. Any code can replace
        /// them at run time, and later readers then see the replacement. The search entries above
        /// cannot be reassigned after initialization.
        /// </summary>
        public static AulaUrl FIND_PROFILES_AND_GROUPS = new AulaUrl(406, Conf.BackendUrlApi + SEARCH + "findProfilesAndGroups");
        public static AulaUrl FIND_PROFILES = new AulaUrl(407, Conf.BackendUrlApi + SEARCH + "findProfiles");
        public static AulaUrl FIND_RECIPIENTS_FOR_PERSONAL_REFERENCE = new AulaUrl(408, Conf.BackendUrlApi + SEARCH + "findRecipientsPersonalReferenceData");
        public static AulaUrl FIND_RECIPIENTS_FOR_SECURED_DOCUMENT = new AulaUrl(409, Conf.BackendUrlApi + SEARCH + "findProfilesAndGroupsToShareDocument");
        public static AulaUrl FIND_GROUPS = new AulaUrl(410, Conf.BackendUrlApi + SEARCH + "findGroups");
        public static AulaUrl FIND_PROFILE_AND_GROUPS_TO_ASSOCIATE_DOCUMENT = new AulaUrl(412, Conf.BackendUrlApi + SEARCH + "findProfilesAndGroupsToAssociateDocument");


        #endregion

        #region GROUPS

        /// <summary>
        /// Groups prefix, also used by the GET_GROUP method near the top. That method appends a
        /// groupId parameter after the method name, while the entries here carry no parameter.
        /// </summary>
        private static readonly string GROUPS = "?method=groups.";
        public static readonly AulaUrl JOIN_OR_LEAVE_GROUP = new AulaUrl(503, Conf.BackendUrlApi + GROUPS + "joinOrLeaveGroup");
        public static readonly AulaUrl GET_MEMBERSHIP_LIGHT = new AulaUrl(505, Conf.BackendUrlApi + GROUPS + "getMembershipsLight");
        public static readonly AulaUrl GET_GROUPS_BY_CONTEXT = new AulaUrl(506, Conf.BackendUrlApi + GROUPS + "getGroupsByContext");

        #endregion

        #region POSTS
        /// <summary>
        /// Posts prefix. Codes 601 to 606 map one to one onto the six method names.
        /// </summary>
        private static readonly string POSTS = "?method=posts.";
        public static readonly AulaUrl GET_POSTS = new AulaUrl(601, Conf.BackendUrlApi + POSTS + "getAllPosts");
        public static readonly AulaUrl GET_POST_BY_ID = new AulaUrl(602, Conf.BackendUrlApi + POSTS + "getById");
        public static readonly AulaUrl CREATE_POST = new AulaUrl(603, Conf.BackendUrlApi + POSTS + "createPost");
        public static readonly AulaUrl EDIT_POST = new AulaUrl(604, Conf.BackendUrlApi + POSTS + "updatePost");
        public static readonly AulaUrl DELETE_POST = new AulaUrl(605, Conf.BackendUrlApi + POSTS + "deletePost");
        public static readonly AulaUrl REPORT_POST = new AulaUrl(606, Conf.BackendUrlApi + POSTS + "reportPost");
        #endregion

        #region CALENDAR
        /// <summary>
        /// Calendar prefix. The first three vacation entries in the presence block also build on
        /// it, so editing it moves those addresses as well.
        /// </summary>
        private static readonly string CALENDAR = "?method=calendar.";
        public static readonly AulaUrl GET_EVENTS = new AulaUrl(701, Conf.BackendUrlApi + CALENDAR + "getEventsByProfileIdsAndResourceIds");
        public static readonly AulaUrl GET_IMPORTANT_DATE = new AulaUrl(703, Conf.BackendUrlApi + CALENDAR + "getImportantDates");
        public static readonly AulaUrl GET_EVENT_BY_ID = new AulaUrl(704, Conf.BackendUrlApi + CALENDAR + "getEventById");
        public static readonly AulaUrl DELETE_EVENT = new AulaUrl(706, Conf.BackendUrlApi + CALENDAR + "deleteEvent");
        public static readonly AulaUrl GET_DELEGATED_ACCESSES = new AulaUrl(707, Conf.BackendUrlApi + CALENDAR + "getDelegatedAccesses");
        public static readonly AulaUrl GET_INSTITUTION_PROFILES_DELEGATED_ACCESSES = new AulaUrl(708, Conf.BackendUrlApi + CALENDAR + "getInstitutionProfilesWithDelegatedAccess");
        public static readonly AulaUrl SET_DELEGATED_ACCESS = new AulaUrl(709, Conf.BackendUrlApi + CALENDAR + "setDelegatedAccesses");
        public static readonly AulaUrl CHECK_EVENT_CONFLICT = new AulaUrl(710, Conf.BackendUrlApi + CALENDAR + "checkConflictEventForAttendees");
        public static readonly AulaUrl RESPOND_EVENT = new AulaUrl(712, Conf.BackendUrlApi + CALENDAR + "respondToEvent");
        public static readonly AulaUrl GET_EVENT_FOR_GROUP = new AulaUrl(713, Conf.BackendUrlApi + CALENDAR + "geteventsbygroupid");
        public static readonly AulaUrl CREATE_SIMPLE_EVENT = new AulaUrl(715, Conf.BackendUrlApi + CALENDAR + "createSimpleEvent");
        public static readonly AulaUrl CREATE_REPEATING_EVENT = new AulaUrl(716, Conf.BackendUrlApi + CALENDAR + "createRepeatingEvent");
        public static readonly AulaUrl CREATE_TIMESLOT_EVENT = new AulaUrl(717, Conf.BackendUrlApi + CALENDAR + "createTimeSlotEvent");
        public static readonly AulaUrl UPDATE_SIMPLE_EVENT = new AulaUrl(718, Conf.BackendUrlApi + CALENDAR + "updateSimpleEvent");
        public static readonly AulaUrl UPDATE_REPEATING_EVENT = new AulaUrl(719, Conf.BackendUrlApi + CALENDAR + "updateRepeatingEvent");
        public static readonly AulaUrl UPDATE_TIMESLOT_EVENT = new AulaUrl(720, Conf.BackendUrlApi + CALENDAR + "updateTimeSlotEvent");
        public static readonly AulaUrl UPDATE_LESSON_EVENT = new AulaUrl(721, Conf.BackendUrlApi + CALENDAR + "updateLessonEvent");
        public static readonly AulaUrl RESPOND_SIMPLE_EVENT = new AulaUrl(722, Conf.BackendUrlApi + CALENDAR + "respondToSimpleEvent");
        public static readonly AulaUrl RESPOND_TIMESLOT_EVENT = new AulaUrl(723, Conf.BackendUrlApi + CALENDAR + "respondToTimeSlotEvent");
        public static readonly AulaUrl BLOCK_TIMES_SLOT = new AulaUrl(724, Conf.BackendUrlApi + CALENDAR + "blockTimeSlot");
        /// <summary>
        /// Code 732 is also the code of GET_EVENTS_FOR_INSTITUTION, and the 733 on the next entry
        /// is also the code of RESPOND_TO_VACATION_REGISTRATION_REQUEST, so these codes alone do
        /// not tell the pairs apart.
        /// </summary>
        public static readonly AulaUrl DELETE_TIMES_SLOT = new AulaUrl(732, Conf.BackendUrlApi + CALENDAR + "removeBlockingOrResponseToTimeSlot");
        public static readonly AulaUrl EDIT_TIMESLOT_EVENT = new AulaUrl(733, Conf.BackendUrlApi + CALENDAR + "updateResponseToTimeSlotEvent");
        public static readonly AulaUrl SET_DELEGATED_CONTEXT = new AulaUrl(726, Conf.BackendUrlApi + CALENDAR + "setDelegatedContext");
        public static readonly AulaUrl GET_DELEGATED_CONTEXT = new AulaUrl(727, Conf.BackendUrlApi + CALENDAR + "getDelegatedContext");
        public static readonly AulaUrl GET_DAILY_AGGREGATED_EVENT = new AulaUrl(728, Conf.BackendUrlApi + CALENDAR + "getDailyAggregatedEvents");
        public static readonly AulaUrl GET_DAILY_GROUP_EVENT_COUNT = new AulaUrl(729, Conf.BackendUrlApi + CALENDAR + "getDailyEventCountForGroup");
        public static readonly AulaUrl GET_BIRTHDAY_EVENT_FOR_INSTITUTION = new AulaUrl(730, Conf.BackendUrlApi + CALENDAR + "getBirthdayEventsForInstitutions");
        public static readonly AulaUrl GET_BIRTHDAY_EVENT_FOR_GROUP = new AulaUrl(731, Conf.BackendUrlApi + CALENDAR + "getBirthdayEventsForGroup");
        /// <summary>
        /// Takes 732 even though the codes around it otherwise rise from 728 to 739.
        /// </summary>
        public static readonly AulaUrl GET_EVENTS_FOR_INSTITUTION = new AulaUrl(732, Conf.BackendUrlApi + CALENDAR + "getEventsForInstitutions");
        public static readonly AulaUrl RESPOND_TO_VACATION_REGISTRATION_REQUEST = new AulaUrl(733, Conf.BackendUrlApi + CALENDAR + "respondToVacationRegistrationRequest");
        public static readonly AulaUrl GET_ALL_FURURE_VACATION_REQUESTS = new AulaUrl(734, Conf.BackendUrlApi + CALENDAR + "getFutureVacationRequests");
        public static readonly AulaUrl GET_EVENT_TYPES = new AulaUrl(735, Conf.BackendUrlApi + CALENDAR + "getEventTypes");
        public static readonly AulaUrl CREATE_VACATION_REGISTRATION = new AulaUrl(736, Conf.BackendUrlApi + CALENDAR + "createVacationRequest");
        public static readonly AulaUrl UPDATE_VACATION_REQUEST = new AulaUrl(738, Conf.BackendUrlApi + CALENDAR + "updateVacationRequest");
        public static readonly AulaUrl GET_VACATION_REQUEST_RESPONSES = new AulaUrl(739, Conf.BackendUrlApi + CALENDAR + "getVacationRequestResponses");


        #endregion

        #region CALENDARSYNCHRONISATION
        /// <summary>
        /// Calendar feed prefix, written with a capital C. Codes 740 to 747 continue from the
        /// calendar block.
        /// </summary>
        private static readonly string CALENDARFEED = "?method=CalendarFeed.";
        public static readonly AulaUrl GET_CALENDAR_SYNCHRONISATION_CONSENT = new AulaUrl(740, Conf.BackendUrlApi + CALENDARFEED + "getPolicyAnswer");
        /// <summary>
        /// Resolves to CalendarFeed.setPolicyAnswer, so the word delete in the entry name does not
        /// appear in the address.
        /// </summary>
        public static readonly AulaUrl DELETE_CALENDAR_SYNCHRONISATION_CONSENT = new AulaUrl(741, Conf.BackendUrlApi + CALENDARFEED + "setPolicyAnswer");
        public static readonly AulaUrl GET_CALENDAR_SYNCHRONISATION_CONFIGURATIONS = new AulaUrl(742, Conf.BackendUrlApi + CALENDARFEED + "getFeedConfigurations");
        public static readonly AulaUrl CREATE_CALENDAR_SYNCHRONISATION_CONFIGURATION = new AulaUrl(743, Conf.BackendUrlApi + CALENDARFEED + "createFeedConfiguration");
        public static readonly AulaUrl UPDATE_CALENDAR_SYNCHRONISATION_CONFIGURATION = new AulaUrl(744, Conf.BackendUrlApi + CALENDARFEED + "updateFeedConfiguration");
        public static readonly AulaUrl DELETE_CALENDAR_SYNCHRONISATION_CONFIGURATION = new AulaUrl(745, Conf.BackendUrlApi + CALENDARFEED + "removeFeedConfiguration");
        public static readonly AulaUrl GET_EVENT_TYPE_FOR_PORTAL_ROLE = new AulaUrl(746, Conf.BackendUrlApi + CALENDARFEED + "getEventTypesRelevantForPortalRole");
        public static readonly AulaUrl GET_CALENDAR_SYNCHRONISATION_CONFIGURATIONS_BY_ID = new AulaUrl(747, Conf.BackendUrlApi + CALENDARFEED + "getFeedConfigurationById");
        #endregion

        #region CALENDARSYNCHRONISATIONMUNICIPALITY
        /// <summary>
        /// A separate prefix string with a capital M, kept apart from MUNICIPAL_CONFIGURATION. As a
        /// result, the two municipal prefixes in this class differ in letter case.
        /// </summary>
        private static readonly string CALENDARFEEDMUNICIPALITY = "?method=MunicipalConfiguration.";
        public static readonly AulaUrl GET_CALENDAR_SYNCHRONISATION_MUNICIPALITY_FEED_ENABLED = new AulaUrl(748, Conf.BackendUrlApi + CALENDARFEEDMUNICIPALITY + "getCalendarFeedEnabled");
        #endregion

        #region RESOURCE
        /// <summary>
        /// Resource prefix. Its codes 1301 and 1302 are also used by the first two personal
        /// reference data entries further down.
        /// </summary>
        private static readonly string RESOURCE = "?method=resources.";
        public static readonly AulaUrl SEARCH_RESOURCES = new AulaUrl(1301, Conf.BackendUrlApi + RESOURCE + "listResources");
        public static readonly AulaUrl GET_AVAILABLE_RESOURCES = new AulaUrl(1302, Conf.BackendUrlApi + RESOURCE + "listAvailableResources");

        #endregion

        #region NOTIFICATIONS
        /// <summary>
        /// Notifications prefix. Codes 801 to 809 follow one per entry.
        /// </summary>
        private static readonly string NOTIFICATIONS = "?method=notifications.";
        /// <summary>
        /// The method name carries a fixed second query parameter, includeDeviceTokens=true, so the
        /// address already holds two parameters. Anything a caller adds has to follow with another
        /// ampersand.
        /// </summary>
        public static readonly AulaUrl GET_NOTIFICATION_SETTINGS = new AulaUrl(801, Conf.BackendUrlApi + NOTIFICATIONS + "getNotificationSettingsForActiveProfile&includeDeviceTokens=true");
        public static readonly AulaUrl UPDATE_NOTIFICATION_SETTINGS = new AulaUrl(802, Conf.BackendUrlApi + NOTIFICATIONS + "setNotificationSettingsForActiveProfile");
        public static readonly AulaUrl REGISTER_DEVICE = new AulaUrl(803, Conf.BackendUrlApi + NOTIFICATIONS + "registerDevice");
        public static readonly AulaUrl UNREGISTER_DEVICE = new AulaUrl(804, Conf.BackendUrlApi + NOTIFICATIONS + "unregisterDevice");
        public static readonly AulaUrl GET_NOTIFICATIONS_FOR_ACTIVE_PROFILE = new AulaUrl(805, Conf.BackendUrlApi + NOTIFICATIONS + "getNotificationsForActiveProfile");
        public static readonly AulaUrl DELETE_NOTIFICATIONS = new AulaUrl(806, Conf.BackendUrlApi + NOTIFICATIONS + "deleteNotifications");
        public static readonly AulaUrl DELETE_NOTIFICATIONS_FOR_RELATED_CHILDREN = new AulaUrl(807, Conf.BackendUrlApi + NOTIFICATIONS + "deleteNotificationsByRelatedChild");
        public static readonly AulaUrl DELETE_ALL_DEVICES = new AulaUrl(808, Conf.BackendUrlApi + NOTIFICATIONS + "unregisterAllDevices");
        public static readonly AulaUrl DELETE_NOTIFICATIONS_BY_MODULE = new AulaUrl(809, Conf.BackendUrlApi + NOTIFICATIONS + "deleteBadgeNotificationByModule");
        #endregion

        #region GALLERY
        /// <summary>
        /// Gallery prefix. Code 904 is not used in this block, and DELETE_ALBUM at 914 resolves to
        /// the plural deleteAlbums.
        /// </summary>
        private static readonly string GALLERY = "?method=gallery.";
        public static readonly AulaUrl GET_MEDIA = new AulaUrl(901, Conf.BackendUrlApi + GALLERY + "getMedia");
        public static readonly AulaUrl GET_MEDIA_WITH_INSTITUTIONID = new AulaUrl(902, Conf.BackendUrlApi + GALLERY + "getMediaByInstitutionProfileId");
        public static readonly AulaUrl GET_ALBUM = new AulaUrl(903, Conf.BackendUrlApi + GALLERY + "getAlbums");
        public static readonly AulaUrl CREATE_ALBUM = new AulaUrl(905, Conf.BackendUrlApi + GALLERY + "createAlbum");
        public static readonly AulaUrl UPDATE_ALBUM = new AulaUrl(906, Conf.BackendUrlApi + GALLERY + "updateAlbum");
        public static readonly AulaUrl DELETE_MEDIA = new AulaUrl(907, Conf.BackendUrlApi + GALLERY + "deleteMedia");
        public static readonly AulaUrl CREATE_MEDIA = new AulaUrl(908, Conf.BackendUrlApi + GALLERY + "createMedia");
        public static readonly AulaUrl UPDATE_MEDIA = new AulaUrl(909, Conf.BackendUrlApi + GALLERY + "updateMedia");
        public static readonly AulaUrl MEDIA_ADD_TAG = new AulaUrl(910, Conf.BackendUrlApi + GALLERY + "addTag");
        public static readonly AulaUrl MEDIA_REMOVE_TAG = new AulaUrl(911, Conf.BackendUrlApi + GALLERY + "removeTag");
        public static readonly AulaUrl REPORT_MEDIA = new AulaUrl(912, Conf.BackendUrlApi + GALLERY + "reportMedia");
        public static readonly AulaUrl GET_MEDIA_BY_ID = new AulaUrl(913, Conf.BackendUrlApi + GALLERY + "getMediaById");
        public static readonly AulaUrl DELETE_ALBUM = new AulaUrl(914, Conf.BackendUrlApi + GALLERY + "deleteAlbums");

        #endregion

        #region PRESENCE

        /// <summary>
        /// Presence prefix. Most entries in this block and in the nested administration block build
        /// on it, but the three vacation entries right below use CALENDAR.
        /// </summary>
        private static readonly string Presence = "?method=presence.";
        /// <summary>
        /// Built on CALENDAR, so this entry and the next two resolve to calendar.addVacation,
        /// calendar.deleteVacation and calendar.getVacationById, even though they carry presence
        /// codes 1001 to 1003.
        /// </summary>
        public static readonly AulaUrl ADD_VACATION = new AulaUrl(1001, Conf.BackendUrlApi + CALENDAR + "addVacation");
        public static readonly AulaUrl DELETE_VACATION = new AulaUrl(1002, Conf.BackendUrlApi + CALENDAR + "deleteVacation");
        public static readonly AulaUrl GET_VACATION_BY_ID = new AulaUrl(1003, Conf.BackendUrlApi + CALENDAR + "getVacationById");
        /// <summary>
        /// Code 1003 is also the code of GET_VACATION_BY_ID.
        /// </summary>
        public static readonly AulaUrl GET_WEEK_OVERVIEW = new AulaUrl(1003, Conf.BackendUrlApi + Presence + "getActivityOverview");
        /// <summary>
        /// The attribute makes every compile-time reference produce a warning. The field is still
        /// initialized and used like its neighbors.
        /// </summary>
        [Obsolete("Use GET_PRESENCE_CONFIGURATION_BY_CHILD_IDS")]
        public static readonly AulaUrl GET_PRESENCE_CONFIGURATION = new AulaUrl(1004, Conf.BackendUrlApi + Presence + "getPresenceConfiguration");
        public static readonly AulaUrl GET_PRESENCE_TEMPLATES = new AulaUrl(1005, Conf.BackendUrlApi + Presence + "getPresenceTemplates");
        public static readonly AulaUrl UPDATE_PRESENCE_TEMPLATES = new AulaUrl(1006, Conf.BackendUrlApi + Presence + "updatePresenceTemplate");
        public static readonly AulaUrl GET_AVAILABLE_STATUSES = new AulaUrl(1007, Conf.BackendUrlApi + Presence + "getPresenceStates");
        /// <summary>
        /// GET_AVAILABLE_STATUSES above and this entry produce the same getPresenceStates address
        /// under codes 1007 and 1008. The next entry also takes 1008.
        /// </summary>
        public static readonly AulaUrl GET_PRESENCE_STATES = new AulaUrl(1008, Conf.BackendUrlApi + Presence + "getPresenceStates");
        public static readonly AulaUrl GET_PRESENCE_DETAIL = new AulaUrl(1008, Conf.BackendUrlApi + Presence + "getPresenceRegistrationDetail");
        public static readonly AulaUrl UPDATE_STATUS_BY_PROFILE_ID = new AulaUrl(1015, Conf.BackendUrlApi + Presence + "updateStatusByInstitutionProfileIds");
        public static readonly AulaUrl GET_SUGGESTIONS_PICK_UP = new AulaUrl(1017, Conf.BackendUrlApi + Presence + "getSuggestedNamesForPickupChild");
        /// <summary>
        /// Shares code 1017 with GET_SUGGESTIONS_PICK_UP: one reads suggested names and this one
        /// saves names.
        /// </summary>
        public static readonly AulaUrl UPDATE_SUGGESTIONS_PICK_UP = new AulaUrl(1017, Conf.BackendUrlApi + Presence + "savePickupNames");
        public static readonly AulaUrl GET_PICK_UP_RESPONSIBLES = new AulaUrl(1018, Conf.BackendUrlApi + Presence + "getPickupResponsibles");
        public static readonly AulaUrl DELETE_PICKUP_RESPONSIBLE = new AulaUrl(1019, Conf.BackendUrlApi + Presence + "deletePickupResponsible");
        public static readonly AulaUrl GET_ACTIVITY_LIST = new AulaUrl(1020, Conf.BackendUrlApi + Presence + "getActivityList");
        public static readonly AulaUrl GET_PRESENCE_CONFIGURATION_BY_CHILD_IDS = new AulaUrl(1022, Conf.BackendUrlApi + Presence + "getPresenceConfigurationByChildIds");
        public static readonly AulaUrl GET_CHILD_GO_HOME_WITH = new AulaUrl(1023, Conf.BackendUrlApi + Presence + "getGoHomeWithList");
        public static readonly AulaUrl GET_ACTIVITY_LIST_EDIT_OPTIONS = new AulaUrl(1024, Conf.BackendUrlApi + Presence + "getActivityListEditOptions");
        public static readonly AulaUrl UPDATE_STATUSES_BY_PRESENCE_REGISTRATION_IDS = new AulaUrl(1025, Conf.BackendUrlApi + Presence + "bulkUpdatePresenceStatus");
        public static readonly AulaUrl GET_PRESENCE_FILTER = new AulaUrl(1026, Conf.BackendUrlApi + Presence + "getPresenceFilters");
        public static readonly AulaUrl GET_CHILDREN_VACATION_LIST = new AulaUrl(1027, Conf.BackendUrlApi + Presence + "getChildVacationList");
        public static readonly AulaUrl GET_DAILY_OVERVIEW = new AulaUrl(1028, Conf.BackendUrlApi + Presence + "getDailyOverview");



        public static readonly AulaUrl DELETE_REPEATED_PRESENCE_TEMPLATE = new AulaUrl(1029, Conf.BackendUrlApi + Presence + "deleteRepeatingPresenceTemplate");
        public static readonly AulaUrl GET_AVAILABLE_LOCATIONS = new AulaUrl(1030, Conf.BackendUrlApi + Presence + "getAvailablePresenceLocations");
        public static readonly AulaUrl GET_PRESENCE_REGISTRATION_BY_IDS = new AulaUrl(1031, Conf.BackendUrlApi + Presence + "getPresenceRegistrationsByIds");
        public static readonly AulaUrl ADD_SLEEP_INTERVALS = new AulaUrl(1032, Conf.BackendUrlApi + Presence + "addSleepIntervals");
        public static readonly AulaUrl DELETE_SLEEP_INTERVALS = new AulaUrl(1033, Conf.BackendUrlApi + Presence + "deleteSleepIntervals");
        public static readonly AulaUrl UPDATE_LOCATION = new AulaUrl(1034, Conf.BackendUrlApi + Presence + "updateLocation");
        public static readonly AulaUrl UPDATE_CHECKOUT_ACTIVITY = new AulaUrl(1035, Conf.BackendUrlApi + Presence + "updateCheckoutActivity");
        /// <summary>
        /// Code 1033 is also the code of DELETE_SLEEP_INTERVALS. The first two administration
        /// entries below likewise reuse 1034 and 1035 from UPDATE_LOCATION and
        /// UPDATE_CHECKOUT_ACTIVITY.
        /// </summary>
        public static readonly AulaUrl UPDATE_SLEEP_INTERVALS = new AulaUrl(1033, Conf.BackendUrlApi + Presence + "updateSleepInterval");

        #region ADMINISREATION
        /// <summary>
        /// The administration entries still build on the Presence prefix and carry codes 1034 to
        /// 1046.
        /// </summary>
        public static readonly AulaUrl GET_NUMBER_CHILDREN_PRESENCE = new AulaUrl(1034, Conf.BackendUrlApi + Presence + "getPresenceDistribution");
        public static readonly AulaUrl GET_PRESENCE_REGISTRATIONS = new AulaUrl(1035, Conf.BackendUrlApi + Presence + "getPresenceRegistrations");
        /// <summary>
        /// Resolves to getTemplateForDate, and the address itself carries no date.
        /// </summary>
        public static readonly AulaUrl GET_PRESENCE_REGISTRATION_FOR_TODAY = new AulaUrl(1036, Conf.BackendUrlApi + Presence + "getTemplateForDate");
        public static readonly AulaUrl GET_VACATION_ANNOUNCEMENTS_BY_CHILDREN = new AulaUrl(1037, Conf.BackendUrlApi + Presence + "getVacationAnnouncementsByChildren");
        public static readonly AulaUrl GET_VACATION_REGISTRATIONS_BY_CHILDREN = new AulaUrl(1038, Conf.BackendUrlApi + Presence + "getVacationRegistrationsByChildren");
        public static readonly AulaUrl GET_EXISTING_VACATION_REGISTRATION_RESPONSE = new AulaUrl(1039, Conf.BackendUrlApi + Presence + "getVacationRegistrationResponse");
        public static readonly AulaUrl GET_VACATION_REGISTRATION_OVERVIEW = new AulaUrl(1040, Conf.BackendUrlApi + Presence + "getVacationRegistrations");
        public static readonly AulaUrl GET_OPENING_HOURS_BY_INSTITUTION_CODES = new AulaUrl(1041, Conf.BackendUrlApi + Presence + "getOpeningHoursByInstitutionCodes");
        public static readonly AulaUrl GET_SPECIFIC_OPENING_HOUR_OVERVIEW = new AulaUrl(1042, Conf.BackendUrlApi + Presence + "getSpecificOpeningHourOverview");
        public static readonly AulaUrl GET_GENERAL_OPENING_HOURS = new AulaUrl(1043, Conf.BackendUrlApi + Presence + "getGeneralOpeningHours");
        public static readonly AulaUrl GET_CLOSED_DAYS_OVERVIEW = new AulaUrl(1044, Conf.BackendUrlApi + Presence + "getClosedDays");
        public static readonly AulaUrl UPDATE_PRESENCE_REGISTRATION = new AulaUrl(1045, Conf.BackendUrlApi + Presence + "updatePresenceRegistration");
        public static readonly AulaUrl GET_OVERLAPPING_PRESENCE_TEMPLATES = new AulaUrl(1046, Conf.BackendUrlApi + Presence + "getOverlappingPresenceTemplates");
        #endregion ADMINISTRATION

        #endregion PRESENCE

        #region FILES

        /// <summary>
        /// Files prefix, used by every entry in this block except AMAZON_FILE_SERVER.
        /// </summary>
        private static readonly string FILES = "?method=files.";
        /// <summary>
        /// A fixed absolute address that reads nothing from Conf or CloudConf, so it stays the same
        /// whichever environment Conf selects.
        /// </summary>
        public static readonly AulaUrl AMAZON_FILE_SERVER = new AulaUrl(1102, "https://media-dev1.example/");
        public static readonly AulaUrl GET_DOWNLOAD_URL_KEY = new AulaUrl(1103, Conf.BackendUrlApi + FILES + "getDownloadUrl");
        /// <summary>
        /// The only int member: a bare code with no address, so a request tagged with it needs its
        /// URL from elsewhere.
        /// </summary>
        public static readonly int FILE_DOWNLOAD_CODE = 1104;
        public static readonly AulaUrl CREATE_ATTACHMENTS = new AulaUrl(1105, Conf.BackendUrlApi + FILES + "createAttachments");
        public static readonly AulaUrl UPDATE_ATTACHMENTS = new AulaUrl(1106, Conf.BackendUrlApi + FILES + "updateAttachments");
        public static readonly AulaUrl COMPLETE_MULTIPART_UPLOADING = new AulaUrl(1107, Conf.BackendUrlApi + FILES + "completeMultipartUploading");
        public static readonly AulaUrl CREATE_DOCUMENT_LINKS = new AulaUrl(1108, Conf.BackendUrlApi + FILES + "createDocumentLinks");


        #endregion

        #region DOCUMENTS
        /// <summary>
        /// This block has two prefixes: DOCUMENT for the secure-document entries, and COMMON_FILES
        /// for GET_COMMON_FILES only.
        /// </summary>
        private static readonly string DOCUMENT = "?method=documents.";
        private static readonly string COMMON_FILES = "?method=commonFiles.";
        public static readonly AulaUrl GET_SECURE_DOCUMENTS = new AulaUrl(1201, Conf.BackendUrlApi + DOCUMENT + "getSecureDocuments");
        public static readonly AulaUrl GET_INTERNAL_SECURE_DOCUMENTS = new AulaUrl(1202, Conf.BackendUrlApi + DOCUMENT + "getInternalSecureDocument");
        public static readonly AulaUrl GET_EXTERNAL_SECURE_DOCUMENTS = new AulaUrl(1203, Conf.BackendUrlApi + DOCUMENT + "getExternalSecureFile");
        public static readonly AulaUrl DOCUMENT_UPDATE_SHARINGS = new AulaUrl(1204, Conf.BackendUrlApi + DOCUMENT + "updateSharings");
        public static readonly AulaUrl GET_DOCUMENT_REVISIONS = new AulaUrl(1205, Conf.BackendUrlApi + DOCUMENT + "getDocumentRevisions");
        public static readonly AulaUrl GET_COMMON_FILES = new AulaUrl(1206, Conf.BackendUrlApi + COMMON_FILES + "getCommonFiles");
        public static readonly AulaUrl DOCUMENT_REMOVE_OWN_SHARINGS = new AulaUrl(1207, Conf.BackendUrlApi + DOCUMENT + "removeOwnSharings");
        public static readonly AulaUrl CREATE_INTERNAL_SECURE_DOCUMENT = new AulaUrl(1208, Conf.BackendUrlApi + DOCUMENT + "createInternalSecureDocument");
        public static readonly AulaUrl UPDATE_INTERNAL_SECURE_DOCUMENT = new AulaUrl(1209, Conf.BackendUrlApi + DOCUMENT + "updateInternalSecureDocument");
        public static readonly AulaUrl UPDATE_DOCUMENT_LOCK_STATUS = new AulaUrl(1210, Conf.BackendUrlApi + DOCUMENT + "updateLockedStatus");
        public static readonly AulaUrl CREATE_ARCHIVE_FOR_MULTIPLE_SECURE_DOCUMENTS = new AulaUrl(1212, Conf.BackendUrlApi + DOCUMENT + "createArchiveForMultipleSecureDocuments");
        public static readonly AulaUrl TRACK_CREATE_ARCHIVE_FOR_MULTIPLE_SECURE_DOCUMENTS = new AulaUrl(1213, Conf.BackendUrlApi + DOCUMENT + "trackCreateArchiveForMultipleSecureDocumentsRequest");
        public static readonly AulaUrl GET_SHAREABLE_SECURE_DOCUMENT = new AulaUrl(1214, Conf.BackendUrlApi + DOCUMENT + "getShareableSecureDocuments");
        public static readonly AulaUrl GET_DOCUMENT_REVISION = new AulaUrl(1215, Conf.BackendUrlApi + DOCUMENT + "getDocumentRevision");
        /// <summary>
        /// Shares code 1215 with GET_DOCUMENT_REVISION and resolves to getImplicitSharings.
        /// </summary>
        public static readonly AulaUrl POST_IMPLICIT_SHARINGS = new AulaUrl(1215, Conf.BackendUrlApi + DOCUMENT + "getImplicitSharings");
        public static readonly AulaUrl SOFT_DELETE_SECURE_DOCUMENT = new AulaUrl(1216, Conf.BackendUrlApi + DOCUMENT + "deleteDocument");
        public static readonly AulaUrl CREATE_PDF_FOR_SINGLE_DOCUMENT = new AulaUrl(1217, Conf.BackendUrlApi + DOCUMENT + "createPDFForSingleDocument");
        public static readonly AulaUrl TRACK_CREATE_PDF_FOR_SINGLE_DOCUMENT = new AulaUrl(1218, Conf.BackendUrlApi + DOCUMENT + "trackCreatePDFForSingleDocument");
        public static readonly AulaUrl GET_MAX_DOCUMENTS_PER_EXPORT = new AulaUrl(1219, Conf.BackendUrlApi + DOCUMENT + "getMaxDocumentsPerExport");



        #endregion DOCUMENTS
        #region PERSONAL_REFERENCE_DATA

        /// <summary>
        /// Personal reference data prefix. Its codes 1301 to 1303 overlap those of the resource
        /// block.
        /// </summary>
        private static readonly string PERSONAL_REFERENCE_DATA = "?method=personalReferenceData.";
        public static readonly AulaUrl GET_PERSONAL_REFERENCE_DATA_QUESTION = new AulaUrl(1301, Conf.BackendUrlApi + PERSONAL_REFERENCE_DATA + "getPersonalReferenceDataQuestion");
        public static readonly AulaUrl GET_PERSONAL_REFERENCE_DATA_ANSWER = new AulaUrl(1302, Conf.BackendUrlApi + PERSONAL_REFERENCE_DATA + "getPersonalReferenceDataAdditionalDataAnswer");
        public static readonly AulaUrl GET_PERSONAL_REFERENCE_DATA_CONSENT_ANSWER = new AulaUrl(1303, Conf.BackendUrlApi + PERSONAL_REFERENCE_DATA + "getPersonalReferenceDataConsentAnswer");
        #endregion
        #region COMMENT
        /// <summary>
        /// Comments prefix. Codes 1401 to 1405 follow one per entry.
        /// </summary>
        private static readonly string COMMENTS = "?method=comments.";
        public static readonly AulaUrl ADD_COMMENT = new AulaUrl(1401, Conf.BackendUrlApi + COMMENTS + "addComment");
        public static readonly AulaUrl GET_COMMENTS = new AulaUrl(1402, Conf.BackendUrlApi + COMMENTS + "getComments");
        public static readonly AulaUrl REPORT_COMMENT = new AulaUrl(1403, Conf.BackendUrlApi + COMMENTS + "reportComment");
        public static readonly AulaUrl DELETE_COMMENT = new AulaUrl(1404, Conf.BackendUrlApi + COMMENTS + "deleteComment");
        public static readonly AulaUrl UPDATE_COMMENT = new AulaUrl(1405, Conf.BackendUrlApi + COMMENTS + "updateComment");
        #endregion
        #region SESSION
        /// <summary>
        /// Session prefix with one entry. KEEP_ALIVE and IS_ALIVE near the top are separate
        /// addresses: one is a query method on BackendUrlApi and the other a path on BackendUrl.
        /// </summary>
        private static readonly string SESSION = "?method=session.";
        public static readonly AulaUrl KEEP_ALIVE = new AulaUrl(1501, Conf.BackendUrlApi + SESSION + "keepAlive");
        #endregion
        #region AULATOKEN
        /// <summary>
        /// Declared last and read only inside GET_AULA_TOKEN. Because that is a method, this field
        /// is set by the time it runs. A field initializer above this line that read it would see
        /// null and drop the prefix from its address.
        /// </summary>
        private static readonly string AULA_TOKEN = "?method=aulaToken.";
        #endregion
    }
}
