/*
 * Activity item that exposes its status as a display string.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList;

public interface IPresenceActivityItem
{
    string StatusString { get; }
}
