/*
 * Which of four document sources an overview page lists, numbered 0 to 3.
 */
namespace TellaRa.Enums.Document;

public enum DocumentOverviewPageTypeEnum
{
    SecureDocument,
    CommonFiles,
    OneDrive,
    GoogleDrive
}
