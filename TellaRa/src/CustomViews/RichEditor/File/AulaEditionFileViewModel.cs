/*
 * Wraps one attached file for the rich editor: either a remote result (a normal file or a document
 * link) or a local metadata file. Its display name is fixed at construction. The translated
 * accessibility labels combine that name with localized keys. Scanning-status queries from the
 * several scanning interfaces are forwarded to the remote file, so the wrapper reflects whatever
 * state that remote result reports.
 */
using Newtonsoft.Json;
using I18NPortable;
using TellaRa.Interfaces.ScanningStatus;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.CustomViews.RichEditor.File
{
	public class AulaEditionFileViewModel : IFileAccessibilityViewModel, ICanShowScanningStatus, ICanShowScanningStatusProcessing, ICanDisplayScanningProcessing, IScanningProcessingTextProvider, ICanShowScanningStatusBlocked, ICanDisplayScanningBlocked, IScanningBlockedTextProvider, ICanShowScanningStatusAvailable
	{
		/// <summary>
		/// Remote wrappers can only be built through these two factories, since the matching
		/// constructors are private; a local file uses the public constructor instead.
		/// </summary>
		public static AulaEditionFileViewModel GetEditionFileViewModelForNormalFile(AulaNormalFileResultViewModel normalFileResultViewModel)
		{
            return new AulaEditionFileViewModel(normalFileResultViewModel);
		}
        public static AulaEditionFileViewModel GetEditionFileViewModelForDocument(AulaDocumentLinkResultViewModel documentLinkResultViewModel)
        {
            return new AulaEditionFileViewModel(documentLinkResultViewModel);
        }

		AulaEditionFileViewModel(AulaNormalFileResultViewModel remote)
		{
		   RemoteFile = remote;
		   Name = remote.Name;
		}

        AulaEditionFileViewModel(AulaDocumentLinkResultViewModel remote)
        {
            RemoteFile = remote;
            // For a document link the display name comes from Title, not Name.
            Name = remote.Title;
        }

        public AulaEditionFileViewModel(IMetaDataFileViewModel metaDataFile)
        {
            LocalFile = metaDataFile;
            Name = metaDataFile.Name;
        }

        public IMetaDataFileViewModel LocalFile { get; }
		public AulaFileResultViewModel RemoteFile { get; }
		
		public string Name { get; }

        public string AccessFileLabel => "ACCESS_FILE_TYPE".Translate() + " " + Name;

        public string AccessRemoveFileHint => "DELETE".Translate() + " " + Name;

        public string AccessRemoveFileLabel => "DELETE".Translate() + " " + "ACCESS_FILE_TYPE".Translate();

        [JsonIgnore]
        public static string DeleteAccessbilityText => "DELETE".Translate();

        /// <summary>
        /// When only a local file is wrapped, RemoteFile is null, so both scanning sections stay
        /// hidden, the texts below fall back to an empty string, and IsEnabledBasedOnScanStatus
        /// defaults to true.
        /// </summary>
        public bool ShouldShowScanningProcessingSection => RemoteFile?.ShouldShowScanningProcessingSection ?? false;

        public bool ShouldShowScanningBlockedSection => RemoteFile?.ShouldShowScanningBlockedSection ?? false;

        public bool IsEnabledBasedOnScanStatus => RemoteFile?.IsEnabledBasedOnScanStatus ?? true;

        public string GetScanningBlockedText(bool isShortForm = true)
        {
            return RemoteFile?.GetScanningBlockedText(isShortForm) ?? string.Empty;
        }

        public string GetScanningProcessingText(bool isShortForm = true)
        {
            return RemoteFile?.GetScanningProcessingText(isShortForm) ?? string.Empty;
        }
    }
}
