/*
 * Pairs a presence status with its friendly display text and a flag saying whether it can be
 * edited.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;

public class ComeGoActivityEditFormPresenceStatusTypeViewModel
{
    public string Text { get; }
    public PresenceStatusEnum PresenceStatus { get; }
    public bool Editable { get; }

    public ComeGoActivityEditFormPresenceStatusTypeViewModel(PresenceStatusEnum status, bool editable)
    {
        PresenceStatus = status;
        Text = status.ToFriendlyString();
        Editable = editable;
    }
}
