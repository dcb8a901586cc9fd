/*
 * Builds filter entries from the current profile's children, one per ProfileId. Each entry takes
 * its name and image from the first child in its group. Selection is shared across the group: it
 * reads as true if any child is selected, and setting it updates every child. The accessibility
 * labels add a translated chosen or not-chosen word.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.FilteringProfiles;

public class ChildFilteringModel : IFilteringProfileEntity
{
    public ChildFilteringModel(IGrouping<long, ChildProfile> profiles)
    {
        this.ProfileId = profiles.Key;
        // GroupBy never yields an empty group, so Children always has an element for First()
        // below.
        Children = new List<ChildProfile>(profiles);
    }

    public List<ChildProfile> Children;

    public long ProfileId { get; set; }

    public string FullName =>  Children.First().Name;

    public ImageViewModel ImageViewModel => new (Children.First());
    
    public bool Selected
    {
        // With two children of whom one is selected, this reads true. Setting false then clears
        // both.
        get => Children.Any(x => x.Selected);
        set => Children.ForEach(c => c.Selected = value);
    }

    public string Text => FullName;
    
    public static List<IFilteringProfileEntity> GetFilteringModels()
    {
        // A missing profile, a null child list or an empty child list gives an empty list instead
        // of an exception.
        if(ProfileManager.Instance.Profile?.Children == null || ProfileManager.Instance.Profile.Children.Any() == false)
        {
            return new List<IFilteringProfileEntity>();
        }
        var model = ProfileManager.Instance.Profile
            .Children
            .GroupBy(x => x.ProfileId)
            .Select(group => new ChildFilteringModel(group))
            .OfType<IFilteringProfileEntity>()
            .ToList();
        return model;
    }

    public string GetAccessGlobalFilterLabel(bool withoutSelectedWord = false)
    {
        string selected = string.Empty;
        if(withoutSelectedWord == false)
        {
            selected = Selected ? "ACCESS_CHOSEN".Translate() : "ACCESS_NOT_CHOSEN".Translate();
        }
        // When withoutSelectedWord is true, the label still ends with a trailing space after the
        // name.
        return "ACCESS_GLOBAL_FILTERING".Translate() + " " + FullName + " " + selected;
    }
    
    public string GetAccessFilterLabel(bool withoutSelectedWord = false)
    {
        string selected = string.Empty;
        if(withoutSelectedWord == false)
        {
            selected = Selected ? "ACCESS_CHOSEN".Translate() : "ACCESS_NOT_CHOSEN".Translate();
        }
        return FullName + " " + selected;
    }

    #region Comparsion

    public bool Equals(ChildFilteringModel other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }
        
        // Two entries are equal when they have the same ProfileId, whether or not their child
        // lists or selection differ.
        return ProfileId == other.ProfileId;
    }
    
    public override bool Equals(object obj)
    {
        if (obj is ChildFilteringModel other)
        {
            return Equals(other);
        }

        // Any object that is not a ChildFilteringModel falls back to reference equality.
        return base.Equals(obj);
    }

    #endregion
}
