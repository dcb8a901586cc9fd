using System.Threading.Tasks;
using Android.Content;
using TellaRa.Droid.Activities.Document.SecureDocuments.Details;
using TellaRa.Enums.Document;
using TellaRa.ViewModels.Document.SecureDocument.Details;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

/// <summary>
/// Opens the details page of a secure document from the lists.
/// </summary>
public static class SecureDocumentNavigationHelpers
{
    /// <summary>
    /// Loads the document's details (external and internal ones from their own endpoints) and
    /// opens them; a document that cannot be loaded opens nothing.
    /// </summary>
    public static async Task StartActivityForDocument(long documentId, DocumentTypeEnum documentType, Context context)
    {
        var documentDto = await SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(documentId, documentType);
        if (documentDto == null || context == null)
            return;
        context.StartActivity(SecureDocumentDetailsActivity.NewIntent(context,
            new InternalSecureDocumentDetailsPageViewModel(documentDto)));
    }
}
