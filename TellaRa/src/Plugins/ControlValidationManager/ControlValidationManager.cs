using System.Collections.Generic;
using System.Linq;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Plugins.ControlValidationManager;

/// <summary>
/// Connects a view model's validation to the controls that show it: each control subscribes to
/// one property, and every result ValidatorManager sends reaches each subscribed control as the
/// failures of its property (none when it passed). A view model that is IViewModelValidationMarkable
/// sends nothing until it is first marked, so fields do not show errors before the user tries to
/// save.
/// </summary>
public class ControlValidationManager
{
    private readonly List<KeyValuePair<IControlWithValidation, string>> _subscriptions = new();

    public void SubscribeValidation(IControlWithValidation control, string propertyName)
    {
        if (control == null || _subscriptions.Any(s => s.Key == control && s.Value == propertyName))
        {
            return;
        }

        _subscriptions.Add(new KeyValuePair<IControlWithValidation, string>(control, propertyName));
    }

    public void UnsubscribeValidation(IControlWithValidation control)
    {
        _subscriptions.RemoveAll(s => s.Key == control);
    }

    public void UnsubscribeAllValidations()
    {
        _subscriptions.Clear();
    }

    public void SendValidationResult(ValidationResult result, IViewModelValidation viewModel, bool markValidation)
    {
        if (viewModel is IViewModelValidationMarkable markable)
        {
            if (markValidation)
            {
                markable.StartSendingValidationResult = true;
            }

            if (!markable.StartSendingValidationResult)
            {
                return;
            }
        }

        var results = result?.Results ?? new List<ValidationPropertyResult>();
        // A control that shows several properties gets the results of all of them at once.
        foreach (var control in _subscriptions.Select(s => s.Key).Distinct().ToList())
        {
            var names = _subscriptions.Where(s => s.Key == control).Select(s => s.Value).ToList();
            control.IsValid(results.Where(r => names.Contains(r.FieldName)).ToArray());
        }
    }
}
