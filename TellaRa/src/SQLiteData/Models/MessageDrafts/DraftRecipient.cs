/*
 * Base draft recipient that implements IDraftRecipient and holds the fields its subclasses share:
 * institution code, display-name holder, recipient type, communication-block flag and removable
 * flag. The view-model constructor copies all five, and otherwise Removable starts as true.
 */
using TellaRa.SQLiteData.Models.MessageDrafts.MessageDraftRecipientModels;

namespace TellaRa.SQLiteData.Models.MessageDrafts;

using TellaRa.Enums;

using ViewModels;
using SQLite;

public class DraftRecipient : IDraftRecipient
{
    public DraftRecipient() { }

    public DraftRecipient(RecipientViewModel vm)
    {
        InstitutionCode = vm.InstitutionCode;
        DisplayNameHolder = vm.DisplayNameHolder;
        Type = vm.Type;
        CommunicationBlock = vm.CommunicationBlock;
        Removable = vm.Removable;
    }

    public string InstitutionCode { get; set; }

    public string DisplayNameHolder { get; set; }

    public RecipientType Type { get; set; }

    public bool CommunicationBlock { get; set; }

    public bool Removable { get; set; } = true;
}
