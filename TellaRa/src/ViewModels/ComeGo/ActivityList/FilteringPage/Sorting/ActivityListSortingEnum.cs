/*
 * Sort keys for the activity list: next activity date, name or status.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting
{
    public enum ActivityListSortingEnum
    {
        NextActivityDate,
        Name,
        Status,
    }
}
