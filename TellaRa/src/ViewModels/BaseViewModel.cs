using TellaRa.Utils.ValidationPattern.Helpers;

namespace TellaRa.ViewModels;

/// <summary>
/// Base of the screens' view models: gives them the shared view-model helpers as Utils.
/// </summary>
public abstract class BaseViewModel
{
    protected ViewModelUtils Utils => ViewModelUtils.Instance;

    private int? _modelState;

    /// <summary>
    /// Takes the form's hash (GetHashCode covers the fields that count) as the baseline for
    /// CheckModelIsDirty.
    /// </summary>
    public void MarkModelState() => _modelState = GetHashCode();

    /// <summary>
    /// True when the hash differs from the one that MarkModelState took; never before it ran.
    /// </summary>
    public bool CheckModelIsDirty() => _modelState != null && _modelState != GetHashCode();

    /// <summary>
    /// Runs the light validations of this view model and shows the popup of a failure. True when
    /// it passed.
    /// </summary>
    public async Task<bool> ValidateViewModel()
    {
        var result = await ValidatorManager.Validate(this);
        if (result.Success)
            return true;
        await ValidatorManager.ShowValidationErrorPopup(result);
        return false;
    }

    /// <summary>
    /// Runs only the heavy validations (API calls, long checks) and shows the popup of a failure.
    /// True when it passed.
    /// </summary>
    public async Task<bool> ValidateViewModelHeavy()
    {
        var result = await ValidatorManager.ValidateHeavyProcess(this);
        if (result.Success)
            return true;
        await ValidatorManager.ShowValidationErrorPopup(result);
        return false;
    }
}
