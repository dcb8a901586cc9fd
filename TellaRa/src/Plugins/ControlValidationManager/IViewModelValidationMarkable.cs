/*
 * Adds a settable flag for whether validation results start being sent.
 */
namespace TellaRa.Plugins.ControlValidationManager;

public interface IViewModelValidationMarkable : IViewModelValidation
{
    bool StartSendingValidationResult{get;set;}
}
