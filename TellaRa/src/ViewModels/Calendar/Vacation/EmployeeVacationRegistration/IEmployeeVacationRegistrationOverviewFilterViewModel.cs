/*
 * Lets a filter view notify its view model that the department and group filter changed.
 */
using TellaRa.Enums.ComeGo;
using Newtonsoft.Json;
using TellaRa.ViewModels.Calendar.Vacation;

namespace TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration
{
    public interface IEmployeeVacationRegistrationOverviewFilterViewModel
    {
        void OnDepartmentAndGroupFilterChanged();
    }
}
