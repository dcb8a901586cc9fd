/*
 * Flattens a mixed choice of single profiles, role groups and groups into one list of profiles
 * without repeats, and builds the translated warning box for a failed validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.ServiceManagers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.Models.Common;
using I18NPortable;

namespace TellaRa.ViewModels;

public partial class ViewModelUtils
{
    /// <summary>
    /// The chosen recipients as single profiles: groups and role groups are expanded into their
    /// members, each profile counts once, and the filter (when given) decides which stay.
    /// </summary>
    public async Task<List<ProfileRecipientViewModel>> GetFinalRecipientsList(IEnumerable<ISearchRecipientCellData> recipients,
        Func<ProfileRecipientViewModel, bool> filterCondition = null)
    {
        var profiles = new List<ProfileRecipientViewModel>();
        // A null choice counts as empty and gives an empty list.
        foreach (var recipient in recipients ?? Enumerable.Empty<ISearchRecipientCellData>())
        {
            switch (recipient)
            {
                case ProfileRecipientViewModel profile:
                    profiles.Add(profile);
                    break;
                case RecipientRoleGroupingViewModel roleGroup:
                    // PrepareProfiles is awaited before Profiles is read; a null Profiles then
                    // adds nothing.
                    await roleGroup.PrepareProfiles();
                    profiles.AddRange(roleGroup.Profiles ?? new List<ProfileRecipientViewModel>());
                    break;
                // Each group costs one awaited GetMembershipsLight call on a new
                // GroupServiceManager, made one after another; a null result adds nothing, and
                // items of any other type are skipped.
                case GroupRecipientViewModel group:
                    profiles.AddRange(await new GroupServiceManager().GetMembershipsLight(group.GroupId, group.DisplayName)
                                      ?? new List<ProfileRecipientViewModel>());
                    break;
            }
        }

        // The filter runs before repeats are dropped, and DistinctBy keeps the first profile for
        // each InstitutionProfileId and OtpInboxId pair: a profile picked directly, then again
        // through a group, stays once as the direct pick.
        return profiles
            .Where(profile => filterCondition == null || filterCondition(profile))
            .DistinctBy(profile => (profile.InstitutionProfileId, profile.OtpInboxId))
            .ToList();
    }

    /// <summary>
    /// The warning box for a failed validation, showing its first popup message.
    /// </summary>
    public ConfirmBoxTexts GetValidationsWarning(ValidationResult validationResult = null)
    {
        // With no validation result the description is null.
        return new ConfirmBoxTexts
        {
            Title = "WARNING_MODAL".Translate(),
            Description = validationResult?.FirstMessageInPopup,
            OKBtnTxt = "MESSAGE_BUTTON_OK".Translate().ToUpper(),
            ShowConfirmBox = true
        };
    }
}
