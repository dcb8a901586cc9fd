namespace TellaRa.CustomViews.RichEditor.File
{
    /// <summary>
    /// Screen-reader texts of a file shown in an editor: the file itself and its remove button.
    /// </summary>
    public interface IFileAccessibilityViewModel
    {
        string AccessFileLabel { get; }

        string AccessRemoveFileHint { get; }

        string AccessRemoveFileLabel { get; }
    }
}
