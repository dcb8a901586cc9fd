using System;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

/// <summary>
/// What a SecureDocumentsOverviewSelectModeActivity is opened with and what it gives back: the
/// selecting arguments go in, the picked documents come out in Result, and OnComplete runs when
/// the pick is confirmed.
/// </summary>
public class SecureDocumentsOverviewSelectModeActivityDelegate
{
    public SecureDocumentsOverviewSelectModeActivityDelegate(SecureDocumentSelectingArguments arguments)
    {
        Arguments = arguments;
    }

    public SecureDocumentSelectingArguments Arguments { get; }

    public SecureDocumentSelectingResultModel Result { get; set; } = new SecureDocumentSelectingResultModel();

    public Action OnComplete;
}
