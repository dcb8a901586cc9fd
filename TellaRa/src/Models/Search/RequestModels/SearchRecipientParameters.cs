/*
 * Describes a recipient search and converts it into the anonymous payload the search API receives.
 * The constructor searches profiles and groups by default. It also attaches a
 * SearchRecipientsFilterDelegate that, with the default flag, removes the current profile from
 * results. ToApiObject sends a fixed limit of 100 and the child filter on. It turns the flag enums
 * into string lists through SearchRecipientDomainService. It fills the delegate institution
 * profile id from the current calendar delegate or, if there is none, from the current profile.
 */
using System;
using System.Collections.Generic;
using TellaRa.DTOs.Calendar;
using TellaRa.DomainService.Search;
using TellaRa.Utils;
using Newtonsoft.Json;
using TellaRa.Services.Singleton;
using TellaRa.Enums;
using TellaRa.JsonConverters;
using System.Runtime.Serialization;

namespace TellaRa.Models.Search.RequestModels
{
    public class SearchRecipientParameters
    {
        public SearchRecipientParameters(string text, bool filterSelfOut = true)
        {
            Text = text;
            DocTypes = SearchRecipientDocTypeEnum.Profile | SearchRecipientDocTypeEnum.Group;
            // The filter stays on this instance for results processing; ToApiObject does not send
            // it.
            FilterDelegate = new SearchRecipientsFilterDelegate(filterSelfOut);
        }

        public string Text { get; set; }

        public SearchRecipientModuleEnum? FromModule { get; set; }

        public SearchRecipientDocTypeEnum DocTypes { get; set; }

        public SearchRecipientPortalRoleEnum? PortalRoles { get; set; }

        public GroupSearchScopeEnum? GroupSearchScope { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? GroupId { get; set; }

        /// <summary>
        /// ToApiObject sends 100 no matter what this holds.
        /// </summary>
        public int Limit { get; set; } = 30;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string InstCode { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string [] InstitutionCodes { get; set; }

        /// <summary>
        /// Defaults to true. ToApiObject copies the value into an anonymous object, so a null set
        /// here is sent without the ignore-null setting applying.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? ScopeEmployeesToInstitution { get; set; } = true;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long[] RegardingChildren { get; set; }

        public SearchRecipientsFilterDelegate FilterDelegate { get; set; }

        public SearchRecipientMailBoxOwnerType? mailBoxOwnerType { get; set; }

        public long? mailBoxOwnerId { get; set; }

        public object ToApiObject()
        {
            // An unset module becomes an empty string. A set one becomes its lowercased member
            // name, so Secure_Document gives secure_document.
            string fromModule;
            if (FromModule == null)
            {
                fromModule = string.Empty;
            }
            else
            {
                fromModule = Enum.GetName(FromModule.Value.GetType(), FromModule.Value).ToLower();
            }
            var useChildFilter = true;
            var limit = 100;
            var listStringDocTypes = ToListStringDocTypes();
            var listStringPortalRoles = ToListStringPortalRoles();
            var scopeEmployeesToInstitution = ScopeEmployeesToInstitution;
            var text = Text;
            var calDelegate = DelegateAccessManager.Instance.CurrentDelegate;
            // The current delegate's institution profile id comes first. Without a delegate, the
            // logged-in profile's id is used, and if ProfileManager.Instance is null the value is
            // null.
            var delegateInstId = calDelegate?.InstitutionProfileId ?? ProfileManager.Instance?.InstitutionProfileId;
            var institutionCode = InstCode;
            var groupSearchScope = GroupSearchScope;
            var institutionCodes = InstitutionCodes;

            // GroupId and FilterDelegate are not placed in this payload.
            return new
            {
                FromModule = fromModule,
                UseChildFilter = useChildFilter,
                Limit = limit,
                DocTypes = listStringDocTypes,
                PortalRoles = listStringPortalRoles,
                ScopeEmployeesToInstitution = scopeEmployeesToInstitution,
                Text = text,
                DelegateInstitutionProfileId = delegateInstId,
                InstCode = institutionCode,
                GroupSearchScope = groupSearchScope,
                InstitutionCodes = institutionCodes,
                RegardingChildren,
                mailBoxOwnerId,
                mailBoxOwnerType
            };
        }

        private List<string> ToListStringDocTypes()
        {
            return SearchRecipientDomainService.ConvertSearchRecipientDocTypeEnumToListString(DocTypes);
        }

        private List<string> ToListStringPortalRoles()
        {
            return SearchRecipientDomainService.ConvertSearchRecipientPortalRoleEnumToListString(PortalRoles);
        }

        public enum SearchRecipientModuleEnum
        {
            Event,
            Messages,
            Overview,
            Gallery,
            Secure_Document,
            PersonalReferenceData,
            Contacts
        }

        /// <summary>
        /// The EnumMember attributes give snake-case names to the two multi-word members; reading
        /// and writing go through DefaultUnknownEnumConverter.
        /// </summary>
        [JsonConverter(typeof(DefaultUnknownEnumConverter))]
        public enum GroupSearchScopeEnum
        {
            Institutional,

            [EnumMember(Value = "administrative_authority")]
            AdministrativeAuthority,

            [EnumMember(Value = "cross_institutional")]
            CrossInstitutional,

            Municipal
        }

        /// <summary>
        /// Bit flags that combine with |. The constructor's default Profile | Group equals 3, and
        /// All equals 7.
        /// </summary>
        [Flags]
        public enum SearchRecipientDocTypeEnum
        {
            Profile = 0x1,
            Group = 0x2,
            CommonInbox = 0x4,
            All = Group | Profile | CommonInbox
        }

        /// <summary>
        /// Bit flags combined the same way; All equals 15.
        /// </summary>
        [Flags]
        public enum SearchRecipientPortalRoleEnum
        {
            Employee = 0x1,
            Child = 0x2,
            Guardian = 0x4,
            Otp = 0x8,
            All = Child | Employee | Guardian | Otp
        }

        public enum SearchRecipientMailBoxOwnerType
        {
            institutionProfile,
            commonInbox,
            otpInbox
        }
    }
}
