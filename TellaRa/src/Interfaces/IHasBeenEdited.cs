/*
 * Carries a settable flag that records whether an item has been edited.
 */
namespace TellaRa.Interfaces;

public interface IHasBeenEdited
{
    bool HasBeenEdited { get; set; }
}
