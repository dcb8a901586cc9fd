using System;
using System.Timers;

namespace TellaRa.Utils.TaskScheduler;

/// <summary>
/// Checks every intervalBetweenEachCheck and fires RepeatEvent once more than
/// intervalBetweenEachAction has passed, so firing can lag up to one check interval. With a 1
/// minute action and the default 10 s check, the event fires between 60 and 70 s after the
/// checkpoint.
/// </summary>
public class AulaTaskScheduler
{
    private TimeSpan _intervalBetweenEachAction;
    private TimeSpan _intervalBetweenEachCheck;

    private System.Timers.Timer _timer;
    private DateTime _lastActionCheckPointDateTime;

    /// <summary>
    /// Timer that check every provided interval and check if RepeatEvent should be executed
    /// </summary>
    /// <param name="intervalBetweenEachAction">Interval between each RepeatEvent is executed. IntervalBetweenEachCheck should be shorter than this interval</param>
    /// <param name="intervalBetweenEachCheck">Interval between checks, for example every ##00ms, ##01ms, etc...</param>
    public AulaTaskScheduler(TimeSpan intervalBetweenEachAction, TimeSpan? intervalBetweenEachCheck = null)
    {
        _intervalBetweenEachAction = intervalBetweenEachAction;
        _intervalBetweenEachCheck = intervalBetweenEachCheck ?? TimeSpan.FromSeconds(10);
    }

    public event Action RepeatEvent;

    /// <summary>
    /// Start timer to check for interval value after startup
    /// </summary>
    public void Start()
    {
        // Restarting disposes the old timer so two timers never fire together.
        if (_timer != null)
            Stop();
        
        _timer = new System.Timers.Timer()
        {
            Interval = _intervalBetweenEachCheck.TotalMilliseconds,
            AutoReset = true,
            Enabled = true
        };

        // The first RepeatEvent comes one full action interval after Start, never immediately.
        _lastActionCheckPointDateTime = DateTime.Now;

        _timer.Elapsed += Execute;
    }

    private void Execute(object sender, ElapsedEventArgs e)
    {
        var now = DateTime.Now;

        // Check if last checkpoint time is more than _intervalBetweenEachAction
        if (now - _lastActionCheckPointDateTime > _intervalBetweenEachAction)
        {
            // Runs on a thread-pool thread from System.Timers; handlers touching UI must marshal
            // themselves.
            RepeatEvent?.Invoke();
            _lastActionCheckPointDateTime = now;
        }
    }

    /// <summary>
    /// Mark current action as to last action done. To help checker to decide if the next RepeatEvent will be triggered. Example: if timer checkpoint is set to every 1 hour and last trigger is at 00:00:00 and it is currently 00:00:20, this mark will prevent
    /// the next RepeatEvent to not to trigger until 01:00:00 or 1 hour after this MarkLastActionAtPresent is called
    /// </summary>
    public void MarkLastActionAtPresent()
    {
        _lastActionCheckPointDateTime = DateTime.Now;
    }

    /// <summary>
    /// Stop timer check
    /// </summary>
    public void Stop()
    {
        // Throws NullReferenceException if called before Start or twice.
        _timer.Stop();

        _timer.Dispose();

        _timer = null;
    }
}
