/*
 * Export callbacks for success with the export result, for failure, and for integer progress
 * updates. The same three signatures appear on the details page view interface.
 */
using TellaRa.Models.Document;

namespace TellaRa.ViewModels.Document.SecureDocument.Overview.Presenters;

public interface ISecureDocumentOverviewPresenter
{
    void OnExportSuccess(SecureDocumentExportDto exportDto); 
    void OnExportFail();
    void OnExportProgressChanged(int progress);
}
