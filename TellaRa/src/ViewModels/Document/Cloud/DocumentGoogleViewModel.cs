/*
 * Supplies the translated title and button text for the Google Drive documents view, with the
 * overview page type that marks it.
 */
using TellaRa.Enums.Document;
using I18NPortable;

namespace TellaRa.ViewModels.Document.Cloud
{
    public class DocumentGoogleViewModel
    {
        public static string GoogleDriveTitle => "GOOGLE_DRIVE".Translate();
        public static string GoogleDriveTitleBtn => "DOCUMENTS_TYPES_GOOGLE_FILES_LINK".Translate();
        public static DocumentOverviewPageTypeEnum GoogleEnum => DocumentOverviewPageTypeEnum.GoogleDrive;
    }
}
