/*
 * One delegated profile entry. The JSON key "id" fills InstProfileId, and FullName returns Name,
 * or an empty string when Name is null.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Calendar.Event;

public class DelegateAccessesItem
{
    [JsonProperty("id")]
    public long InstProfileId { get; set; }

    public long ProfileId { get; set; }

    public string Name { get; set; }

    public string FullName => Name ?? "";

    public string InstitutionCode { get; set; }

    public string InstitutionName { get; set; }

    public string MetaData { get; set; }
}
