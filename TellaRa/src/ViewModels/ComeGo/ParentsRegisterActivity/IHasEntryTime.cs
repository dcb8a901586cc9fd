/*
 * Marks a model that carries a settable entry time, which is nullable so it can be absent.
 */
namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public interface IHasEntryTime
{
    DateTime? EntryTime { get; set; }
}
