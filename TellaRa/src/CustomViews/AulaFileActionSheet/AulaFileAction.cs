/*
 * Describes one file action sheet entry: a title plus a handler that takes a picker kind.
 */
using System;
using TellaRa.Enums;
using TellaRa.Models;

namespace TellaRa.CustomViews.AulaFileActionSheet
{
    public class AulaFileAction : IAulaFileAction
    {
        /// <summary>
        /// The picker kind defaults to Default and is only stored here; nothing in this class
        /// invokes the handler.
        /// </summary>
        public AulaFileAction(string title, Action<AulaFilePickerEnum> actionHandler, AulaFilePickerEnum pickerType = AulaFilePickerEnum.Default)
        {
            Title = title;
            ActionHandler = actionHandler;
            AulaMediaPicker = pickerType;
        }

        public string Title { get; set; }
        public Action<AulaFilePickerEnum> ActionHandler { get; set; }
        public AulaFilePickerEnum AulaMediaPicker { get; set; }
    }
}
