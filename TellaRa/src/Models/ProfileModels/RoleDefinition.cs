/*
 * Pairs a numeric role id with its role name.
 */
namespace TellaRa.Models.ProfileModels
{
    public class RoleDefinition
    {
        public int Id { get; set; }

        public string RoleName { get; set; }
    }
}
