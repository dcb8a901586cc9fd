/*
 * Draft recipient for one profile. The base constructor copies the shared recipient fields. This
 * class then copies the role, relation type, optional profile and institution-profile ids, names,
 * alias flag, metadata and OtpInboxId.
 */
namespace TellaRa.SQLiteData.Models.MessageDrafts;

using TellaRa.Enums;

using ViewModels;

public class DraftProfileRecipient : DraftRecipient
{
    public DraftProfileRecipient() { }

    public DraftProfileRecipient(ProfileRecipientViewModel vm) : base(vm)
    {
        PortalRole = vm.PortalRole;
        UserRelationType = vm.UserRelationType;
        ProfileId = vm.ProfileId;
        InstitutionProfileId = vm.InstitutionProfileId;
        ShortName = vm.ShortName;
        FullName = vm.FullName;
        Alias = vm.Alias;
        Metadata = vm.Metadata;
        OtpInboxId = vm.OtpInboxId;
    }

    public PortalRole PortalRole { get; set; }

    public UserRelationType UserRelationType { get; set; }

    public long? ProfileId { get; set; }

    public long? InstitutionProfileId { get; set; }

    public string ShortName { get; set; }

    public string FullName { get; set; }

    public bool Alias { get; set; }

    /// <summary>
    /// The setter is private, so in the shown code only the view-model constructor assigns
    /// Metadata.
    /// </summary>
    public string Metadata { get; private set; }

    public long? OtpInboxId { get; set; }
}
