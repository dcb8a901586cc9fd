/*
 * Callbacks for sending an event request. They combine the processing and file-upload delegates
 * with success, failure and a resource-conflict hook.
 */
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ProccessingDelegate;

namespace TellaRa.Views.Calendar;

public interface ISendEventRequestProcessingDelegate : IProcessingDelegate, IUploadingFileProcessingDelegate
{
    void OnUpdateSuccessfully();
    void OnUpdateFailed();
    /// <summary>
    /// Unlike the lesson and meeting delegates, this conflict hook returns Task&lt;bool&gt;, so the
    /// implementer answers whether to retry.
    /// </summary>
    Task<bool> ShouldRetryOnResourcesConflictedHandled(CalendarResourceConflict conflictData);
}
