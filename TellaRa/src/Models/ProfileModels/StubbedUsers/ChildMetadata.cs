/*
 * Describes a child with profile ids, name, metadata and picture. It also produces a display
 * string built from the name and metadata.
 */
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Utils;

namespace TellaRa.Models.ProfileModels.StubbedUsers
{
    public class ChildMetadata
    {
        public long ProfileId { get; set; }

        public string Name { get; set; }

        public long Id { get; set; }

        public string Metadata { get; set; }

        public AulaFileContent ProfilePicture { get; set; }

        /// <summary>
        /// The name comes first. Whatever ProfileUtil builds from Metadata is appended directly,
        /// with no separator added here.
        /// </summary>
        public string DisplayChildWithMetadata => $"{Name}{ProfileUtil.GenerateChildNameAndGroupString(Metadata)}";
    }
}
