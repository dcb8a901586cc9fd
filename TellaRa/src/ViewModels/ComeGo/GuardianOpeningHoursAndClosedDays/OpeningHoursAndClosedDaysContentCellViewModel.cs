/*
 * Builds the text for one row of an opening-hours and closed-days list. A row takes one of three
 * shapes: a weekday with general opening hours, a dated period with special opening hours, or a
 * dated closed period. Each shape has a static factory that calls a private constructor. The
 * constructor computes the visible title and content once, along with spoken accessibility
 * versions of both. Nothing reaches the screen until CellCreated receives the view, which then
 * gets all four strings in a single SetText call.
 */
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;

public class OpeningHoursAndClosedDaysContentCellViewModel : BaseViewModel
{
    /// <summary>
    /// string.Format fills this template with two formatted dates, the period's start first and its
    /// end second.
    /// </summary>
    private string TitleTwoDatesAccessibility =>
        "COME_GO_OPENING_HOURS_TWO_DATES_ACCESS".Translate();

    private string ContentHoursFromToAccessibility =>
        "COME_GO_OPENING_HOURS_TO_FROM_ACCESS".Translate();

    private string _title;
    private string _content;
    
    private string _titleAccessibility;
    private string _contentAccessibility;
    
    private OpeningHoursAndClosedDaysContentCellViewInterface _cellViewInterface;
    private OpeningHoursAndClosedDaysDomainService _domainService;

    private OpeningHoursAndClosedDaysContentCellViewModel(SpecificOpeningHourDto dto, OpeningHoursAndClosedDaysDomainService domainService)
    {
        _domainService = domainService;
        _title = _domainService.GetPeriodString(dto.StartDate, dto.EndDate);
        _content = _domainService.GetTimePeriodString(dto.OpenTime, dto.CloseTime);
        // A one-day period is read aloud as a single date. Only when StartDate differs from
        // EndDate is the two-date template used: equal dates give just GetDateAndYear(StartDate).
        _titleAccessibility =  dto.EndDate == dto.StartDate 
            ? DateUtils.GetDateAndYear(dto.StartDate) 
            : string.Format(TitleTwoDatesAccessibility,
                DateUtils.GetDateAndYear(dto.StartDate),
                DateUtils.GetDateAndYear(dto.EndDate));
        // The raw open and close time strings are spoken, not the domain service's formatted
        // period text shown on screen.
        _contentAccessibility = string.Format(ContentHoursFromToAccessibility,  dto.OpenTime, dto.CloseTime);
    }

    private OpeningHoursAndClosedDaysContentCellViewModel(PresenceDayOfWeek dayOfWeek, string openTime, string closeTime, OpeningHoursAndClosedDaysDomainService domainService)
    {
        _domainService = domainService;
        _title = dayOfWeek.ToFriendlyUpperString();
        _content = _domainService.GetTimePeriodString(openTime, closeTime);
        // The spoken title is a lower-cased copy of the upper-case weekday shown on screen.
        _titleAccessibility = _title.ToLower();
        _contentAccessibility = _contentAccessibility =
            string.Format(ContentHoursFromToAccessibility, openTime, closeTime);
    }

    private OpeningHoursAndClosedDaysContentCellViewModel(ClosedDaysDTO dto, OpeningHoursAndClosedDaysDomainService domainService)
    {
        _domainService = domainService;
        _title = _domainService.GetPeriodString(dto.StartDate, dto.EndDate);
        // A closed period shows its name as content, and the same name is read aloud.
        _content = dto.Name;
        _titleAccessibility = dto.EndDate == dto.StartDate 
            ? DateUtils.GetDateAndYear(dto.StartDate) 
            : string.Format(TitleTwoDatesAccessibility,
                DateUtils.GetDateAndYear(dto.StartDate),
                DateUtils.GetDateAndYear(dto.EndDate));
        _contentAccessibility = dto.Name;
    }

    public static OpeningHoursAndClosedDaysContentCellViewModel ForGeneralOpeningHourCell(PresenceDayOfWeek dayOfWeek, string openTime, string closeTime, OpeningHoursAndClosedDaysDomainService domainService)
    {
        return new OpeningHoursAndClosedDaysContentCellViewModel(dayOfWeek, openTime, closeTime, domainService);
    }
    
    public static OpeningHoursAndClosedDaysContentCellViewModel ForSpecialOpeningHourCell(SpecificOpeningHourDto dto, OpeningHoursAndClosedDaysDomainService domainService)
    {
        return new OpeningHoursAndClosedDaysContentCellViewModel(dto, domainService);
    }

    public static OpeningHoursAndClosedDaysContentCellViewModel ForClosedDayCell(ClosedDaysDTO dto, OpeningHoursAndClosedDaysDomainService domainService)
    {
        return new OpeningHoursAndClosedDaysContentCellViewModel(dto, domainService);
    }
    
    /// <summary>
    /// The view is stored and sent all four precomputed strings at once, so no text appears until
    /// this is called.
    /// </summary>
    public void CellCreated(OpeningHoursAndClosedDaysContentCellViewInterface cellViewInterface)
    {
        _cellViewInterface = cellViewInterface;

        _cellViewInterface.SetText(_title, _content, _titleAccessibility, _contentAccessibility);
    }
}
