namespace TellaRa.Plugins.TaskManagers;

/// <summary>
/// Policy to define how to the task will handle the cancellation request
/// </summary>
public enum CancelPolicy
{
    /// <summary>
    /// Acts silently, no exception or errors are reported
    /// </summary>
    Silent,
    /// <summary>
    /// Bubbles the OperationCanceled up to the code running the task
    /// </summary>
    Bubble,
    /// <summary>
    /// Handles the cancellation by logging it.
    /// </summary>
    Log,
    /// <summary>
    /// A new run cancels the one before it; the cancellation is handled silently.
    /// </summary>
    CancelImmediate
}
