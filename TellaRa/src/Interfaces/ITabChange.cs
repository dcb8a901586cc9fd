/*
 * Declares a parameterless OnTabChange callback for handling tab changes.
 */
namespace TellaRa.Interfaces;

public interface ITabChange
{
    void OnTabChange();
}
