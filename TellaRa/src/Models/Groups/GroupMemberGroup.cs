/*
 * A stubbed group that also carries the institution code it belongs to.
 */
namespace TellaRa.Models.Groups
{
    public class GroupMemberGroup : StubbedGroup
    {
        public string InstitutionCode { get; set; }
    }
}
