/*
 * The smallest form of a group: id and name only.
 */
namespace TellaRa.Models.Groups
{
    public class StubbedGroup
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
