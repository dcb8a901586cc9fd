/*
 * A module description: name, icon, URL, type text, ordering and whether it can be placed on a
 * group.
 */
namespace TellaRa.Models.ProfileModels
{
    public class ModuleDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Url { get; set; }
        public string Type { get; set; }
        public int Ordering { get; set; }
        public bool CanBePlacedOnGroup { get; set; }
    }
}
