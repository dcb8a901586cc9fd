/*
 * Builds the revision history page for the signed-in guardian's additional master data. LoadData
 * reads the institution profile ids from the shared profile, fetches the master data for them and
 * hands the result to GroupRevisions. GroupRevisions turns each profile into a header plus its
 * revision rows. Each header shows the institution, profile name and picture. Each row holds the
 * question, the answer, the updater and the time. The page reads GroupByProfile, which stays an
 * empty list until the first LoadData finishes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.AdditionalMasterData;
using I18NPortable;

namespace TellaRa.ViewModels.MasterDataRevision;

/// <summary>
/// The revision history of the signed-in guardian's additional master data: every answer that
/// someone updated, grouped by institution profile, newest first.
/// </summary>
public class MasterDataRevisionPageViewModel
{
    public static string TEXT_REVISION_HISTORY_TITLE => "ADDITIONAL_MASTER_DATA_REVISION_HISTORY".Translate();

    private readonly AdditionalMasterDataServiceManager _additionalMasterDataServiceManager = new AdditionalMasterDataServiceManager();

    public List<MasterDataRevisionGroupByProfileViewModel> GroupByProfile { get; private set; } = new List<MasterDataRevisionGroupByProfileViewModel>();

    public async Task LoadData()
    {
        // With no signed-in profile or no id list, an empty array is sent, so the service is still
        // called.
        var profileIds = ProfileManager.Instance.Profile?.InstitutionProfileIds?.ToArray() ?? new long[0];
        var data = await _additionalMasterDataServiceManager.GetAdditionalMasterData(profileIds);
        // The list is replaced as a whole, never merged, so a reload drops groups that no longer
        // have revisions.
        GroupByProfile = GroupRevisions(data);
    }

    /// <summary>
    /// Only answers with an update time count as revisions; a profile without any is left out.
    /// </summary>
    public static List<MasterDataRevisionGroupByProfileViewModel> GroupRevisions(List<InstitutionProfileAdditionalMasterDataViewModel> data)
    {
        // A null result gives an empty list. For example, a profile with three answers, one never
        // updated, yields a group of two rows, the later UpdatedAt first.
        return (data ?? new List<InstitutionProfileAdditionalMasterDataViewModel>())
            .Select(profile => new MasterDataRevisionGroupByProfileViewModel
            {
                Profile = new MasterDataRevisionProfielViewModel(profile),
                Revisions = (profile.AdditionalDataResponses ?? new List<SingleAdditionalMasterDataResponseViewModel>())
                    .Where(response => response.UpdatedAt.HasValue)
                    .OrderByDescending(response => response.UpdatedAt)
                    .Select(response => new MasterDataRevisionViewModel(response))
                    .ToList()
            })
            .Where(group => group.Revisions.Count > 0)
            .ToList();
    }
}

public class MasterDataRevisionGroupByProfileViewModel
{
    public MasterDataRevisionProfielViewModel Profile { get; set; }
    public List<MasterDataRevisionViewModel> Revisions { get; set; }
}

public class MasterDataRevisionProfielViewModel
{
    public MasterDataRevisionProfielViewModel(InstitutionProfileAdditionalMasterDataViewModel profile)
    {
        InstitutionName = profile.InstitutionName;
        ProfileName = profile.ProfileName;
        // With no institution profile attached, the picture is built from the profile name
        // instead.
        ImageViewModel = profile.InstitutionProfile != null ? new ImageViewModel(profile.InstitutionProfile) : new ImageViewModel(ProfileName);
    }

    public string InstitutionName { get; }
    public string ProfileName { get; }
    public ImageViewModel ImageViewModel { get; }
}

/// <summary>
/// One updated answer: the question as title, and the answer followed by who updated it and when.
/// </summary>
public class MasterDataRevisionViewModel
{
    public MasterDataRevisionViewModel(SingleAdditionalMasterDataResponseViewModel response)
    {
        QuestionText = response.AdditionalDataQuestion;
        UpdaterName = response.UpdaterName ?? string.Empty;
        // In GroupRevisions every response reaching here has an UpdatedAt value.
        UpdateAt = response.UpdatedAt.GetFullDateAndTimeIncludingWeekNameShortMonthWithoutYear();
        // Trim strips a leading or trailing line break or space; for example an empty answer gives
        // "\nName time", which becomes "Name time".
        RevisionText = $"{response.GetAnswerForView}\n{UpdaterName} {UpdateAt}".Trim();
    }

    public string QuestionText { get; }
    public string RevisionText { get; }
    public string UpdaterName { get; }
    public string UpdateAt { get; }
}
