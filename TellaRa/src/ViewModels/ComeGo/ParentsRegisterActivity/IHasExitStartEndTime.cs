/*
 * Marks a model with an exit window given as separate nullable start and end times, with no
 * ordering enforced here.
 */
namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public interface IHasExitStartEndTime
{
    DateTime? ExitStartTime { get; set; }
    DateTime? ExitEndTime { get; set; }
}
