/*
 * Pairs a response status with the returned folder list, held in a lowercase data property.
 */
using TellaRa.Models.Web;
using System.Collections.Generic;

namespace TellaRa.Models.MessageThreads.Folders;

public class GetFoldersResponse
{
    public WebResponseStatus Status { get; set; }

    public IList<Folder> data { get; set; }
}
