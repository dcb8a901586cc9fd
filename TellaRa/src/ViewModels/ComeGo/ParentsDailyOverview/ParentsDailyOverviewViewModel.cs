/*
 * Loads a parent's daily come/go overview for their children and hands it to an optional view. It
 * first fetches the children's current state. It then runs two jobs in parallel: one builds a
 * per-child item list from the daily overview, today's presence schedules and the dashboard data,
 * and the other fetches today's opening hours for each institution. Once both finish, each child
 * item gets its institution's opening hours. Errors are logged and not rethrown, and the progress
 * bar is stopped in every case.
 */
using TellaRa.DataManager;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Interfaces;
using TellaRa.Utils;

namespace TellaRa.ViewModels.ComeGo.ParentsDailyOverview;

public class ParentsDailyOverviewViewModel
{
    private readonly IComeGoServiceManager _comeGoServiceManager;
    private readonly ParentsDashboardViewModel _parentsDashboardViewModel;

    public List<ParentsDailyOverviewItemViewModel> ChildrenList { get; private set; } = new();

    public List<OpeningHoursOverviewDto> OpeningHoursOverviews { get; set; } = new();

    public ParentsDailyOverviewViewModel(IComeGoServiceManager comeGoServiceManager, 
        ParentsDashboardViewModel parentsDashboardViewModel)
    {
        _comeGoServiceManager = comeGoServiceManager;
        _parentsDashboardViewModel = parentsDashboardViewModel;
    }

    /// <summary>
    /// May be null, since every call uses the null-conditional operator. It is passed into each
    /// item view model when the item is created, so assigning it after a load does not reach items
    /// that already exist.
    /// </summary>
    public IParentsDailyOverview DailyOverviewInterface { get; set; }

    public async Task LoadDailyOverviewItemViewModel()
    {
        try
        {
            DailyOverviewInterface?.StartProgressBar();
            var childrenStatus = await _comeGoServiceManager.GetChildrenState();

            // With no children, neither list is reset, so the view is bound to whatever the
            // previous load left.
            if (childrenStatus.Count > 0)
            {
                var childrenIdList = childrenStatus.Select(x => x.InstitutionProfileId).ToList();
                // Distinct means each institution is requested once: three children in two
                // institutions gives two codes.
                var childrenInstitutionCodes = childrenStatus.Select(x => x.UniStudent.InstitutionCode).Distinct().ToList();

                var tasks = new[]
                {
                    FetchDataAndCreateChildrenList(childrenIdList),
                    FetchOpeningHoursAndEnrichWithDefaultType(childrenInstitutionCodes)
                };

                await Task.WhenAll(tasks);

                // Must run after WhenAll, because it reads both lists and each list is written by
                // a different task.
                MapOpeningHoursToChildren();
            }

            DailyOverviewInterface?.BindDataToView();
        }
        catch (Exception exception)
        {
            LogUtils.LogExceptionForReport(exception,
                "Exception fetching data for daily overview in LoadDailyOverviewItemViewModel",
                Enums.LogLevel.Error);
        }
        finally
        {
            DailyOverviewInterface?.StopProgressBar();
        }
    }

    private void MapOpeningHoursToChildren()
    {
        ChildrenList.ForEach(child =>
        {
            // The first overview with the same institution code is used. A child with no match
            // keeps its opening hours unset.
            var matchingOpeningHours = OpeningHoursOverviews
                .FirstOrDefault(x => x.InstitutionCode == child.InstitutionCode);

            if (matchingOpeningHours is not null)
                child.SetOpeningHoursAndRemarkText(matchingOpeningHours.OpeningHoursDto);
        });
    }

    private async Task FetchOpeningHoursAndEnrichWithDefaultType(List<string> childrenInstitutionCodes)
    {
        // Cleared first so that a repeated load replaces the entries instead of appending
        // duplicates.
        OpeningHoursOverviews.Clear();
   
        var openingHoursOverview = await ParentsComeGoViewModel.GetOpeningHoursOverview(
            DateUtils.GetStartOfDate(DateTime.Today),
            DateUtils.GetEndOfDate(DateTime.Today),
            childrenInstitutionCodes.ToArray());

        OpeningHoursOverviews.AddRange(openingHoursOverview);

        OpeningHoursOverviews.ForEach(dto =>
        {
            // Each entry's hours are sorted by Type before enrichment, and the result replaces the
            // entry's list.
            dto.OpeningHoursDto = OpeningHoursInPresenceTemplateDomainService.EnrichWithDefaultOpeningAndClosingHour(
                dto.OpeningHoursDto.OrderBy(x => x.Type).ToList());
        });
    }

    private async Task FetchDataAndCreateChildrenList(List<long> childrenIdList)
    {
        var getDailyOverviewTask = _comeGoServiceManager.GetDailyOverviewAndChildIds(childrenIdList);
        var getPresenceTemplatesTask = _comeGoServiceManager.GetPresenceSchedules(
            new(childrenIdList, DateTime.Today, DateTime.Today));
        var getChildrenListTask = _parentsDashboardViewModel.FetchChildrenList();

        // FetchChildrenList is awaited with the others, so it finishes before ChildrensStatus is
        // read below.
        await Task.WhenAll(getDailyOverviewTask, getPresenceTemplatesTask, getChildrenListTask);
        var dailyOverviewResult = getDailyOverviewTask.Result;
        var presenceTemplates = getPresenceTemplatesTask.Result;


        // This is an inner join on the institution profile id. A child appears only if it has both
        // a daily overview entry and a presence schedule, and duplicate ids on either side produce
        // one item per pair.
        var checkInOutAndPresenceDays =
            from dailyOverviewDto in dailyOverviewResult
            join presenceTemplate in presenceTemplates
                on dailyOverviewDto.InstitutionProfile.Id equals presenceTemplate.InstitutionProfile.InstitutionProfileId
            select (dailyOverviewDto, presenceTemplate);

        ChildrenList = checkInOutAndPresenceDays.Select(pair => {
                // The schedule covers only today, so the first day template is used, or null if
                // there is none.
                var presenceDay = pair.presenceTemplate.DayTemplates.FirstOrDefault();
                // This is null when the dashboard has no status for this child.
                var comeGoConfigurationChildViewModel = _parentsDashboardViewModel.ChildrensStatus
                    .FirstOrDefault(x => x.UniStudent.InstitutionProfileId == pair.dailyOverviewDto.InstitutionProfile.Id);

                return new ParentsDailyOverviewItemViewModel(pair.dailyOverviewDto,
                                                             comeGoConfigurationChildViewModel,
                                                             DailyOverviewInterface, _comeGoServiceManager)
                                          {
                                              PresenceTemplate = presenceDay
                                          };
            })
            .ToList();
    }
}
