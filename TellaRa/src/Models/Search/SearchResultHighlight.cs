namespace TellaRa.Models.Search;
/// <summary>
/// A search result Highlight
/// </summary>
public class SearchResultHighlight
{
    /// <summary>
    /// The property on the result that the fragment belongs to
    /// </summary>
    public string Property { get; set; }

    /// <summary>
    /// The highlighted fragment where bolded text starts and ends with &lt;em&gt; and &lt;/em&gt;
    /// </summary>
    public string Fragment { get; set; }
}
