/*
 * Keeps a week's whole-week cell in step with its day cells for vacation registration data,
 * selected by week number.
 */
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System.Threading.Tasks;

namespace TellaRa.Interfaces;

public interface IVacationRequestWholeWeekSynchronization
{
    Task<bool> SetAllDayCellsInWeek(int week, VacationDateRegisterViewModel data);

    bool SyncWholeWeekCellWithDateCells(int week, VacationDateRegisterViewModel data);
}
