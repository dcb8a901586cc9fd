/*
 * Pairs an employee's name and institution profile id with their institution role.
 */
using TellaRa.Enums;

namespace TellaRa.Models.ProfileModels.StubbedUsers
{
    public class EmployeeMetadata
    {
        public string Name { get; set; }

        public long InstitutionProfileId { get; set; }

        public InstitutionRole InstitutionRole { get; set; }
    }
}
