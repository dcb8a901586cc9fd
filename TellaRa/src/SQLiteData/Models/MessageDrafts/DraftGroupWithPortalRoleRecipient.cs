/*
 * Draft snapshot of a recipient group narrowed to one portal role. The constructor copies the
 * group id, institution code, combined group-and-institution name and role. It turns each profile
 * view model into a DraftProfileRecipient and keeps null when there are no profiles. The enclosing
 * entity is mapped through the message-draft helper into an IDraftRecipient.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.SQLiteData.Models.MessageDrafts.MessageDraftRecipientModels;
using TellaRa.ViewModels;
using TellaRa.SQLiteData.Helpers;

namespace TellaRa.SQLiteData.Models.MessageDrafts;

public class DraftGroupWithPortalRoleRecipient : DraftRecipient
{
    public DraftGroupWithPortalRoleRecipient() { }

    public DraftGroupWithPortalRoleRecipient(RecipientRoleGroupingViewModel vm)
    {
        InstitutionCode = vm.InstitutionCode;
        GroupId = vm.GroupId;
        GroupName = vm.GroupNameAndInstitutionName;
        PortalRole = vm.PortalRole;
        Profiles = vm.Profiles != null ? vm.Profiles.Select(pro => new DraftProfileRecipient(pro)).ToList() : null;
        UpperLevelEntity = SQLiteMessageDraftHelper.MapRecipientToSQLiteModel(vm.UpperLevelEntity);
    }

    public long GroupId { get; set; }
    public string GroupName { get; set; }
    public PortalRole PortalRole { get; set; }
    public List<DraftProfileRecipient>? Profiles { get; set; }        // Profiles registered under the role.
    public IDraftRecipient UpperLevelEntity { get; set; } // Institution or community which profiles are confined in. may or may not be null.
}
