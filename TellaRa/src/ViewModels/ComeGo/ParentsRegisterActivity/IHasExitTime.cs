/*
 * Marks a model with a single settable exit time, which is nullable so it can be absent.
 */
namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public interface IHasExitTime
{
    DateTime? ExitTime { get; set; }
}
