/*
 * Wraps either a recipient or a resource as one autocomplete item, with Type telling which of the
 * two is set. CreateFrom and the typed constructor build it from cell data, CellData hands back
 * whichever view model is present, and ToString shows its name.
 * GetRecipientAndResourceAutoCompleteData awaits recipient groups first, then resource groups, and
 * merges them into one list without null entries. CompareTo and Equals let items be sorted and
 * matched by type and then by the wrapped view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoComplete.Interfaces;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Models.Search.RequestModels;
using TellaRa.ViewModels.Calendar.Resource;
using I18NPortable;

namespace TellaRa.ViewModels;
#nullable enable

public class SearchForRecipientAndResourceViewModel : IComparable<SearchForRecipientAndResourceViewModel>, IAutoCompleteRemovable
{
    public static string AccessFoldOut
    {
        get => "ACCESS_FOLD_OUT".Translate();
    }

    public static string AccessClose
    {
        get => "ACCESS_CLOSE".Translate();
    }

    private ResourceViewModel? _resourceViewModel;
    public ResourceViewModel? ResourceViewModel { get => _resourceViewModel; set => _resourceViewModel = value; }

    private RecipientViewModel? _recipientViewModel;
    public RecipientViewModel? RecipientViewModel { get => _recipientViewModel; set => _recipientViewModel = value; }

    private TypeResult _type;
    public TypeResult Type { get => _type; set => _type = value; }

    /// <summary>
    /// Starts true, so a new item can be removed from the autocomplete selection unless a caller
    /// turns this off.
    /// </summary>
    public bool Removable { get; set; } = true;

    public SearchForRecipientAndResourceViewModel()
    {
    }

    /// <summary>
    /// The resource wins when both are set; the result is null when neither is.
    /// </summary>
    public ISearchRecipientCellData? CellData => ResourceViewModel ?? (ISearchRecipientCellData?)RecipientViewModel;

    /// <summary>
    /// Returns null for any cell data that is neither a RecipientViewModel nor a ResourceViewModel.
    /// </summary>
    public static SearchForRecipientAndResourceViewModel? CreateFrom(ISearchRecipientCellData cellData)
    {
        return cellData switch
        {
            RecipientViewModel recipient => new SearchForRecipientAndResourceViewModel(TypeResult.Recipient, recipientViewModel: recipient),
            ResourceViewModel resource => new SearchForRecipientAndResourceViewModel(TypeResult.Resource, resourceViewModel: resource),
            _ => null
        };
    }

    public SearchForRecipientAndResourceViewModel(TypeResult type, RecipientViewModel? recipientViewModel = null, ResourceViewModel? resourceViewModel = null)
    {
        Type = type;
        ResourceViewModel = resourceViewModel;
        RecipientViewModel = recipientViewModel;
    }

    public static async Task<IEnumerable<IAutoCompleteGroupData<ISearchRecipientCellData>>> GetRecipientAndResourceAutoCompleteData(SearchForProfilesAndGroupsParameters recipientParameters, SearchResourceParameters resourceParameters, CancellationToken ctoken)
    {
        var autoCompleteSearchForRecipeintAndResourceViewModels = new List<IAutoCompleteGroupData<ISearchRecipientCellData>>();

        // Recipient groups are added first, so they come before resource groups in the merged
        // result.
        var recipients = await RecipientViewModel.GetAutoCompleteGroupDatas(recipientParameters, ctoken);
        autoCompleteSearchForRecipeintAndResourceViewModels.AddRange(recipients);

        var resources = await ResourceViewModel.GetResourceAutoCompleteData(resourceParameters, ctoken);
        // A null or empty resource result adds nothing, and the recipient groups are still
        // returned.
        if (resources != null && resources.Any())
        {
            autoCompleteSearchForRecipeintAndResourceViewModels.AddRange(resources);
        }

        return autoCompleteSearchForRecipeintAndResourceViewModels.Where(x => x != null).ToList();
    }

    public override string ToString()
    {
        // Uses the resource name when a resource is set, otherwise the recipient's display name.
        if (ResourceViewModel != null)
        {
            return ResourceViewModel.Name;
        }
        return RecipientViewModel.DisplayName;
    }

    /// <summary>
    /// Orders by Type first when the types differ, then by the matching view model of the other
    /// item; when both have an unknown Type this one sorts after.
    /// </summary>
    public int CompareTo(SearchForRecipientAndResourceViewModel obj)
    {
        // Example: a Recipient item and a Resource item compare by their TypeResult values alone
        // and never reach the wrapped view models.
        if (Type != obj.Type)
        {
            return Type.CompareTo(obj.Type);
        }
        switch (Type)
        {
            case (TypeResult.Recipient):
                return RecipientViewModel.CompareTo(obj.RecipientViewModel);
            case (TypeResult.Resource):
                return ResourceViewModel.CompareTo(obj.ResourceViewModel);
            default:
                return 1;
        }
    }

    /// <summary>
    /// Equality runs the comparison from the other item's side; for a Type other than Recipient or
    /// Resource that comparison gives 1, so Equals returns false. Other objects fall back to
    /// reference equality.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is SearchForRecipientAndResourceViewModel s)
        {
            return s.CompareTo(this) == 0;
        }
        return base.Equals(obj);
    }
}
