/*
 * Draft copy of an institution view model, holding its name, institution code, institution-profile
 * and mailbox ids, selection flag and text. It does not derive from DraftRecipient, and the
 * parameterless constructor leaves every field at its default.
 */
namespace TellaRa.SQLiteData.Models.MessageDrafts;

using ViewModels;

public class DraftInstitution
{
    public DraftInstitution(InstitutionViewModel vm)
    {
        Name = vm.Name;
        InstitutionCode = vm.InstitutionCode;
        InstitutionProfileId = vm.InstitutionProfileId;
        MailboxId = vm.MailboxId;
        IsSelected = vm.IsSelected;
        Text = vm.Text;
    }

    public DraftInstitution() { }

    public string? Name { get; set; }

    public string? InstitutionCode { get; set; }

    public long InstitutionProfileId { get; set; }

    public long MailboxId { get; set; }

    public bool IsSelected { get; set; }

    public string Text { get; set; }
}
