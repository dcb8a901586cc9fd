/*
 * Checks a message's recipients against the server for blocked communication channels before
 * sending. It splits them into blocked and unblocked sets and, when any are blocked, builds
 * confirm-box texts that list the blocked names. FindBlockedRecipients first expands the selection
 * into individual profile recipients with GetFinalRecipientList. It then sends their distinct
 * institution-profile and OTP-inbox ids to the message service manager and matches the returned
 * ids back. FindBlockedGroupRecipients instead turns whole groups into per-role subgroups and
 * merges them into one request per group id. It then matches the blocked (group id, role) pairs
 * back. Both lookups use the sender id given at construction and return null when the service
 * returns null.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DTOs.BlockedCommunication;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.ViewModels;
using TellaRa.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.Common;

namespace TellaRa.Models.BlockedCommunication
{
    public class BlockedCommunicationModel
    {
        private readonly IMessageServiceManager _messageServiceManager;
        
        /// <summary>
        /// The translated texts are resolved once, when the class is first used;
        /// BlockedChannelWarningText is not readonly, so assigning it changes every later default
        /// warning.
        /// </summary>
        public static readonly string BLOCKED_CHANNEL_WARNING_TITLE = I18NPortable.Extensions.Translate("MESSAGE_CREATE_MESSAGE_BLOCKED_CHANNEL_WARNING_TITLE");
        public static string BlockedChannelWarningText = I18NPortable.Extensions.Translate("MESSAGE_CREATE_MESSAGE_BLOCKED_CHANNEL_WARNING_TEXT");
        private static readonly string BLOCKED_CHANNEL_WARNING_TEXT_All_RECIPIENTS_GONE = I18NPortable.Extensions.Translate("MESSAGE_CREATE_MESSAGE_BLOCKED_CHANNEL_WARNING_TEXT_All_RECIPIENTS_GONE");
        public static readonly string BLOCKED_CHANNEL_WARNING_OK = I18NPortable.Extensions.Translate("MESSAGE_CREATE_MESSAGE_BLOCKED_CHANNEL_WARNING_OK_OK");
        public static readonly string BLOCKED_CHANNEL_WARNING_YES = I18NPortable.Extensions.Translate("MESSAGE_CREATE_MESSAGE_BLOCKED_CHANNEL_WARNING_OK");
        public static readonly string BLOCKED_CHANNEL_WARNING_CANCEL = I18NPortable.Extensions.Translate("MESSAGE_CREATE_MESSAGE_BLOCKED_CHANNEL_WARNING_CANCEL");
        
        private long _senderId;

        /// <summary>
        /// Uses the translated title, the yes button and the generic no button. The description is
        /// the warning text, a blank line, then each distinct name on its own line: names A, B, A
        /// give the warning text followed by "\n\nA\nB\n".
        /// </summary>
        private ConfirmBoxTexts CreateDefaultWarningThatSomeUsersAreBlocked(IEnumerable<string> listOfBlockedNames)
        {
            ConfirmBoxTexts res = new ConfirmBoxTexts
            {
                ShowConfirmBox = true,
                Title = BLOCKED_CHANNEL_WARNING_TITLE,
                OKBtnTxt = BLOCKED_CHANNEL_WARNING_YES,
                CancelBtnTxt = ConfirmBoxTexts.GenericNoBtnTitle,
                Description = BlockedChannelWarningText
            };
            res.Description += "\n\n";
            foreach (var name in listOfBlockedNames.Distinct())
            {
                res.Description += name + "\n";
            }
            
            return res;
        }

        /// <summary>
        /// creatorId is the sender that both lookups check against every recipient.
        /// </summary>
        public BlockedCommunicationModel(long creatorId, IMessageServiceManager messageServiceManager)
        {
            _senderId = creatorId;
            _messageServiceManager = messageServiceManager;
        }

        /// <summary>
        /// Static, so it needs no instance. It expands the selected cells through ViewModelUtils
        /// into individual recipients, then removes any recipient that has neither an institution
        /// profile id nor an OTP inbox id. Every returned recipient therefore carries at least one
        /// id the block check can use.
        /// </summary>
        public static async Task<List<ProfileRecipientViewModel>> GetFinalRecipientList(IEnumerable<ISearchRecipientCellData> actualRecipientList)
        {
            var viewmodel = ViewModelUtils.Instance;
            var datalist = actualRecipientList.ToList();
            
            // Runs on the same list that is expanded on the next line, before the expansion.
            RecipientRoleGroupingViewModel.SetShouldIncludeOtpInGuardianSubgroups(datalist);

            var recipientsList = await viewmodel.GetFinalRecipientsList(datalist);
            recipientsList.RemoveAll(x => !x.InstitutionProfileId.HasValue && !x.OtpInboxId.HasValue);
            
            return recipientsList;
        }

        /// <summary>
        /// Only GroupRecipientViewModel and RecipientRoleGroupingViewModel items are checked here.
        /// Whole groups are converted to role subgroups and appended to the subgroups already
        /// selected, so later matching works on subgroups only.
        /// </summary>
        public async Task<BlockedGroupCommunicationResult> FindBlockedGroupRecipients(IEnumerable<ISearchRecipientCellData> actualRecipientList, Func<IEnumerable<string>, ConfirmBoxTexts> createWarningMethodSomeBlocked = null)
        {
            var groupRecipients = actualRecipientList.OfType<GroupRecipientViewModel>().ToList();
            var finalRecipientsRoleGroupings =
                actualRecipientList.OfType<RecipientRoleGroupingViewModel>().ToList();
            
            finalRecipientsRoleGroupings.AddRange(ConvertGroupRecipientsToRoleGroupings(groupRecipients));
            
            // The server request takes one entry per group id carrying all of its requested roles.
            var groupsToCheck = MergeSubGroupsIntoOneGroup(finalRecipientsRoleGroupings);

            var blockedUsersPerChannel = await _messageServiceManager.CheckGroupRecipientsForBlockedChannels(_senderId, groupsToCheck);
            // A null response is passed on as a null result, not as "nothing blocked".
            if (blockedUsersPerChannel == null)
                return null;

            // Blocked entries with the Otp role are dropped, so they never mark a subgroup as
            // blocked.
            var blockedSubGroups =
                blockedUsersPerChannel.Select(x => new SubGroupIdentifier
                    {
                        Id = x.BlockedGroup.Id,
                        Name = x.BlockedGroup.Name,
                        PortalRole = x.PortalRole
                    }
                ).Where(x => x.PortalRole != PortalRole.Otp);

            //each subgroup is unique by its id and role, guardian sub group excluded otp recipients
            IEnumerable<ISearchRecipientCellData> blockedRecipients =
                finalRecipientsRoleGroupings.Where(subGroup => blockedSubGroups.Any(blockedSubGroup => blockedSubGroup.Id == subGroup.GroupId && 
                                                                                                      subGroup.PortalRole == blockedSubGroup.PortalRole)).ToList();

            // Except compares with the subgroups' own equality, and it also removes duplicate
            // subgroups from the unblocked list.
            var unblockedRecipients = finalRecipientsRoleGroupings.Except(blockedRecipients).ToList();

            ConfirmBoxTexts warningTexts = null;
            if (blockedRecipients.Any())
            {
                // A caller-supplied factory replaces the default warning. Either one receives the
                // blocked subgroups' DisplayName values.
                warningTexts = createWarningMethodSomeBlocked != null ? createWarningMethodSomeBlocked(blockedRecipients.OfType<RecipientRoleGroupingViewModel>().Select(x => x.DisplayName)) : CreateDefaultWarningThatSomeUsersAreBlocked(blockedRecipients.OfType<RecipientRoleGroupingViewModel>().Select(x => x.DisplayName));
            }
            
            // When nothing is blocked, FinalRecipients and UnblockedRecipients are the caller's
            // original list, with groups left unexpanded. When something is blocked, they are the
            // expanded subgroup list and its unblocked part.
            return new BlockedGroupCommunicationResult
            {
                FinalRecipients = blockedRecipients.Any() ? finalRecipientsRoleGroupings : actualRecipientList,
                WarningTexts = warningTexts,
                BlockedRecipients = blockedRecipients,
                UnblockedRecipients = blockedRecipients.Any() ? unblockedRecipients : actualRecipientList
            };
        }

        /// <summary>
        /// Creates a request group list of sub groups grouped by their group id while merging all the role types for each group id.
        /// The list can then be used for a server request to check if the sub groups are blocked before sending a message.
        /// </summary>
        /// <param name="groupRecipients"></param>
        /// <returns></returns>
        private List<SharedWithGroupRequest> MergeSubGroupsIntoOneGroup(IEnumerable<RecipientRoleGroupingViewModel> groupRecipients)
        {
            var requestGroupList = new List<SharedWithGroupRequest>();
            
            // Example: subgroups (5, Child), (5, Guardian), (7, Employee), (5, Child) give [{5:
            // Child, Guardian}, {7: Employee}], with roles kept in first-seen order and without
            // repeats.
            foreach (var subGroup in groupRecipients)
            {
                var sameGroupId = requestGroupList.Find(g => g.GroupId == subGroup.GroupId);
                if (sameGroupId != null)
                {
                    var index = requestGroupList.IndexOf(sameGroupId);
                    var distinctUnionList =
                        sameGroupId.PortalRoles.ToArray().Append(subGroup.PortalRole).Distinct().ToList();
                    // The entry's role list is replaced by a new distinct list rather than added
                    // to in place.
                    requestGroupList[index].PortalRoles = distinctUnionList;
                }
                else
                {
                    requestGroupList.Add(new ()
                    {
                        GroupId = subGroup.GroupId,
                        PortalRoles = new List<PortalRole>(1) { subGroup.PortalRole }
                    });
                }
            }

            return requestGroupList;
        }

        /// <summary>
        /// Converts the GroupRecipientViewModels into RecipientRoleGroupingViewModels
        /// </summary>
        /// <param name="recipients"></param>
        /// <returns></returns>
        private static List<RecipientRoleGroupingViewModel> ConvertGroupRecipientsToRoleGroupings(IEnumerable<GroupRecipientViewModel> recipients)
        {
            var result = new List<RecipientRoleGroupingViewModel>();
            foreach (var recipient in recipients)
            {
                // A group with no RecipientsInGroupData becomes three subgroups, Child, Guardian
                // and Employee, each carrying the group's institution code. Otherwise the group's
                // own subgroup list is used as it is.
                if (recipient.RecipientsInGroupData == null)
                {
                    result.Add(new RecipientRoleGroupingViewModel(recipient, PortalRole.Child, SearchRecipientTypeEnum.SubGroupChildren, recipient.InstitutionCode));
                    result.Add(new RecipientRoleGroupingViewModel(recipient, PortalRole.Guardian, SearchRecipientTypeEnum.SubGroupGuardian, recipient.InstitutionCode));
                    result.Add(new RecipientRoleGroupingViewModel(recipient, PortalRole.Employee, SearchRecipientTypeEnum.SubGroupEmployee, recipient.InstitutionCode));
                }
                else
                {
                    result.AddRange(recipient.RecipientsInGroupData);
                }
            }

            return result;
        }

        /// <summary>
        /// Profile path. The warning factory works as in the group lookup, but here the names come
        /// from individual recipients.
        /// </summary>
        public async Task<BlockedProfileCommunicationResult> FindBlockedRecipients(IEnumerable<ISearchRecipientCellData> actualRecipientList, Func<IEnumerable<string>, ConfirmBoxTexts> createWarningMethodSomeBlocked = null)
        {
            var finalRecipientList = await GetFinalRecipientList(actualRecipientList);

            //No need to check if message is just for us.
            if (!finalRecipientList.Any())
            {
                // An empty expanded list returns at once without a server call; WarningTexts and
                // BlockedRecipients are left unset.
                return new BlockedProfileCommunicationResult
                {
                    FinalRecipients = finalRecipientList,
                    UnblockedRecipients = finalRecipientList
                };
            }
            
            // Ids are deduplicated. A recipient with both ids is checked only by its institution
            // profile id, because OTP inbox ids are collected only from recipients without one.
            var institutionIds = finalRecipientList.Where(x => x.InstitutionProfileId.HasValue).Select(x => x.InstitutionProfileId).Distinct().Cast<long>().ToList();
            var otpInboxIds = finalRecipientList.Where(x => x.OtpInboxId.HasValue && !x.InstitutionProfileId.HasValue).Select(x => x.OtpInboxId).Distinct().Cast<long>().ToList();
            
            var blockedUsersPerChannel = await _messageServiceManager.CheckRecipientsForBlockedChannels(_senderId, institutionIds, otpInboxIds);
            if (blockedUsersPerChannel == null)
                return null;

            IEnumerable<long> blockedInstProfileIds = blockedUsersPerChannel.Where(x => x.InstitutionProfile != null).Select(x => x.InstitutionProfile.InstitutionProfileId);
            IEnumerable<long> blockedOtpInboxIds = blockedUsersPerChannel.Where(x => x.OtpInbox != null).Select(x => x.OtpInbox.Id);
            
            // A recipient is blocked if either of its ids is returned: profile 12 with OTP inbox
            // 40 is blocked when the server lists OTP inbox 40. GetValueOrDefault(-1) makes a
            // missing id match nothing unless the server returns -1.
            var blockedUsers = finalRecipientList.Where(x => blockedInstProfileIds.Contains(x.InstitutionProfileId.GetValueOrDefault(-1)) || blockedOtpInboxIds.Contains(x.OtpInboxId.GetValueOrDefault(-1))).ToList();
            var unblockedUsers = finalRecipientList.Except(blockedUsers).ToList();
            
            ConfirmBoxTexts warningTexts = null;
            if (blockedUsers.Any())
            {
                var blockedNames = blockedUsers.Select(x => x.DisplayName);
                warningTexts = createWarningMethodSomeBlocked != null ? createWarningMethodSomeBlocked(blockedNames) : CreateDefaultWarningThatSomeUsersAreBlocked(blockedNames);
            }

            return new BlockedProfileCommunicationResult
            {
                FinalRecipients = finalRecipientList,
                WarningTexts = warningTexts,
                BlockedRecipients = blockedUsers,
                UnblockedRecipients = unblockedUsers
            };
        }

        /// <summary>
        /// Holds a blocked subgroup's id, name and role for matching. DisplayName appends the
        /// friendly role name in parentheses, as in "Name (role)".
        /// </summary>
        private class SubGroupIdentifier
        {
            public string Name { get; set; }
            public long Id { get; set; }
            public PortalRole PortalRole { get; set; }
            public string DisplayName => Name + " (" + PortalRoleHelpers.ToFriendlyString(PortalRole) + ")";
        }
    }
}
