/*
 * Holds the simple document view models chosen in a selection step, as a list that starts empty.
 */
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Document.SecureDocument.Selecting;

public class SecureDocumentSelectingResultModel
{
    public List<SecureDocumentSimpleViewModel> Documents = new();
}
