/*
 * Read-only text and numeric id for a personal reference question item.
 */
namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData;

public interface IPersonalReferenceQuestionDataViewModel
{
    string Text { get; }
    long Id { get; }
}
