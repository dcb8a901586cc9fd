namespace TellaRa.DTOs.Calendar
{
    /// <summary>
    /// A rich-text field as the server sends it: the markup is in Html.
    /// </summary>
    public class HtmlDto
    {
        public string Html { get; set; }
    }
}
