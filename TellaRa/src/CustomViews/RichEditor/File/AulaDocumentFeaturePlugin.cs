using System.Collections.Generic;
using System.Linq;
using I18NPortable;
using TellaRa.CustomViews.AulaFileActionSheet;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.CustomViews.RichEditor.File
{
    /// <summary>
    /// The editor's secure-document source: it offers one file action, the platform opens the
    /// document selection in OnClick, and the picked documents become attachments by reference.
    /// </summary>
    public abstract class AulaDocumentFeaturePlugin
    {
        /// <summary>
        /// When set, the selection only offers documents that can be shared with its recipients.
        /// </summary>
        public IDocumentAttachmentSharingDelegate DocumentAttachmentSharingDelegate { get; set; }

        public IAulaFileAction AulaFileAction =>
            new AulaFileAction("DOCUMENTS_TYPES_SECURE_FILES_TITLE".Translate(), OnClick);

        protected abstract void OnClick(AulaFilePickerEnum obj);

        protected IEnumerable<IMetaDataFileViewModel> GenerateDocumentAtttachment(SecureDocumentSelectingResultModel result)
        {
            return result?.Documents?.Select(document => new AttachedSecureDocumentFileViewModel(document))
                   ?? Enumerable.Empty<IMetaDataFileViewModel>();
        }
    }
}
