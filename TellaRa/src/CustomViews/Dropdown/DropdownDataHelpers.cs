/*
 * Builds lists of integer picker entries for dropdowns, either minute values labelled with a
 * minutes suffix or plain numeric ranges, and converts lists between the dropdown model and the
 * picker view model in both directions by copying value and text.
 */
namespace TellaRa.CustomViews.Dropdown;

using TellaRa.ViewModels;
using System.Collections.Generic;

public static class DropdownDataHelpers
{
    public static List<SimpleDropdownPickerModel<int>> GetMinutesInHour(int minuteStart = 5, int minuteSkip = 5)
    {
        var models = new List<SimpleDropdownPickerModel<int>>();
        // The upper bound is inclusive: with the defaults 5 and 5 the list runs 5, 10, ..., 60,
        // twelve entries labelled like "5 min.".
        while (minuteStart <= 60)
        {
            models.Add(CreateMinuteViewModel(minuteStart));
            minuteStart += minuteSkip;
        }

        return models;
    }

    public static SimpleDropdownPickerModel<int> CreateMinuteViewModel(int minute)
    {
        return new SimpleDropdownPickerModel<int>(minute, minute + " min.");
    }

    public static List<SimpleDropdownPickerModel<int>> CreateRange(int start = 0, int end = 99, int eachSkip = 1)
    {
        var models = new List<SimpleDropdownPickerModel<int>>();
        // Both ends are inclusive, so the defaults 0 to 99 with step 1 give 100 entries.
        while (start <= end)
        {
            models.Add(new SimpleDropdownPickerModel<int>(start, start.ToString()));
            start += eachSkip;
        }

        return models;
    }

    public static List<SimplePickerViewModel<TData>> ConvertToSimplePickerViewModels<TData>(this List<SimpleDropdownPickerModel<TData>> dropdownPickerModels)
    {
        return dropdownPickerModels.ConvertAll(x => new SimplePickerViewModel<TData>
        {
            Value = x.Data,
            Text = x.Text
        });
    }

    public static List<SimpleDropdownPickerModel<TData>> ConvertToSimpleDropdownPickerModels<TData>(this List<SimplePickerViewModel<TData>> simplePickerViewModels)
    {
        return simplePickerViewModels.ConvertAll(x => new SimpleDropdownPickerModel<TData>(x.Value, x.Text));
    }
}
