/*
 * View contract for editing employee times: starting and stopping loading, initial data setup,
 * binding vacation or update data, and saving either a vacation or times.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.EditTimes;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.EditTimes;

public interface IComeGoEmployeeEditTimesInterface
{
    void StopLoading();

    void StartLoading();

    void SetupData();

    void BindVacationData();

    void BindUpdateData();

    void SaveVacation();

    void SaveTimes();
}
