/*
 * Lists the actions offered on a secure document in the overview, from editing to removing an
 * association.
 */
namespace TellaRa.ViewModels.Document.SecureDocument.Overview;

public enum OverviewSecureDocumentActionEnum
{
    Edit,
    ViewRevision,
    UpdateLockStatus,
    Share,
    ExportPdf,
    More,
    Delete,
    RemoveAssociation
}
