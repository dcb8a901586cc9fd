/*
 * Takes a snapshot of a message form from MessageFormViewModel so it can be saved as a draft. The
 * view-model constructor copies the plain fields and maps each recipient list through
 * SQLiteMessageDraftHelper.MapRecipientToSQLiteModel, dropping entries that map to null. It also
 * wraps the author and institution in draft-specific types. The parameterless constructor leaves
 * every property at its default, so the lists stay null.
 */
using Newtonsoft.Json;
using TellaRa.Enums.Messages;
using TellaRa.SQLiteData.Helpers;
using TellaRa.SQLiteData.Models.MessageDrafts.MessageDraftRecipientModels;
using TellaRa.ViewModels.Message;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.SQLiteData.Models.MessageDrafts
{
    public class MessageThreadDraftContent
    {
        public MessageThreadDraftContent() { }
        public MessageThreadDraftContent(MessageFormViewModel vm)
        {
            FormType = vm.FormType;
            Subject = vm.Subject;
            Text = vm.Text;
            IsSensitive = vm.IsSensitive;
            StartMultipleThread = vm.StartMultipleThread;
            OriginalThreadId = vm.OriginalThreadId;
            MessageToReplyId = vm.MessageToReplyId;
            AllowToChooseInstitutions = vm.AllowToChooseInstitutions;
            AllowToChooseRecipient = vm.AllowToChooseRecipient;

            // Recipients are mapped one at a time and null results are removed, so the stored list
            // can be shorter than vm.Recipients. For example, three recipients of which one maps
            // to null leave two.
            Recipients = new List<IDraftRecipient>();
            foreach (var recipient in vm.Recipients)
            {
                Recipients.Add(SQLiteMessageDraftHelper.MapRecipientToSQLiteModel(recipient));
            }
            Recipients = Recipients.Where(i => i != null).ToList();

            // A null BCC list in the view model becomes an empty list here rather than null.
            // AdditionalRecipients below follows the same rule.
            BCCRecipients = new List<IDraftRecipient>();
            if (vm.BCCRecipients != null)
            {
                foreach (var recipient in vm.BCCRecipients)
                {
                    BCCRecipients.Add(SQLiteMessageDraftHelper.MapRecipientToSQLiteModel(recipient));
                }
                BCCRecipients = BCCRecipients.Where(i => i != null).ToList();
            }

            AdditionalRecipients = new List<IDraftRecipient>();
            if (vm.AdditionalRecipients != null)
            {
                foreach (var recipient in vm.AdditionalRecipients)
                {
                    AdditionalRecipients.Add(SQLiteMessageDraftHelper.MapRecipientToSQLiteModel(recipient));
                }
                AdditionalRecipients = AdditionalRecipients.Where(i => i != null).ToList();
            }

            // Author and Institution are copied into draft types, or stay null when the view model
            // has none.
            Author = vm.Author != null ? new MessageThreadDraftAuthor(vm.Author ) : null;
            Institution = vm.Institution != null ? new DraftInstitution(vm.Institution) : null;
            // Only the text of the replied-to message is kept, not the message object.
            MessageToReplyMessage = vm.MessageToReply is not null ? vm.MessageToReply.Text : null;
            // Reads FolderIdForSavingDraft from the view model's folder, so vm.FolderViewModel
            // must be set.
            FolderId = vm.FolderViewModel.FolderIdForSavingDraft;
            ShouldShowOtherInstitutionsInMailboxForVacationRequest = vm.ShouldShowOtherInstitutionsInMailboxForVacationRequest;
        }

        public MessageFormType FormType { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public List<IDraftRecipient> Recipients { get; set; }
        public List<IDraftRecipient> BCCRecipients { get; set; }
        public List<IDraftRecipient> AdditionalRecipients { get; set; }
        public bool IsSensitive { get; set; }
        public bool StartMultipleThread { get; set; }
        public bool AllowToChooseRecipient { get; set; }
        public bool AllowToChooseInstitutions { get; set; }
        public MessageThreadDraftAuthor Author { get; set; }
        public DraftInstitution Institution { get; set; }
        public long? OriginalThreadId { get; set; }
        public string MessageToReplyId { get; set; }
        public string MessageToReplyMessage { get; set; }
        public long? FolderId { get; set; }
        public bool ShouldShowOtherInstitutionsInMailboxForVacationRequest { get; set; }
    }
}
