/*
 * Draft copy of a message author, holding a name, an id and whether that id refers to a common
 * inbox.
 */
using TellaRa.ViewModels.Message;

using Newtonsoft.Json;

using SQLite;

namespace TellaRa.SQLiteData.Models.MessageDrafts;

public class MessageThreadDraftAuthor
{
    public MessageThreadDraftAuthor() { }

    public MessageThreadDraftAuthor(MessageAuthorViewModel vm)
    {
        Name = vm.Name;
        Id = vm.Id;
        IsCommonInbox = vm.IsCommonInbox;
    }

    public string Name { get; set; }

    public long Id { get; set; }

    public bool IsCommonInbox { get; set; }

    #region Flags

    /// <summary>
    /// Left out of JSON. It returns Id only when IsCommonInbox is set, so Id 42 with the flag gives
    /// 42 and without it gives null.
    /// </summary>
    [JsonIgnore]
    public long? CommonInboxId => IsCommonInbox ? Id : null;

    #endregion
}
