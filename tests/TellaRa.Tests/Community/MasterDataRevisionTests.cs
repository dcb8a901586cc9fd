/*
 * Checks how GroupRevisions turns the additional master data of profiles into revision groups.
 */
using TellaRa.ViewModels.AdditionalMasterData;
using TellaRa.ViewModels.MasterDataRevision;

namespace TellaRa.Tests.Community;

public class MasterDataRevisionTests
{
    [Fact]
    public void OnlyUpdatedAnswersAreRevisionsNewestFirstAndProfilesWithoutAnyAreLeftOut()
    {
        var data = new List<InstitutionProfileAdditionalMasterDataViewModel>
        {
            new()
            {
                AdditionalDataResponses = new List<SingleAdditionalMasterDataResponseViewModel>
                {
                    new() { AdditionalDataQuestion = "Allergies", UpdatedAt = new DateTime(2024, 1, 2), UpdaterName = "Anna" },
                    new() { AdditionalDataQuestion = "Never answered" },
                    new() { AdditionalDataQuestion = "Swimming", UpdatedAt = new DateTime(2024, 3, 4), UpdaterName = "Bo" },
                }
            },
            new()
            {
                AdditionalDataResponses = new List<SingleAdditionalMasterDataResponseViewModel> { new() { AdditionalDataQuestion = "Untouched" } }
            },
        };

        // Only answers with an UpdatedAt count. The first profile keeps Allergies and Swimming,
        // newest first, so March comes before January. The second profile has no update at all and
        // gives no group.
        var groups = MasterDataRevisionPageViewModel.GroupRevisions(data);

        var group = Assert.Single(groups);
        Assert.Equal(new[] { "Swimming", "Allergies" }, group.Revisions.Select(r => r.QuestionText));
        // The text of the newest revision names its updater, Bo.
        Assert.Contains("Bo", group.Revisions[0].RevisionText);
        // A null input gives an empty result instead of throwing.
        Assert.Empty(MasterDataRevisionPageViewModel.GroupRevisions(null));
    }
}
