/*
 * Describes a compact recipient label: a recipient list, how many names appear in full, how the
 * full list page groups them, and pluggable text callbacks. Callers attach handlers to the two
 * events; GetRecipientText and GetTextWithoutHtml delegate to them, with a fallback only for
 * single-recipient text. GenerateCommonShortString builds the usual short summary, and the static
 * factories build labels for system messages about people added to or leaving a conversation,
 * wiring that summary in as the overview handler. The participant-count method edits matching
 * recipients in place.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.Details;
using TellaRa.ViewModels.MessageThreads;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels
{
    public class RecipientLabelViewModel
    {
        public RecipientFilterGrouping FilterGrouping { get; }

        public string CustomHeaderText { get; }

        public bool HideProfilePicture { get; set; }

        /// <summary>
        /// Leaves Recipients null and NumberOfFullyShown at 0.
        /// </summary>
        [Obsolete] 
        public RecipientLabelViewModel()
        {
        }
    
        public RecipientLabelViewModel(
            IEnumerable<ISearchRecipientCellData> recipients, 
            int numberOfFullyShown,
            RecipientFilterGrouping filterGrouping = RecipientFilterGrouping.PortalRole,
            string customHeaderText = null)
        {
            Recipients = recipients;
            NumberOfFullyShown = numberOfFullyShown;
            FilterGrouping = filterGrouping;
            CustomHeaderText = customHeaderText;
        }

        public IEnumerable<ISearchRecipientCellData> Recipients { get; set; }
        public int NumberOfFullyShown { get; }
        
        public string RecipientsViewPageTitle { get; set; }

        /// <summary>
        /// True as soon as the list holds one recipient.
        /// </summary>
        public bool ShouldPushToFullRecipientsPage => Recipients.Any();

        /// <summary>
        /// Optional; with no handler attached, GetTextWithoutHtml returns null.
        /// </summary>
        public event Func<IEnumerable<ISearchRecipientCellData>, RecipientLabelViewModelTextResultModel> GetOverviewDisplayTextWithoutHtml;
        
        public event Func<ISearchRecipientCellData, string> GetRecipientDisplayText;

        /// <summary>
        /// Uses the attached GetRecipientDisplayText handler when there is one, otherwise the
        /// recipient's ResultText.
        /// </summary>
        public string GetRecipientText(ISearchRecipientCellData recipient)
        {
            if (GetRecipientDisplayText != null)
                return GetRecipientDisplayText?.Invoke(recipient);
            else
                return recipient.ResultText;
        }
        
        public RecipientLabelViewModelTextResultModel GetTextWithoutHtml()
        {
            return GetOverviewDisplayTextWithoutHtml?.Invoke(Recipients);
        }

        /// <summary>
        /// Joins up to NumberOfFullyShown result texts with commas, or, when there are more
        /// recipients than that, shows the first name plus the count of the rest and a translated
        /// label. Example: NumberOfFullyShown 2 and recipients A, B, C, D gives 4 - 2 &gt; 0, so "A
        /// + 3 label"; with only A and B it gives "A, B". An empty list gives an empty string.
        /// </summary>
        public RecipientLabelViewModelTextResultModel GenerateCommonShortString(IEnumerable<ISearchRecipientCellData> recipients)
        {
            if (recipients.Count() - NumberOfFullyShown > 0)
            {
                return new RecipientLabelViewModelTextResultModel($"{recipients.Select(rep => rep.ResultText).First()} + {recipients.Count() - 1} {"CALENDAR_OVERLAPPING_EVENTS_LABLE".Translate()}");  
            }
            return new RecipientLabelViewModelTextResultModel(string.Join(", ", recipients.Select(rep => rep.ResultText).Take(NumberOfFullyShown)));
        }

        /// <summary>
        /// Same rule as the overload above, applied to plain strings; the comma join is built first
        /// and replaced when the list overflows.
        /// </summary>
        public RecipientLabelViewModelTextResultModel GenerateCommonShortString(IEnumerable<string> recipients)
        {
            var labelRecipients = recipients.Count() - NumberOfFullyShown;
            var recipientsText = string.Join(", ", recipients.Take(NumberOfFullyShown));
            
            if (labelRecipients > 0)
                recipientsText = $"{recipients.First()} + {recipients.Count() - 1} {"CALENDAR_OVERLAPPING_EVENTS_LABLE".Translate()}";

            return new RecipientLabelViewModelTextResultModel(recipientsText);
        }

        public static string RecipientsAddedTitle => "MESSAGE_SYSTEM_MESSAGE_USERS_ADDED_TO_THE_CONVERSATION".Translate().ToUpper();
        public static string RecipientsLeftTitle => "MESSAGE_SYSTEM_MESSAGE_USERS_LEFT_THE_CONVERSATION".Translate().ToUpper();

        public static RecipientLabelViewModel GenerateAddedRecipientsLabelViewModel(MessageViewModel message)
        {
            // No new recipients means no label, so callers get null.
            if (message.NewRecipients?.Any() != true)
                return null;

            var profiles = message.NewRecipients?.Select(recipient =>
                new ProfileRecipientViewModel(
                    institutionCode: null,
                    entityName: recipient.FullName,
                    institutionName: null,
                    metadata: recipient.Metadata,
                    role: recipient?.MailBoxOwner?.PortalRole ?? default,
                    profilePicture: recipient.ProfilePicture
                )).ToList();

            // NumberOfFullyShown equals the list size, so the short string never takes the
            // overflow branch and lists every name.
            var recipientLabelVm = new RecipientLabelViewModel(
                profiles,
                profiles?.Count ?? 0,
                filterGrouping: RecipientFilterGrouping.None
            );
            recipientLabelVm.HideProfilePicture = true;
            recipientLabelVm.RecipientsViewPageTitle = RecipientsAddedTitle;
            // The handler ignores its argument and always formats the captured profiles list.
            recipientLabelVm.GetOverviewDisplayTextWithoutHtml += recipients => recipientLabelVm.GenerateCommonShortString(profiles);
            
            return recipientLabelVm;
        }
        
        public static RecipientLabelViewModel GenerateRemovedRecipientsLabelViewModel(MessageViewModel message)
        {
            if (message.LeaverNames?.Any() != true)
                return null;

            // Leavers are known only by name, so each becomes a profile with role Other and no
            // picture or metadata.
            var profiles = message.LeaverNames?.Select(recipient =>
                new ProfileRecipientViewModel(
                    institutionCode: null,
                    entityName: recipient,
                    institutionName: null,
                    role: PortalRole.Other
                )).ToList();

            var recipientLabelVm = new RecipientLabelViewModel(
                profiles,
                profiles?.Count ?? 0,
                filterGrouping: RecipientFilterGrouping.None
            );

            recipientLabelVm.HideProfilePicture = true;
            recipientLabelVm.RecipientsViewPageTitle = RecipientsLeftTitle;
            recipientLabelVm.GetOverviewDisplayTextWithoutHtml += recipients => recipientLabelVm.GenerateCommonShortString(profiles);
            return recipientLabelVm;
        }

        /// <summary>
        /// Finds recipients whose id matches participantCount.Id, a profile by InstitutionProfileId
        /// or a group home by GroupHomeID, and copies both counts onto them in place; non-matching
        /// recipients are left as they are.
        /// </summary>
        public void SetNumberOfAdultAndChildParticipantsForInvitee(InviteesWithParticipantCount participantCount)
        {
            Recipients.ForEach(recipient =>
            {
                if (recipient is ProfileRecipientViewModel profileViewModel &&
                    profileViewModel.InstitutionProfileId == participantCount.Id)
                {
                    profileViewModel.NumberOfAdultParticipants = participantCount.NumberOfAdultParticipants;
                    profileViewModel.NumberOfChildParticipants = participantCount.NumberOfChildParticipants;
                }
                else if (recipient is GroupHomeRecipientViewModel groupViewModel &&
                         groupViewModel.GroupHomeID == participantCount.Id)
                {
                    groupViewModel.NumberOfAdultParticipants = participantCount.NumberOfAdultParticipants;
                    groupViewModel.NumberOfChildParticipants = participantCount.NumberOfChildParticipants;
                }
            });
        }
    }
    
    /// <summary>
    /// Carries label text plus the list of substrings meant to be shown in bold.
    /// </summary>
    public class RecipientLabelViewModelTextResultModel
    {
        public string Text { get; set; }

        public string[] BoldTextList { get; set; } = new string[0];

        public RecipientLabelViewModelTextResultModel()
        {
        }

        public RecipientLabelViewModelTextResultModel(string text, params string[] boldTextList)
        {
            Text = text;
            // A null params array is replaced with an empty one, so BoldTextList is not null after
            // this constructor.
            BoldTextList = boldTextList ?? new string[0];
        }
    }
}
