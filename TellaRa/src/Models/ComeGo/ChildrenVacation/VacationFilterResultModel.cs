/*
 * Vacation filter result that reuses the shared presence filter shape unchanged.
 */
namespace TellaRa.Models.ComeGo.ChildrenVacation
{
    public class VacationFilterResultModel : PresenceFilterResultModel
    {
    }
}
