/*
 * Callbacks for sending a lesson request: the processing and file-upload delegates plus success
 * and resource-conflict notifications. It declares no failure callback of its own.
 */
using TellaRa.Models.Calendar;
using TellaRa.Plugins.ProccessingDelegate;

namespace TellaRa.Views.Calendar;

public interface ISendLessonRequestProcessingDelegate : IProcessingDelegate, IUploadingFileProcessingDelegate
{
    void OnUpdateSuccessfully();
    void OnResourcesConflicted(CalendarResourceConflict conflictData);
}
