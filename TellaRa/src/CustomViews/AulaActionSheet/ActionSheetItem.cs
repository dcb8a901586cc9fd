/*
 * Pairs a display title with a parameterless callback, forming one entry of an action sheet.
 */
using System;
using TellaRa.Interfaces;

namespace TellaRa.CustomViews.AulaActionSheet
{
    public class ActionSheetItem : IHasTitleAndAction
    {
        public ActionSheetItem(string title, Action action)
        {
            Title = title;
            Action = action;
        }
        
        public string Title { get; set; }
        public Action Action { get; set; }
    }
}
