/*
 * Callbacks for sending a meeting request: the processing and file-upload delegates plus success,
 * failure and a resource-conflict notification that returns nothing.
 */
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ProccessingDelegate;

namespace TellaRa.Views.Calendar;

public interface ISendMeetingRequestProcessingDelegate : IProcessingDelegate, IUploadingFileProcessingDelegate
{
    void OnUpdateSuccessfully();
    void OnUpdateFailed();
    void OnResourcesConflicted(CalendarResourceConflict conflictData);
}
