/*
 * Holds one module's type and display name for the clear-notifications list, with a Selected flag
 * that starts false and flips on each toggle.
 */
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.RemotePushNotifications;

public class ClearNotificationModuleCellViewModel
{
    public string Type { get; set; }
    public string Name { get; set; }
    public bool Selected { get; set; }

    public ClearNotificationModuleCellViewModel(string type, string name)
    {
        Name = name;
        Type = type;
    }

    public void ToggleSelected()
    {
        Selected = !Selected;
    }
}
