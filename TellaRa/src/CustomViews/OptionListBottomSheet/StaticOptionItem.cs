/*
 * Option list entry tied to an enum value fixed at construction; title, action and destructive
 * flag remain settable afterward.
 */
namespace TellaRa.CustomViews.OptionListBottomSheet;

using System;
using Interfaces;

public class StaticOptionItem<T> : IHasTitleAndAction where T : Enum
{
    public StaticOptionItem(T option, string title)
    {
        Option = option;
        Title = title;
    }
    public string Title { get; set; }
    public T Option { get; }
    public Action Action { get; set; }
    public bool IsDestructive { get; set; }
}
