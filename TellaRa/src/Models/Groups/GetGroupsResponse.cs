/*
 * Wraps a group list reply. The groups are read from the JSON "data" property next to the response
 * status.
 */
using System.Collections.Generic;
using TellaRa.Models.Web;
using Newtonsoft.Json;

namespace TellaRa.Models.Groups
{
    public class GetGroupsResponse
    {
        public WebResponseStatus Status { get; set; }

        [JsonProperty("data")]
        public List<Group> Groups { get; set; }
    }
}
