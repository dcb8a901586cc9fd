/*
 * Supplies the translated title and button text for the OneDrive documents view, with its overview
 * page type.
 */
using TellaRa.Enums.Document;
using I18NPortable;

namespace TellaRa.ViewModels.Document.Cloud
{
    public class DocumentOneDriveViewModel
    {
        public static string OneDriveTitle => "ONE_DRIVE".Translate();
        public static string OneDriveTitleBtn => "DOCUMENTS_TYPES_ONEDRIVE_FILES_LINK".Translate();
        public static DocumentOverviewPageTypeEnum OneDriveEnum => DocumentOverviewPageTypeEnum.OneDrive;
    }
}
