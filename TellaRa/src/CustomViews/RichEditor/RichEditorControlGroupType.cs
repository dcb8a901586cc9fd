namespace TellaRa.CustomViews.RichEditor
{
    /// <summary>
    /// The control groups a rich editor's toolbar can show.
    /// </summary>
    public enum RichEditorControlGroupType
    {
        HtmlEditor
    }
}
