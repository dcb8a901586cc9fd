using Newtonsoft.Json;

namespace TellaRa.Models.MessageThreads;

// This object is compactable with output from new's messaging API endpoints
public class MailBox
{
    public long Id { get; set; }
    /// <summary>
    /// The API names this field "address"; the rename keeps Email bound to it.
    /// </summary>
    [JsonProperty("address")]
    public string Email { get; set; }
    public string DisplayName { get; set; }
    public string Relation { get; set; }
    /// <summary>
    /// Typed as object, so any JSON shape deserializes here without a type check.
    /// </summary>
    public object ShortName { get; set; }
}
