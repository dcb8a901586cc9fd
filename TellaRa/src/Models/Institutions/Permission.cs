/*
 * One permission with its step-up flag and its scope, given as group scope values or the whole
 * institution.
 */
using TellaRa.Enums;
using System.Collections.Generic;

namespace TellaRa.Models.Institutions
{
    public class Permission
    {
        public PermissionEnum PermissionId { get; set; }
        public bool StepUp { get; set; }
        public List<int> GroupScopes { get; set; }
        public bool InstitutionScope { get; set; }
    }
}
