/*
 * Pins the rules used when searching for message recipients. These are which roles a
 * recipient-type flag mask admits, how excluded profile ids filter search hits, how contact sort
 * fields map to and from their API names, and which message form types relate to an original
 * thread.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Enums.Messages;
using TellaRa.Enums.Profile.ContactList;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;

namespace TellaRa.Tests.Messages;

public class RecipientSearchRulesTests
{
    [Fact]
    public void RoleIsSelectableOnlyWhenTheMaskHoldsItsProfileOrSubGroupFlag()
    {
        // AllInDefault admits Child and Otp but not Other.
        Assert.True(SearchRecipientTypeEnumHelper.CompareRole(PortalRole.Child, SearchRecipientTypeEnum.AllInDefault));
        Assert.True(SearchRecipientTypeEnumHelper.CompareRole(PortalRole.Otp, SearchRecipientTypeEnum.AllInDefault));
        Assert.False(SearchRecipientTypeEnumHelper.CompareRole(PortalRole.Other, SearchRecipientTypeEnum.AllInDefault));

        var employeesOnly = SearchRecipientTypeEnum.Employee | SearchRecipientTypeEnum.SubGroupEmployee;
        // Either flag in the combined mask is enough for Employee, but Guardian matches neither
        // flag.
        Assert.True(SearchRecipientTypeEnumHelper.CompareRole(PortalRole.Employee, employeesOnly));
        Assert.False(SearchRecipientTypeEnumHelper.CompareRole(PortalRole.Guardian, employeesOnly));
        // CompareRole also takes a UserRelationType. Teacher passes the employee mask and Child
        // does not.
        Assert.True(SearchRecipientTypeEnumHelper.CompareRole(UserRelationType.Teacher, employeesOnly));
        Assert.False(SearchRecipientTypeEnumHelper.CompareRole(UserRelationType.Child, employeesOnly));

        // A subgroup flag on its own admits its role, while Group does not admit Child.
        Assert.True(SearchRecipientTypeEnumHelper.CompareRole(PortalRole.Child, SearchRecipientTypeEnum.SubGroupChildren));
        Assert.False(SearchRecipientTypeEnumHelper.CompareRole(PortalRole.Child, SearchRecipientTypeEnum.Group));
    }

    [Fact]
    public void ExcludedProfileIdsKeepTheHitsThatHaveNoProfileId()
    {
        // Only profile id 5 is excluded.
        var filter = new SearchRecipientsFilterDelegate(false, new List<long?> { 5 });
        var hits = new[] { 5L, (long?)null, 6L }
            .Select(id => new SearchResultProfileItemFindRecipients { ProfileId = id }).ToList();

        // 5 is dropped, the hit with no id and 6 survive, and their order is kept.
        Assert.Equal(new long?[] { null, 6 }, filter.FilterProfiles(hits).Select(x => x.ProfileId));
    }

    [Fact]
    public void ContactSortFieldsRoundTripThroughTheirApiNames()
    {
        foreach (var field in Enum.GetValues<GetProfileContactSortOrderFieldEnum>())
        {
            // Every sort field maps to an API name and back to itself.
            Assert.Equal(field, field.ToApiString().ToEnum());
        }
        // An unrecognized name yields null rather than a default field.
        Assert.Null("unknown".ToEnum());
    }

    [Fact]
    public void ReplyAndForwardFormsRelateToTheOriginalThread()
    {
        Assert.True(MessageFormType.ReplyAllInThread.IsTypeRelatedToMessageFromOriginalThread());
        Assert.True(MessageFormType.Forward.IsTypeRelatedToMessageFromOriginalThread());
        Assert.False(MessageFormType.StartNewThread.IsTypeRelatedToMessageFromOriginalThread());
    }
}
