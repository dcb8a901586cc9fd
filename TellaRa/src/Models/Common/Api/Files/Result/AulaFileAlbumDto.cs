/*
 * Holds an album name plus the groups it is shared with.
 */
using System.Collections.Generic;
using TellaRa.DTOs.Group.ResultModel;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaFileAlbumDto
    {
        public string Name { get; set; }
        public List<ShareWithGroupDto> SharedGroups { get; set; }
    }
}
