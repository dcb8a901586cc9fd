/*
 * Lists a profile's child and institution relationships as plain strings.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Users;

public class UserRelationship
{
    public long ProfileId { get; set; }
    public List<string> ChildRelationships { get; set; }
    public List<string> InstitutionRelationships { get; set; }
}
