/*
 * Names a child that a thread concerns by profile id and display name, with picture download
 * arguments.
 */
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.MessageThreads
{
    public class MessageRegardingChildren
    {
        public long ProfileId { get; set; }

        public string DisplayName { get; set; }

        public DownloadFileFromAulaArguments ProfilePicture { get; set; }
    }
}
