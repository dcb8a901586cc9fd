namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;

/// <summary>
/// The location section of the edit form.
/// </summary>
public interface IComeGoActivityEditFormLocationPresenter : IComeGoActivityEditFormSectionPresenter
{
}

/// <summary>
/// The out-of-school activity section of the edit form.
/// </summary>
public interface IComeGoActivityEditFormOutOfSchoolPresenter : IComeGoActivityEditFormSectionPresenter
{
}
