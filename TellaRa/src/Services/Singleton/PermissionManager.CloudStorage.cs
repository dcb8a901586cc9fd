/*
 * Lists the cloud storage providers the user may use for three purposes: gallery import,
 * attachments anywhere, and attachments at one institution. Each public method passes Providers a
 * permission check together with the Google Drive and OneDrive permissions for that use. Providers
 * applies the check once per provider.
 */
using System.Collections.Generic;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Models.Institutions;
using TellaRa.Utils;

namespace TellaRa.Services.Singleton
{
    public partial class PermissionManager
    {
        public List<CloudStorageService> AllowedToUseCloudStorageProvidersForGallery() =>
            Providers(p => PermissionUtils.HasRightsOn(p),
                PermissionEnum.IMPORT_MEDIA_FROM_GOOGLE_DRIVE, PermissionEnum.IMPORT_MEDIA_FROM_ONEDRIVE);

        public List<CloudStorageService> AllowedToUseCloudStorageProvidersForAttachments() =>
            Providers(p => PermissionUtils.HasRightsOn(p),
                PermissionEnum.ATTACH_GOOGLE_DRIVE_FILE, PermissionEnum.ATTACH_ONEDRIVE_FILE);

        /// <summary>
        /// Uses HasRight with no group, so it only needs the permission at that institution. A
        /// missing profile or a communication block yields an empty list.
        /// </summary>
        public List<CloudStorageService> AllowedToUseCloudStorageProvidersForAttachmentsInInstitution(string institutionCode) =>
            Providers(p => HasRight(p, null, institutionCode),
                PermissionEnum.ATTACH_GOOGLE_DRIVE_FILE, PermissionEnum.ATTACH_ONEDRIVE_FILE);

        /// <summary>
        /// For example, if the check is true only for the OneDrive permission, the result is
        /// [OneDrive]. If both pass, the result is [GoogleDrive, OneDrive]. If neither passes, it
        /// is an empty list, never null.
        /// </summary>
        private static List<CloudStorageService> Providers(System.Func<PermissionEnum, bool> has,
            PermissionEnum googleDrive, PermissionEnum oneDrive)
        {
            var providers = new List<CloudStorageService>();
            if (has(googleDrive))
            {
                providers.Add(CloudStorageService.GoogleDrive);
            }

            if (has(oneDrive))
            {
                providers.Add(CloudStorageService.OneDrive);
            }

            return providers;
        }
    }
}
