/*
 * Sections of the general activity list filtering page.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage;

public enum ActivityGeneralListFilteringEnum
{
    STATUS_SECTION,
    ACTIVITY_TYPE_SECTION,
    NOTE_SECTION,
    SORTING_SECTION
}
