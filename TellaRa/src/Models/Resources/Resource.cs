/*
 * Describes one resource: its id and name, owning institution, category, quantity, status code,
 * description, inactive reason and location.
 */
namespace TellaRa.Models.Resources
{
    public class Resource
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public ResourceCategory Category { get; set; }

        public int Quantity { get; set; }

        public int Status { get; set; }

        public string Description { get; set; }

        public string InactiveReason { get; set; }

        public string Location { get; set; }
    }
}
