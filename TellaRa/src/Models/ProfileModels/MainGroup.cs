/*
 * A group with a flag, read from the JSON field "MainGroup", that says whether it is the main
 * group.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.ProfileModels
{
    public class MainGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string InstitutionCode { get; set; }
        [JsonProperty("MainGroup")]
        public bool IsMainGroup { get; set; }
    }
}
