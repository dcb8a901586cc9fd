/*
 * A group results section limited to one GroupType. It restricts the outgoing search parameters to
 * that single type, takes its total from the response's per-group-type counts instead of the facet
 * counts, and titles itself by that type.
 */
using TellaRa.Enums.Groups;
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.ViewModels.GlobalSearch.Items;
using I18NPortable;

namespace TellaRa.ViewModels.GlobalSearch.Sections;

public class GroupGlobalSearchSectionViewModel : GlobalSearchSectionViewModel<SearchResultGroupViewModel>
{
    public GroupTypeEnum GroupType;

    public GroupGlobalSearchSectionViewModel(GroupTypeEnum groupType)
        : base(SearchResultItemType.Group)
    {
        GroupType = groupType;
    }

    public override void InterceptSearchParams(GlobalSearchParameters searchParams)
    {
        searchParams.GroupTypes = new GroupTypeEnum[] { GroupType };
    }

    protected override int GetTotalResultsFromResponse(SearchResponse response, GlobalSearchParameters searchParams)
    {
        // A missing GroupTypeCount list, or no entry for this type, gives a total of 0.
        var groupType = response.GroupTypeCount?.FirstOrDefault(x => x.Key == GroupType);
        return groupType?.Count ?? 0;
    }

    public override string FacetTitle
    {
        get
        {
            string facetText = string.Empty;
            // Every type other than Institutional is titled as municipal.
            if (GroupType == GroupTypeEnum.Institutional)
            {
                facetText = "GROUP_INSTITUTIONAL".Translate().ToUpper();
            }
            else
            {
                facetText = "GROUP_MUNICIPAL".Translate().ToUpper();
            }

            return $"{facetText} ({TotalResults})";
        }
    }
}
