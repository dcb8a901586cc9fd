/*
 * Result holding the exit-with suggestions. JsonProperty maps the list to the JSON key "Data"
 * rather than "Suggestions".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TellaRa.DTOs.ComeGo
{
    public class GetExitWithSuggestionsResultModel
    {
        [JsonProperty("Data")]
        public List<ComeGoExitWithSuggestionModel> Suggestions { get; set; }
    }
}
