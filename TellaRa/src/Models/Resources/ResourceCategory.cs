/*
 * Names a resource category and ties it to a ResourceType value.
 */
using TellaRa.Enums;

namespace TellaRa.Models.Resources
{
    public class ResourceCategory
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public ResourceType ResourceType { get; set; }
    }
}
