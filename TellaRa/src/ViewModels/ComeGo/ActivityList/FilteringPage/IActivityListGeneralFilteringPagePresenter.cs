/*
 * Navigates back from the general filtering page, taking an action to run on completion.
 */
using System;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage;

public interface IActivityListGeneralFilteringPagePresenter
{
    void NavigateBack(Action completionHandler);
}
