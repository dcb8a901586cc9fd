/*
 * Profile presenter for the activity edit form. Show methods take child arguments and an animation
 * flag, and Load methods take child view models, singly or as arrays.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters.Profile;

public interface IComeGoActivityEditFormProfileManagerPresenter
{
    void ShowMultiple(ComeGoActivityEditFormChildArguments[] children, bool animated);
    void ShowSingle(ComeGoActivityEditFormChildArguments child, bool animated);
    void LoadMultiple(ComeGoActivityEditFormChildViewModel[] children);
    void LoadSingle(ComeGoActivityEditFormChildViewModel child);
}
