/*
 * Arranges a flat list of day schedules into sections of five rows, one section per week, and
 * builds a header for each section that holds its week number. Setting DaySchedules copies the
 * full name passed to the constructor onto every schedule and rebuilds WeekHeaders. The full name
 * and start week therefore have to exist before the list is assigned, and the constructor ensures
 * this. GetSelectedViewModel maps a section and row back to a position in the flat list.
 */
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;
using System;
using System.Collections.Generic;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

public class ComeGoChildTableViewModel
{
    public List<PresenceDayScheduleViewModel> DaySchedules
    {
        get => _daySchedules;
        set
        {
            _daySchedules = value;

            WeekHeaders = new List<ComeGoTimesWeekHeaderCellViewModel>();
            foreach (var presenceDayScheduleViewModel in _daySchedules)
            {
                presenceDayScheduleViewModel.FullName = _fullName;
            }

            for (int i = 0; i < _numberOfSections; i++)
            {
                WeekHeaders.Add(new ComeGoTimesWeekHeaderCellViewModel(CalculateWeek(i)));
            }
        }
    }

    private readonly int    _startWeekISO8601;
    private readonly string _fullName;

    /// <summary>
    /// Integer division drops any partial week: 12 schedules give 2 sections, and a null list gives
    /// 0.
    /// </summary>
    private int _numberOfSections => (DaySchedules?.Count ?? 0) / 5;

    public readonly int                                  RowsInASection = 5;
    public          List<ComeGoTimesWeekHeaderCellViewModel> WeekHeaders;
    private         List<PresenceDayScheduleViewModel>   _daySchedules;

    private DateTime _mondayOfFirstWeek => ParentsComeGoViewModel.GetMondayOfISO8601Week(_startWeekISO8601);

    public ComeGoChildTableViewModel(int startWeekISO8601, string fullName)
    {
        _startWeekISO8601 = startWeekISO8601;
        _fullName = fullName;
    }

    private int CalculateWeek(int section)
    {
        var daysAdded = section * 7; 
        // Below week 51 the result is just the start week plus the section, so start 10 with
        // section 3 gives 13. From week 51 on, the week is recomputed from the Monday of the start
        // week plus 7 days per section, so crossing a year end goes through the date helpers.
        return _startWeekISO8601 + daysAdded / 7 >= 51
            ? ParentsComeGoViewModel.GetIso8601WeekOfYear(ParentsComeGoViewModel.GetMondayOfISO8601Week(_startWeekISO8601).AddDays(daysAdded))
            : _startWeekISO8601 + daysAdded / 7; 
    }

    public PresenceDayScheduleViewModel GetSelectedViewModel(int section, int row)
    {
        // Row 2 of section 1 maps to index 7; an index past the end of the list returns null
        // instead of throwing.
        var index = row + section * 5;
        return index < DaySchedules.Count ? DaySchedules[index] : null;
    }
}
