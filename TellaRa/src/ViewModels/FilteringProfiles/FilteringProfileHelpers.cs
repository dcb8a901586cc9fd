/*
 * Gives guardians one filter entry per child ProfileId. Any other profile gets an empty list.
 */
using System.Collections.Generic;
using TellaRa.Services.Singleton;

namespace TellaRa.ViewModels.FilteringProfiles;

public class FilteringProfileHelpers
{
    public static List<IFilteringProfileEntity> GetFilteringData()
    {
        var autocompleteData = new List<IFilteringProfileEntity>();
        if (ProfileManager.Instance.IsGuardian())
        {
            autocompleteData = ChildFilteringModel.GetFilteringModels();
        }

        return autocompleteData;
    }
}
