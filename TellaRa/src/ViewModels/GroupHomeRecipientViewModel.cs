/*
 * Builds a profile recipient for a group home. The shared profile fields are handed to
 * ProfileRecipientViewModel, while the group home id and the related child's institution profile
 * id are kept on this instance. No other behaviour is added, so selection, comparison and images
 * come from the base class.
 */
using System.Collections.Generic;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Document;
using TellaRa.Models.Search;
using TellaRa.Utils;
using TellaRa.SQLiteData.Models.MessageDrafts;
using I18NPortable;
using static MonkeyCache.SQLite.Barrel;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using TellaRa.Interfaces;
using TellaRa.ViewModels.Calendar;
using TellaRa.Interfaces.Calendar;

namespace TellaRa.ViewModels
{
    /// <summary>
    /// Profile recipient tied to a group home. InstitutionProfileId is always null here, so code
    /// must use GroupHomeID or the related child profile id instead.
    /// </summary>
    public class GroupHomeRecipientViewModel : ProfileRecipientViewModel
    {
        private long? _otpInboxId;

        public long GroupHomeID {get;set;}
        public long GroupHomeRelatedChildInstitutionProfileId{get;set;}
        /// <summary>
        /// Overridden as a read-only property, so callers reading InstitutionProfileId get null
        /// whatever the base class holds.
        /// </summary>
        public override long? InstitutionProfileId => null;

        /// <summary>
        /// otpInboxId is forwarded to the base constructor, and null is passed in the argument slot
        /// between profileId and shortName. Every other profile argument is forwarded in its own
        /// order.
        /// </summary>
        public GroupHomeRecipientViewModel(string aulaEmail = null, string entityName = null, string institutionCode = null,
            string institutionName = null, List<UserRecipientDataGroupViewModel> userRelations = null, PortalRole role = PortalRole.Employee,
            long? profileId = null, string shortName = null, string firstName = null, UserRelationType relationType = UserRelationType.Others, 
            DownloadFileFromAulaArguments profilePicture = null, bool alias = false, MainGroup mainGroup = null, 
            InstitutionRole? instRole = null, string metadata = null, long? groupHomeId=null, long? otpInboxId=null, long? groupHomeRelatedChildInstitutionProfileId=null) 
            : base(aulaEmail, entityName, institutionCode, institutionName, userRelations, role, profileId, null, shortName, firstName, relationType, profilePicture, alias, mainGroup, instRole, otpInboxId, metadata)
        {
            // Missing ids become 0, so 0 means no group home or no related child.
            this.GroupHomeRelatedChildInstitutionProfileId= groupHomeRelatedChildInstitutionProfileId.GetValueOrDefault();
            this.GroupHomeID = groupHomeId.GetValueOrDefault();
        }
    }
}
