/*
 * Dropdown entries: a base holding display text, which ToString returns, and a generic subclass
 * that adds a typed value and an image resource; enum-valued entries can be turned into static
 * option items carrying the same value and text.
 */
namespace TellaRa.CustomViews.Dropdown;

using TellaRa.CustomViews.OptionListBottomSheet;
using System;
using Interfaces;

public class SimpleDropdownPickerModel
{
    public SimpleDropdownPickerModel(string text)
    {
        Text = text;
    }
    public string Text { get; set; }

    public override string ToString()
    {
        return Text;
    }
}

public class SimpleDropdownPickerModel<T> : SimpleDropdownPickerModel, IHasImageResource
{
    public SimpleDropdownPickerModel(T data, string text) : base(text)
    {
        Data = data;
        Text = text;
    }
    public T Data { get; set; }

    public object ImageResource { get; set; }
}

public static class SimpleDropdownPickerModelHelper
{
    public static StaticOptionItem<T> ToOptionItem<T>(this SimpleDropdownPickerModel<T> pickerModel) where T : Enum
    {
        return new StaticOptionItem<T>(pickerModel.Data, pickerModel.Text);
    }
}
