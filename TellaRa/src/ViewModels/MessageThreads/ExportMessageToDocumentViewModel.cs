/*
 * Tracks which messages in a thread are picked for export to a document, either one by one by id
 * or all at once. Turning TickingAll off clears the individual picks. While TickingAll is on,
 * SelectMessage ignores toggles and every id reports as selected. GetSelectingIdsForAPI encodes
 * "all" as an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.Models.Common;

namespace TellaRa.ViewModels.MessageThreads
{
    public class ExportMessageToDocumentViewModel
    {
        public static string TICK_ALL_TEXT => "MESSAGE_EXPORT_DOCUMENT_TICK_ALL_TEXT".Translate().ToUpper();
        public static string PICK_MESSAGE_TEXT => "MESSAGE_EXPORT_DOCUMENT_PICK_MESSAGE_TEXT".Translate().ToUpper();
        public static string PROCEED_BTN_TEXT => "PROCEED".Translate().ToUpper();
        public static string CANCEL_BTN_TEXT => "MESSAGE_EXPORT_DOCUMENT_CANCEL_TEXT".Translate().ToUpper();
        public static string CREATE_SECURE_FILE_TEXT => "MESSAGE_EXPORT_DOCUMENT_CREATE_SECURE_FILE_TEXT".Translate();
        /// <summary>
        /// Per-message checkboxes appear only in export mode and only while "all" is not ticked.
        /// </summary>
        public bool ShouldShowSelectingForEachMessage => EnableExportingMessageToDoc && !TickingAll;
        public bool EnableExportingMessageToDoc { get; set; }

        public bool TickingAll
        {
            get => _tickingAll;
            set
            {
                // Unticking drops individual picks, while ticking keeps them. Those kept picks are
                // ignored by IsSelectingForMessageId and CanSend while TickingAll holds.
                if (value == false)
                {
                    SelectingMessageIds.Clear();
                }

                _tickingAll = value;
            }
        }

        bool _tickingAll;

        public async Task ShowGuardianBlockedFromCommunicationModal()
        {
            var crossPlatformDialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
                
            await crossPlatformDialogService.Show(new ConfirmBoxTexts
            {
                Description = "MESSAGE_CREATE_MESSAGE_BLOCKED_CHANNEL_WARNING_TEXT_MARK_SENSITIVE".Translate()
            });
        }
        public List<string> SelectingMessageIds { get; } = new List<string>();
        public bool IsSelectingForMessageId(string messageId) => TickingAll || SelectingMessageIds.Contains(messageId);

        public bool CanSend => TickingAll || SelectingMessageIds.Any();

        /// <summary>
        /// An empty result means every message when TickingAll is set. Otherwise CanSend is false
        /// for an empty list, which keeps the two cases apart.
        /// </summary>
        public string[] GetSelectingIdsForAPI()
        {
            if(TickingAll)
                return new string[] { };

            return SelectingMessageIds.ToArray();
        }

        public void ClearSelectingMessageIds()
        {
            SelectingMessageIds.Clear();
            TickingAll = false;
        }

        public void SelectMessage(string id)
        {
            if (TickingAll)
                return;

            // Works as a toggle: Remove returns false for an absent id, so the id is added
            // instead. Picking "a" twice adds it and then removes it, so the list never holds
            // duplicates.
            var removeAction = SelectingMessageIds.Remove(id);
            
            if(!removeAction)
                SelectingMessageIds.Add(id);
        }
    }
}
