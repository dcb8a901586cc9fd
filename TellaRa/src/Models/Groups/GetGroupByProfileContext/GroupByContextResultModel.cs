/*
 * Describes one profile in a group-by-context reply: picture download arguments, display name,
 * profile id and its groups. Each group has an id, a name and a default-display flag.
 */
using TellaRa.Models.Common.Api.Files.Parameters;
using System.Collections.Generic;

namespace TellaRa.Models.Groups.GetGroupByProfileContext
{
    public class GroupByContextResultModel
    {
        public DownloadFileFromAulaArguments ProfilePicture { get; set; }

        public string DisplayName { get; set; }

        public long ProfileId { get; set; }

        public List<GroupByContextDto> Groups { get; set; }
    }

    public class GroupByContextDto
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public bool ShowAsDefault { get; set; }
    }
}
