/*
 * Collects global search options and turns them into an anonymous request object whose field names
 * match the API. ToApiObject reads the shared ProfileManager singleton to pick the institution
 * profiles that scope the search, and for guardians also the children. The profile state must
 * therefore be loaded before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Groups;
using TellaRa.Enums.Search;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.Search.RequestModels;

public class GlobalSearchParameters
{
    public string Text { get; set; }
    public int PageNumber { get; set; }
    public int PageLimit { get; set; } = 20;
    public bool DocTypeCount { get; set; } = true;
    public SearchResultItemType DocType { get; set; } = SearchResultItemType.Employee;
    public long? GroupId { get; set; } = null;
    public GroupTypeEnum[] GroupTypes { get; set; } = null;
    /// <summary>
    /// Turns the enum value into its member name, so Employee becomes "Employee".
    /// </summary>
    public string DocTypeName => Enum.GetName(DocType.GetType(), DocType);

    public object ToApiObject()
    {
        // A null GroupTypes stays null rather than becoming an empty array.
        var groupTypes = GroupTypes?.Select(x => x.ToApiString()).ToArray();

        List<long> institutionProfileIds = null;
        List<long> childrenInstitutionProfileIds = null;

        // Employees send only the institutions they have marked as selected, while other roles
        // send every institution on their profile.
        if (ProfileManager.Instance.IsEmployee())
        {
            institutionProfileIds = ProfileManager.Instance
                .SelectedInstitutions
                .Where(x => x.Selected)
                .Select(x => x.InstitutionProfileId)
                .ToList();
        }
        else
        {
            institutionProfileIds = ProfileManager
                .Instance
                .Profile
                .Institutions
                .Select(x => x.InstitutionProfileId)
                .ToList();

            // Only guardians add child ids, so for other non-employees childrenProfileIds stays
            // null.
            if (ProfileManager.Instance.IsGuardian())
            {
                childrenInstitutionProfileIds = ProfileManager
                    .Instance
                    .SelectedChildren
                    .Select(x => x.InstProfileId)
                    .ToList();
            }
        }

        // from is a zero-based offset: page 2 with the default limit of 20 starts at result 40.
        return new
        {
            limit = PageLimit,
            text = Text,
            from = PageNumber * PageLimit,
            groupTypes = groupTypes,
            myGroupId = GroupId,
            docTypeCount = DocTypeCount,
            docType = DocTypeName,
            selectedProfileContext = institutionProfileIds,
            childrenProfileIds = childrenInstitutionProfileIds
        };
    }
}
