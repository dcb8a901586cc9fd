/*
 * Declares one parameterless Reset method for resettable objects.
 */
using TellaRa.ViewModels;

namespace TellaRa.Interfaces;

public interface IResetable
{
    void Reset();
}
