/*
 * Tells whether delegate access should be resigned.
 */
namespace TellaRa.Plugins.LifeCycleInterceptor;

public interface IResignDelegateAccess
{
    bool ShouldResignDelegateAccess { get; }
}
