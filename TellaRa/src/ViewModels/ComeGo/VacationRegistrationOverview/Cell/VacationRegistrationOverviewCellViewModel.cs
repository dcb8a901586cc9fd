/*
 * Turns one vacation registration DTO into display and accessibility strings for a list cell. The
 * constructor formats everything up front. When the cell view reports that it has been created, it
 * gets those strings, the initials image and a click callback. A tap then reaches the parent view
 * model as an edit request carrying the registration id.
 */
using System.Linq;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using TellaRa.Utils;
using TellaRa.ViewModels.VacationRegistrationOverview.Cell;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.VacationRegistrationOverview.Cell;

public class VacationRegistrationOverviewCellViewModel
{
    public string Title;
    public string DepartmentAndGroup;
    public string Periode;
    public string PeriodeAccessibillity;
    public string DeadlineAccessibillity;
    public string Deadline;
    private int Id;
    protected IVacationRegistrationOverviewViewModelInterface
        _vacationRegistrationOverviewViewModelInterface;

    public static string COME_GO_VACATION_REGISTRATION_TO =>
        "COME_GO_VACATION_REGISTRATION_TO".Translate();

    public ComeGoEmployeeWeekOverviewPresenceTypeEnum Type;
    public ImageViewModel imageViewModel;

    public IVacationRegistrationOverviewCellInterface _cellViewInterface;
    IComeGoEmployeeDashboardWeekOverviewDomainService _domainService;

    public VacationRegistrationOverviewCellViewModel(
        VacationRegistrationsDto vacationRegistrationDto,
        IVacationRegistrationOverviewViewModelInterface vacationRegistrationOverviewViewModelInterface,
        IComeGoEmployeeDashboardWeekOverviewDomainService domainService
    )
    {
        _vacationRegistrationOverviewViewModelInterface =
            vacationRegistrationOverviewViewModelInterface;
        _domainService = domainService;
        Title = vacationRegistrationDto.Title;
        // Each department or group text is shown on its own line.
        DepartmentAndGroup = string.Join(
            "\n",
            vacationRegistrationDto.RegardingDepartmentAndGroupsText
        );
        // Periode and PeriodeAccessibillity are set only when both the start and end dates have
        // values; otherwise they stay null.
        if (vacationRegistrationDto.StartDate.HasValue && vacationRegistrationDto != null)
        {
            if (vacationRegistrationDto.EndDate.HasValue)
            {
                Periode = _domainService.GetPeriodString(
                    vacationRegistrationDto.StartDate.Value,
                    vacationRegistrationDto.EndDate.Value
                );
                // The equality compares full DateTime values. A start equal to the end reads as a
                // single date; otherwise it reads as "start, localized 'to', end".
                PeriodeAccessibillity =
                    vacationRegistrationDto.StartDate.Value
                    == vacationRegistrationDto.EndDate.Value
                        ? $"{DateUtils.GetDateAndYear(vacationRegistrationDto.StartDate.Value)}"
                        : $"{DateUtils.GetDateAndYear(vacationRegistrationDto.StartDate.Value)} {COME_GO_VACATION_REGISTRATION_TO} {DateUtils.GetDateAndYear(vacationRegistrationDto.EndDate.Value)}";
            }
        }
        // Passing the deadline as both the start and the end of the period formats it as a single
        // day. A missing deadline becomes an empty string, not null.
        Deadline =
            vacationRegistrationDto?.Deadline == null
                ? ""
                : domainService.GetPeriodString(
                    vacationRegistrationDto.Deadline.Value,
                    vacationRegistrationDto.Deadline.Value
                );
        DeadlineAccessibillity =
            vacationRegistrationDto?.Deadline == null
                ? ""
                : DateUtils.GetDateAndYear(vacationRegistrationDto.Deadline.Value);
        Id = vacationRegistrationDto.VacationRegistrationId;
        imageViewModel = new ImageViewModel();
        // Null short names or subtitles are replaced with empty strings before the initials are
        // built.
        imageViewModel.InitInitials(
            vacationRegistrationDto.ShortName ?? "",
            vacationRegistrationDto.Subtitle ?? "",
            ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium
        );
    }

    public void CellClicked()
    {
        _vacationRegistrationOverviewViewModelInterface.EditVacationRegistrationClicked(Id);
    }

    public void VacationRegistrationCellCreated(
        IVacationRegistrationOverviewCellInterface cellViewInterface
    )
    {
        // The view interface is stored, and CellClicked is handed over as the tap callback. This
        // links taps back to the EditVacationRegistrationClicked call on the parent.
        _cellViewInterface = cellViewInterface;
        cellViewInterface.SetTextAndImage(
            Title,
            DepartmentAndGroup,
            Periode,
            Deadline,
            CellClicked,
            PeriodeAccessibillity,
            DeadlineAccessibillity,
            imageViewModel
        );
    }
}
