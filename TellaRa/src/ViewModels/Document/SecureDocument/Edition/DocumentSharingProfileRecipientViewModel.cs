/*
 * Models one profile in a document's sharing editor, built on ProfileRecipientViewModel. It adds a
 * rule for when the edit switch is shown and a confirmation dialog used before a user removes
 * themselves from the document's sharing.
 */
using TellaRa.Enums;
using TellaRa.Models.Common;
using TellaRa.Models.Search;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.Document.SecureDocument.Edition
{
    public class DocumentSharingProfileRecipientViewModel : ProfileRecipientViewModel
    {
        /// <summary>
        /// The switch is hidden only for guardian recipients, so employees and any other role get
        /// it.
        /// </summary>
        public bool ShouldShowEditSwitch => PortalRole != PortalRole.Guardian;

        public DocumentSharingProfileRecipientViewModel(SearchResultProfileItemFindRecipients item) : base(item)
        {
        }

        /// <summary>
        /// A profile the document is already shared with, as the document's sharing lists it.
        /// </summary>
        public DocumentSharingProfileRecipientViewModel(string name, long institutionProfileId, PortalRole role, string metadata, bool canEdit)
            : base(entityName: name, role: role, institutionProfileId: institutionProfileId, metadata: metadata)
        {
            // Stores the edit right the document's sharing already holds for this profile, so the
            // editor starts from that state.
            CanEdit = canEdit;
        }

        /// <summary>
        /// Shows the remove-self warning and returns the dialog's result: true when the user
        /// confirms, false when they cancel.
        /// </summary>
        public async Task<bool> ShouldShowRemoveYourselfWarning()
        {
            var shouldShowRemoveWarning = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(new ConfirmBoxTexts
                {
                    Title = "WARNING_MODAL".Translate(),
                    Description = "DOCUMENTS_SHARED_OVERVIEW_TABLE_REMOVE_SELF_WARNING".Translate(),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                });

            if (!shouldShowRemoveWarning)
                return false;

            return true;
        }
    }
}
