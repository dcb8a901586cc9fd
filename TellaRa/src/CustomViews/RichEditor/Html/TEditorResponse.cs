/*
 * Plain result holder pairing a save flag with an HTML string.
 */
namespace TellaRa.CustomViews.RichEditor.Html
{
    public class TEditorResponse
    {
        public bool IsSave { get; set; }
        public string HTML { get; set; }
    }
}
