/*
 * Holds common inbox entries and message folders as two settable lists, both null until assigned.
 */
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.MessageThreads.Result;
using System.Collections.Generic;

namespace TellaRa.DataManager.Message
{
    public class MessageFolderDataCaching
    {
        public List<CommonInboxesDto> CommonInboxes { get; set; }

        public List<Folder> Folders { get; set; }
    }
}
