/*
 * Draft recipient for a common inbox. The base constructor copies the shared recipient fields, and
 * this class adds the inbox id.
 */
namespace TellaRa.SQLiteData.Models.MessageDrafts;

using TellaRa.ViewModels;

public class DraftCommonInboxRecipient : DraftRecipient
{
    public DraftCommonInboxRecipient() { }

    public DraftCommonInboxRecipient(CommonInboxRecipientViewModel vm) : base(vm)
    {
        CommonInboxId = vm.CommonInboxId;
    }

    public long CommonInboxId { get; set; }
}
