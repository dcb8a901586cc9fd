/*
 * Supplies the profile bar with the filtering-profile entities, split into children and
 * institutions, and toggles an entity's selection within set limits. Each property reads the
 * entities through FilteringProfileHelpers.GetFilteringData(). CheckEntity flips an entity's
 * Selected flag and reports whether the change was kept.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using TellaRa.ViewModels.FilteringProfiles;
using TellaRa.CustomViews;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels.ProfilesMenu;

public class ProfileBarViewModel
{
    public ProfileBarViewModel()
    {
    }

    /// <summary>
    /// Expression-bodied, so every access calls GetFilteringData again, including each use inside
    /// CheckEntity.
    /// </summary>
    private List<IFilteringProfileEntity> _entities => FilteringProfileHelpers.GetFilteringData();
    public List<IFilteringProfileEntity> Entities
    {
        get => _entities;
    }

    public List<ChildFilteringModel> Children
    {
        get => _entities.OfType<ChildFilteringModel>().ToList();
    }

    public List<Institution> Institutions
    {
        get => _entities.OfType<Institution>().ToList();
    }

    public const int MAXIMUM_CHOSEN_ENTITY = 6;
    /// <summary>
    /// Returns false when the toggle is refused or undone. Selecting a seventh entity shows a
    /// warning toast instead.
    /// </summary>
    public bool CheckEntity(IFilteringProfileEntity entity)
    {
        var selected = _entities.Count(x => x.Selected);
        
        if (!entity.Selected && selected >= MAXIMUM_CHOSEN_ENTITY)
        {
            ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().ShowToast("FILTERING_ENTITY_CAN_NOT_OVER_6".Translate(), CustomViews.AulaToast.AulaToastType.Warning, true);
            return false;
        }
        
        // Refuses deselecting when there are more than two entities and at most one is selected.
        // For example, with 3 entities and 1 selected, deselecting that one returns false.
        if (entity.Selected && _entities.Count > 2 && selected <= 1)
        {
            return false;
        }

        entity.Selected = !entity.Selected;


        // With two or fewer entities the last selection can get this far; it is reselected by
        // Equals lookup, so at least one stays selected.
        if (!_entities.Any(c => c.Selected))
        {
            var entityToSelect = _entities.FirstOrDefault(cd => cd.Equals(entity));
            if (entityToSelect != null)
            {
                entityToSelect.Selected = true;
                return false;
            }
            else
            {
                LogUtils.LogMessageForReport("Not able to find entity to select ProfileBarViewModel CheckEntity", LogLevel.Error, null, null);
            }
        }

        return true;
    }
}
