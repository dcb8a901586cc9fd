/*
 * Receives an array of validation property results for a control.
 */
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Plugins.ControlValidationManager;

public interface IControlWithValidation
{
    void IsValid(ValidationPropertyResult[] result);
}
