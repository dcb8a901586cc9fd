/*
 * Draft recipient for a group. The base constructor copies the shared recipient fields, and this
 * class adds the group id.
 */
namespace TellaRa.SQLiteData.Models.MessageDrafts;

using TellaRa.ViewModels;

public class DraftGroupRecipient : DraftRecipient
{
    public DraftGroupRecipient() { }

    public DraftGroupRecipient(GroupRecipientViewModel vm) : base(vm)
    {
        GroupId = vm.GroupId;
    }

    public long GroupId { get; set; }
}
