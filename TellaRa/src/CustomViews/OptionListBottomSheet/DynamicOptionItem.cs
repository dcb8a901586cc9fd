/*
 * Option list entry with a title, an action to run, a data index and a destructive flag.
 */
namespace TellaRa.CustomViews.OptionListBottomSheet;

using System;
using Interfaces;

public class DynamicOptionItem : IHasTitleAndAction
{
    public string Title { get; set; }
    public Action Action { get; set; }
    public int DataIndex { get; set; }
    public bool IsDestructive { get; set; }
}
