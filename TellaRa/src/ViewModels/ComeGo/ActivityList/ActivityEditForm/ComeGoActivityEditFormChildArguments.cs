/*
 * Carries one child's identity, presence registration id, current status and the statuses it may
 * be switched to into the edit form.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;

public class ComeGoActivityEditFormChildArguments
{
    public long ChildId { get; set; }
    public string? FullName { get; set; }
    public long PresenceConfigurationId { get; set; }
    public PresenceStatusEnum Status { get; set; }
    public PresenceStatusEnum[] EditablePresenceStates { get; set; } = new PresenceStatusEnum[] { };
}
