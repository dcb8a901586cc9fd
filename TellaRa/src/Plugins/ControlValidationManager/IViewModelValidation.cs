/*
 * Exposes a view model's control validation manager.
 */
namespace TellaRa.Plugins.ControlValidationManager;

public interface IViewModelValidation
{
    ControlValidationManager ControlValidationManager{get;}
}
