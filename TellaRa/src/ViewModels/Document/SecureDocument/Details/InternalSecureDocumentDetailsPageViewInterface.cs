/*
 * Contract for a secure document details page view. It covers loading state, action refresh,
 * navigation to sharing and to association removal, page refresh, export callbacks with progress,
 * and a PDF template success callback.
 */
using TellaRa.Models.Document;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.ViewModels.Document.SecureDocument.Details;

public interface InternalSecureDocumentDetailsPageViewInterface
{
    void StartLoading();
    void StopLoading();
    void RefreshShownActions();
    void GoToSecureDocumentShareWith(InternalSecureDocumentDetailsDto internalSecureDocumentDetailsDto);
    /// <summary>
    /// This is the only member here that returns a Task, so callers can await the
    /// association-removal navigation.
    /// </summary>
    Task GoToSecureDocumentRemoveAssociations(SecureDocumentSimpleViewModel document);
    void RefreshPage();
    void OnExportSuccess(SecureDocumentExportDto exportDto);
    void OnExportFail();
    /// <summary>
    /// Progress is a plain int, and the interface sets no range for it.
    /// </summary>
    void OnExportProgressChanged(int progress);
    void OnPDFTemplateSuccess();
}
