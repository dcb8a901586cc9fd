/*
 * Profile details attached to error logs, all as strings. LogErrorParameterDto fills only the
 * fields that match the user's role.
 */
namespace TellaRa.DTOs.Logging
{
    public class LogErrorProfileDto
    {
        public string ChildAge { get; set; }
        public string ChildCount { get; set; }
        public string PortalRole { get; set; }
        public string InstitutionRole { get; set; }
        public string InstitutionCount { get; set; }
    }
}
