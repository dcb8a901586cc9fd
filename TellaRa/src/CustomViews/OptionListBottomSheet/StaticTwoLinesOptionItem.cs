/*
 * Extends the enum-based option item with a second text line, taken from the description argument,
 * and an image resource id, both fixed at construction.
 */
namespace TellaRa.CustomViews.OptionListBottomSheet;

using System;
using Interfaces;

public class StaticTwoLinesOptionItem<T> : StaticOptionItem<T>, IHasTwoLinesImageAndAction where T : Enum
{
    public StaticTwoLinesOptionItem(T option, string title, string description, int imageResourceId) : base(option, title)
    {
        SecondLine = description;
        ImageResourceId = imageResourceId;
    }

    public string SecondLine { get; }
    public int ImageResourceId { get; }
}
