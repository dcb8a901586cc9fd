
/*
 * Presenter contracts for the activity edit form. The form presenter handles reload, loading
 * indicators, back navigation, send button visibility and selection reset. Each section presenter
 * is set hidden, viewable or editable through the section state enum. The check-out and leave type
 * sections also bind view input to the model. The sleeping time section addresses its intervals
 * and buttons by index.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;

public enum ComeGoEditTypeSectionState
{
    Hide,
    Viewable,
    Editable
}

public interface IComeGoActivityEditFormCheckOutInfoPresenter : IComeGoActivityEditFormSectionPresenter
{
    void BindDataFromViewToModel();
}

public interface IComeGoActivityEditFormLeaveTypeDataPresenter : IComeGoActivityEditFormSectionPresenter
{
    void ToggleVacationFormVisibility(bool isVisible);
    void BindDataFromViewToModel();
}

public interface IComeGoActivityEditFormPresenter
{
    void ReloadData();
    void StartLoading();
    void StopLoading();
    void NavigateBack();
    void SetSendVisibilityButton(bool visible);
    void ResetSelectedItems();
}

public interface IComeGoActivityEditFormSectionPresenter
{
    void SetSectionVisibility(ComeGoEditTypeSectionState state);
}

public interface IComeGoActivityEditFormSleepingTimePresenter : IComeGoActivityEditFormSectionPresenter
{
    void OpenSleepingTimeForm(int newIndexBtn, bool shouldHideCreateNewButton);
    void CloseSleepingTimeForm(int index);
    void OnSleepingIntervalRemoved(int index);
    void OnNewSleepingIntervalAdded(int index);
    void OnEditingTimeFinished(int index);
}
