/*
 * Marks an item with a settable flag saying whether it is destructive.
 */
namespace TellaRa.Interfaces;

public interface IDestructive
{
    bool IsDestructive { get; set; }
}
