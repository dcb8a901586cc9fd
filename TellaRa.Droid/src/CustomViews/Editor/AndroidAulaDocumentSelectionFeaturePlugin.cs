/*
 * Opens the secure documents selection screen when the editor's file picker is clicked, and hands
 * the chosen documents back to the editor. A click stores the picker type, builds selection
 * arguments, adds recipient institution profile ids when a sharing delegate is present, creates a
 * select-mode delegate, subscribes to its completion and starts the activity. On completion, the
 * delegate's result is turned into file view models and passed with the stored picker type to
 * OnSecureDocPicked, then OnFinishedPickingSecureDocHandler runs.
 */
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Document.SecureDocuments.Overview;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using System;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.RichEditor.File;

namespace TellaRa.Droid.CustomViews.Editor
{
    public class AndroidAulaDocumentSelectionFeaturePlugin : AulaDocumentFeaturePlugin
    {
        private Android.Content.Context _context;

        /// <summary>
        /// Replaced on each launch; the completion handler reads Result from the delegate created
        /// by the latest launch.
        /// </summary>
        private SecureDocumentsOverviewSelectModeActivityDelegate _currentDelegate;

        public SecureDocumentSelectingArguments SecureDocumentSelectingArguments { get; set; }

        /// <summary>
        /// Kept from the launch so the completion callback can report which picker started the
        /// selection.
        /// </summary>
        private AulaFilePickerEnum _pickerType;

        public Action<IMetaDataFileViewModel[], AulaFilePickerEnum> OnSecureDocPicked;

        public Action OnFinishedPickingSecureDocHandler;

        private HandlingStressClickHelper _stressHandler = new HandlingStressClickHelper(TimeSpan.FromMilliseconds(2000));

        public AndroidAulaDocumentSelectionFeaturePlugin(Android.Content.Context context)
        {
            _context = context;
        }
        
        protected override void OnClick(AulaFilePickerEnum obj)
        {
            _stressHandler.Run(async () => 
                await StartSecureDocumentsSelectionActivity(obj));
        }

        private async Task StartSecureDocumentsSelectionActivity(AulaFilePickerEnum obj)
        {
            _pickerType = obj;

            // Caller-supplied arguments are used as the same object, so the recipient ids below
            // are written into it; otherwise the default allows multiple picks of any document as
            // attachments.
            var arguments = SecureDocumentSelectingArguments ?? new SecureDocumentSelectingArguments()
            {
                IsMultiple = true,
                IsOnlyForInternalDocument = false,
                SelectingMode = SecureDocumentSelectingMode.Attachment
            };

            if (DocumentAttachmentSharingDelegate is not null)
            {
                var institutionProfileId = await DocumentAttachmentSharingDelegate.GetRecipientInstitutionProfileIds();

                arguments.ShareToInstitutionProfileIds = institutionProfileId;
            }

            _currentDelegate = new SecureDocumentsOverviewSelectModeActivityDelegate(arguments);
            
            var intentToSecureDocumentOverview = SecureDocumentsOverviewSelectModeActivity.NewIntent(_context, _currentDelegate, true);

            _currentDelegate.OnComplete += OnFinishedPickingDocument;

            _context.StartActivity(intentToSecureDocumentOverview);
        }

        private void OnFinishedPickingDocument()
        {
            var fileAttachments = GenerateDocumentAtttachment(_currentDelegate.Result).ToArray();

            // Both callbacks are optional; the picked documents are delivered before the finished
            // handler runs.
            OnSecureDocPicked?.Invoke(fileAttachments, _pickerType);
            OnFinishedPickingSecureDocHandler?.Invoke();
        }
    }
}
