using System;
using TellaRa.Enums;

namespace TellaRa.CustomViews.AulaFileActionSheet
{
    /// <summary>
    /// One choice of the file picker sheet: its title, and the handler that opens the picker it
    /// names.
    /// </summary>
    public interface IAulaFileAction
    {
        string Title { get; set; }
        Action<AulaFilePickerEnum> ActionHandler { get; set; }
        AulaFilePickerEnum AulaMediaPicker { get; set; }
    }
}
