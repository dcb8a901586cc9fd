namespace TellaRa.ViewModels;

/// <summary>
/// Base of the screens' view models: gives them the shared view-model helpers as Utils.
/// </summary>
public abstract class BaseViewModel
{
    protected ViewModelUtils Utils => ViewModelUtils.Instance;
}
