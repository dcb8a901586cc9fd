/*
 * Holds a nullable int ModelState alongside MarkModelState and CheckModelIsDirty, whose behavior
 * each implementer supplies.
 */
namespace TellaRa.Interfaces;

public interface ICanBeSnapshot
{
    int? ModelState { get; set; }
    void MarkModelState();
    bool CheckModelIsDirty();
}
