/*
 * Checks the string-to-enum rules the search uses. Doc type names give their SearchResultItemType
 * regardless of case, and any other string or null gives None. Profile role strings give their
 * PortalRole in the same way, with Other for unknown names and null.
 */
using TellaRa.Enums;
using TellaRa.Enums.Search;
using TellaRa.Utils;

namespace TellaRa.Tests.Messages;

public class GlobalSearchRulesTests
{
    [Fact]
    public void DocTypeNamesParseIgnoringCaseAndUnknownNamesGiveNone()
    {
        Assert.Equal(SearchResultItemType.CommonFile, GlobalSearchUtils.GenerateSearchResultItemTypeFromString("commonFile"));
        Assert.Equal(SearchResultItemType.ThreadMessage, GlobalSearchUtils.GenerateSearchResultItemTypeFromString("ThreadMessage"));
        Assert.Equal(SearchResultItemType.None, GlobalSearchUtils.GenerateSearchResultItemTypeFromString("wallpost"));
        // A numeric string is not taken as an enum value.
        Assert.Equal(SearchResultItemType.None, GlobalSearchUtils.GenerateSearchResultItemTypeFromString("7"));
        Assert.Equal(SearchResultItemType.None, GlobalSearchUtils.GenerateSearchResultItemTypeFromString(null));
    }

    [Fact]
    public void ProfileRoleStringsGiveTheirPortalRoleAndOtherWhenUnknown()
    {
        Assert.Equal(PortalRole.Employee, "employee".GetInstitutionRole());
        Assert.Equal(PortalRole.Guardian, "Guardian".GetInstitutionRole());
        Assert.Equal(PortalRole.Other, "teacher".GetInstitutionRole());
        // A null role string is called as an extension method and gives Other instead of throwing.
        Assert.Equal(PortalRole.Other, ((string)null).GetInstitutionRole());
    }
}
