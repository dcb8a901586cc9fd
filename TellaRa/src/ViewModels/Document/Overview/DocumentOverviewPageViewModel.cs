/*
 * Builds the list of document sections for the document overview page from the user's permissions,
 * and warns when secure files need a stepped-up login. Common files is always listed; a secure
 * documents entry comes first when either secure permission is held, and Google Drive then
 * OneDrive follow when the cloud providers allowed for attachments include them.
 * InformAboutStepUpIsNeeded shows its dialog only when the secure file sharing right is held and
 * the profile is not stepped up.
 */
using System;
using I18NPortable;
using System.Collections.Generic;
using TellaRa.Enums.Document;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Services.Singleton;
using CommonServiceLocator;
using System.Threading.Tasks;
using TellaRa.Utils;
using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels.Document.Overview
{
    public class DocumentOverviewPageViewModel
    {
        public class DocumentOverviewDisplayItem
        {
            public DocumentOverviewDisplayItem(DocumentOverviewPageTypeEnum type)
            {
                Type = type;
                Text = type.ToFriendlyString();
            }
            public string Text { get; private set; }
            public DocumentOverviewPageTypeEnum Type { get; private set; }
            /// <summary>
            /// Not set in this class, so it stays 0 unless assigned elsewhere.
            /// </summary>
            public int Badge { get; set; }
        }
        public static string OneDriveTitleBtn => "DOCUMENTS_TYPES_ONEDRIVE_FILES_LINK".Translate();
        public List<DocumentOverviewDisplayItem> DisplayItems { get; set; }
        public DocumentOverviewPageViewModel()
        {
            DisplayItems = new List<DocumentOverviewDisplayItem>();
            // Either permission adds the entry, giving the order secure documents, common files,
            // Google Drive, OneDrive; a user with none of these rights sees only common files.
            if (PermissionManager.Instance.CanAccessSecureDocumentAndSharing() || PermissionManager.Instance.CanAccessSecureDocuments())
            {
                var secureItem = new DocumentOverviewDisplayItem(DocumentOverviewPageTypeEnum.SecureDocument);
                DisplayItems.Add(secureItem);
            }
            var commonFileItem = new DocumentOverviewDisplayItem(DocumentOverviewPageTypeEnum.CommonFiles);
            DisplayItems.Add(commonFileItem);

            var allowedProviders = PermissionManager.Instance.AllowedToUseCloudStorageProvidersForAttachments();
            if (allowedProviders.Contains(CloudStorageService.GoogleDrive))
            {
                var googleDriveItem = new DocumentOverviewDisplayItem(DocumentOverviewPageTypeEnum.GoogleDrive);
                DisplayItems.Add(googleDriveItem);
            }
            if (allowedProviders.Contains(CloudStorageService.OneDrive))
            {
                var oneDriveItem = new DocumentOverviewDisplayItem(DocumentOverviewPageTypeEnum.OneDrive);
                DisplayItems.Add(oneDriveItem);
            }
        }

        public async Task InformAboutStepUpIsNeeded()
        {
            // Only this right is checked here, not the secure-documents permission that the
            // constructor also accepts.
            var hasRights = PermissionUtils.HasRightsOn(PermissionEnum.ACCESS_SECURE_FILESHARING);
            if(hasRights)
            {
                var profile = ProfileManager.Instance.Profile;
                if (!profile.IsSteppedUp)
                {
                    // When IsOlderThan15 is true the user is told to step up; otherwise the text
                    // says users under 15 cannot access secure files.
                    var confirmBoxTexts = new Models.Common.ConfirmBoxTexts
                    {
                        Title = "DOCUMENTS_SECURE_FILES_STEP_UP_IS_NEEDED_WARNING".Translate().ToUpper(),
                        Description = ProfileManager.Instance.IsOlderThan15()
                            ? "DOCUMENTS_SECURE_FILES_STEP_UP_IS_NEEDED_DESCRIPTION".Translate()
                            : "DOCUMENTS_SECURE_FILES_UNDER_15_CAN_NOT_ACCESS_DESCRIPTION".Translate(),
                        OKBtnTxt = Models.Common.ConfirmBoxTexts.GenericOkBtnTitle
                    };
                    await ServiceLocator.Current.GetInstance<Services.CrossPlatform.ICrossPlatformDialogService>().Show(confirmBoxTexts);
                }
            }
        }
    }
}
