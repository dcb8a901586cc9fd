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
    /// The names the screens give for how a new run replaces the one before it; every run is
    /// debounced the same way, and a cancellation under any of them is handled silently.
    /// </summary>
    CancelImmediate,
    WaitFirst,
    FutureCallCancelPreviousCall,
    NonCancelling,
    CancelAfterTimeout
}
