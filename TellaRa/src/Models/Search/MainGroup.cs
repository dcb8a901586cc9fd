/*
 * Holds a profile's main group as a string identifier and a name.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Search;

public class MainGroup
{
    public string Id { get; set; }

    public string Name { get; set; }
}
