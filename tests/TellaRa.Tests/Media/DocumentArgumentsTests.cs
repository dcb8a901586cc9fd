/*
 * Checks two argument types for document requests. A cloned UpdateSharingArguments can get its own
 * document ids and groups without touching the original. GetCommonFilesArguments.ToApiObject sends
 * the sort type, the order and the page.
 */
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Models.Document.Arguments;
using Newtonsoft.Json.Linq;

namespace TellaRa.Tests.Media;

public class DocumentArgumentsTests
{
    [Fact]
    public void SharingChunkCloneKeepsSharesButOwnsItsDocumentIds()
    {
        var original = new UpdateSharingArguments(
            new List<UpdateSharingArguments.UpdateSharingArgumentsGroup> { new() { GroupId = 7, CanEdit = true } },
            new List<UpdateSharingArguments.UpdateSharingArgumentsInstProfile> { new() { InstitutionProfileId = 9 } },
            new long[] { 1, 2, 3 });

        // Replacing the clone's ids and clearing its groups must leave the original's three ids
        // and its one group, while the profile share is still there in the clone.
        var chunk = (UpdateSharingArguments)original.Clone();
        chunk.DocumentIds = new long[] { 3 };
        chunk.SharedGroups.Clear();

        Assert.Equal(new long[] { 1, 2, 3 }, original.DocumentIds);
        Assert.Single(original.SharedGroups);
        Assert.Equal(9, chunk.SharedInstitutionProfiles.Single().InstitutionProfileId);
    }

    [Fact]
    public void CommonFilesQuerySendsSortFieldOrderAndPage()
    {
        var query = JObject.FromObject(new GetCommonFilesArguments
        {
            SortType = CommonFileSortEnum.UpdatedTime,
            SortOrder = SortOrderEnum.Descending,
            Page = 2
        }.ToApiObject());

        Assert.Equal("updatedTime", (string)query["sortType"]);
        Assert.Equal("desc", (string)query["sortOrder"]);
        Assert.Equal(2, (int)query["page"]);
        // Ascending maps to asc, just as Descending maps to desc above.
        Assert.Equal("asc", (string)JObject.FromObject(new GetCommonFilesArguments { SortOrder = SortOrderEnum.Ascending }.ToApiObject())["sortOrder"]);
    }
}
