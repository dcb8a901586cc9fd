/*
 * Gives a group's id and name together with its institution code and name.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Groups
{
    public class SimpleGroupDto
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }
    }
}
