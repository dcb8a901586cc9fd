/*
 * Wraps a calendar resource or location for autocomplete pickers, showing it as its name plus the
 * institution in brackets. It also tracks how many of a series' occurrences the resource is free
 * for. Static helpers fetch resources or locations through one shared CalendarServiceManager, can
 * append availability text to each item, and wrap non-empty results in a single titled group.
 * Equality goes through CompareTo, so selection lists match items by Id, or by case-insensitive
 * name when both Ids are 0.
 */
using System;
using System.Collections.Generic;
using I18NPortable;
using System.Linq;
using Newtonsoft.Json;
using TellaRa.CustomViews.AutoComplete.Interfaces;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Interfaces;
using TellaRa.Interfaces.Calendar;
using static TellaRa.Models.Calendar.Event.EventBaseClass;
using TellaRa.Models.Resources;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Models.Search.RequestModels;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.Birthday;

namespace TellaRa.ViewModels.Calendar.Resource;

public class ResourceViewModel : IComparable<ResourceViewModel>, ISearchRecipientCellData, IControlWithText, ILandscapeEntity, IAutoCompleteRemovable
{
    #region Constructors

    public ResourceViewModel()
    {
    }

    /// <summary>
    /// Copies the fields the picker shows; the availability counts and DisplayName are left unset.
    /// </summary>
    public ResourceViewModel(EventResource resource)
    {
        Name = resource.Name;
        InstitutionCode = resource.InstitutionCode;
        InstitutionName = resource.InstitutionName;
        Id = resource.Id;
        ShortName = resource.ShortName;
    }

    /// <summary>
    /// Used for free text, so Id stays 0 and equality falls back to the name.
    /// </summary>
    public ResourceViewModel(string text)
    {
        Name = text;
    }

    #endregion Constructors

    #region Properties

    public long Id { get; set; }

    public string Name { get; set; }

    public string DisplayName { get; set; }

    public string ShortName { get; set; }

    public string InstitutionName { get; set; }

    public ResourceCategory ResourceCategory { get; set; }

    public int? NumberOfAvailableOccurrences { get; set; }

    public int? NumberOfOccurrences { get; set; }

    /// <summary>
    /// Get-only, so only the EventResource constructor can fill it.
    /// </summary>
    public string InstitutionCode { get; }

    public int? NumberOfAdultParticipants { get; set; }

    public int? NumberOfChildParticipants { get; set; }

    [JsonIgnore]
    public long EntityId => Id;

    public bool IsPartiallyAvailable
    {
        get
        {
            // Both counts are needed. For example, 3 available of 5 is partial, 5 of 5 is not, and
            // a missing count is never partial.
            if (NumberOfAvailableOccurrences != null && NumberOfOccurrences != null)
            {
                return NumberOfAvailableOccurrences.Value != NumberOfOccurrences.Value;
            }

            return false;
        }
    }

    public int NumberOfUnavailableTimes
    {
        get
        {
            if (!IsPartiallyAvailable)
            {
                // -1 marks "not partial". Otherwise, 5 occurrences with 3 available gives 2.
                return -1;
            }

            return NumberOfOccurrences.Value - NumberOfAvailableOccurrences.Value;
        }
    }

    /// <summary>
    /// Filled by AddAvailableTextToResources when availability text is requested; otherwise it
    /// stays empty.
    /// </summary>
    public string AdditionalEndText = string.Empty;

    #endregion Properties
    
    #region Objects
    
    public static string AVAILABLE_TEXT => "MOBILE_CONVERSATION_MEETING_AVAILABLE_SINGULAR".Translate().ToUpperFirstCharacter();

    #endregion Objects

    #region Implemented Properties and Methods
    
    [JsonIgnore]
    public ImageViewModel LandscapeImageViewModel => new(this);
    
    public bool BelongToEvent(BaseEventViewModel ev)
    {
        return ev.IsBelongToResourceId(Id);
    }

    public bool BelongToBirthdayEvent(BirthdayViewModel birthday)
    {
        return false;
    }

    [JsonIgnore]
    public string ResultText => ToString();

    public bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config)
    {
        return !config.HideExpandButton;
    }

    public bool Removable { get; set; } = true;
    
    [JsonIgnore]
    public bool Expanding => false;

    [JsonIgnore]
    public string Text => ToString();

    public void ClearExpandable()
    {
    }

    public IEnumerable<ISearchRecipientCellData> LoadExpandable(List<ISearchRecipientCellData> selectedItems,
        SearchRecipientCellDataConfig searchType)
    {
        return null;
    }

    public IEnumerable<ISearchRecipientCellData> GetExpandableData()
    {
        return null;
    }

    public void OnEntitySelected(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config, bool? toggleSelected = null)
    {
        // With no flag given, the flag is whether the item is already selected, so the call
        // toggles it: a selected item is removed and an unselected one added. Contains and
        // RemoveAll use Equals, so any item with the same Id counts as this one.
        toggleSelected ??= selectedItems.Contains(this);
        
        // True removes every equal entry; false adds this item only when no equal one is present,
        // so no duplicate is added here.
        if (toggleSelected.Value)
        {
            selectedItems.RemoveAll(si => si.Equals(this));
        }
        else if (!selectedItems.Contains(this))
        {
            selectedItems.Add(this);
        }
    }

    public bool IsItemSelected(List<IControlWithText> selectedData)
    {
        return selectedData.Contains(this);
    }

    public bool IsAbleToSelect(SearchRecipientCellDataConfig config)
    {
        return true;
    }

    #endregion Implemented Properties and Methods
    
    #region Override
    public override string ToString()
    {
        // A null or empty institution adds nothing; otherwise a resource named "Room 1" at
        // institution "North" shows as "Room 1 (North)". DisplayName, when set, replaces Name.
        var institutionNameText = String.IsNullOrEmpty(InstitutionName) ? string.Empty : $" ({InstitutionName})";

        return $"{DisplayName ?? Name}{institutionNameText}";
    }
    #endregion Override
    
    #region IComparable<ResourceViewModel>

    public int CompareTo(ResourceViewModel other)
    {
        if (ReferenceEquals(this, other)) return 0;
        if (ReferenceEquals(null, other)) return 1;

        // Two items without an Id compare by name, ignoring case in the current culture. The
        // arguments run other then this, so a sort is descending by name. Otherwise the Ids
        // decide, and an Id of 0 sorts before any positive Id.
        if (Id == 0 && other.Id == 0)
        {
            return String.Compare(other.Name, Name, StringComparison.CurrentCultureIgnoreCase);
        }

        return Id.CompareTo(other.Id);
    }
    #endregion IComparable<ResourceViewModel>

    #region Static methods && Properties
    
    #region Static Methods

    public override bool Equals(object obj)
    {
        var otherResourceViewModel = obj as ResourceViewModel;
        if (otherResourceViewModel != null)
        {
            // Equal exactly when CompareTo gives 0. So a matching Id means equal whatever the
            // names, and two Id-0 items whose names differ only in case are equal.
            return otherResourceViewModel.CompareTo(this) == 0;
        }

        // Anything that is not a ResourceViewModel falls back to object equality.
        return base.Equals(obj);
    }
    public static async Task<List<AutoCompleteGroupData<ResourceViewModel>>> GetResourceAutoCompleteData(
        GetCalendarResourcesParameters parameters,
        CancellationToken ctoken, bool shouldAddAvailableText = false)
    {
        // Overwrites ExcludeResourceTypes on the caller's parameters object, so these two location
        // types are left out of the fetch.
        parameters.ExcludeResourceTypes = new string[] { "location", "extra-location" };
        var resources = await ServiceManager.GetResources(parameters, ctoken);

        if (shouldAddAvailableText)
        {
            // The helper returns at once on a null list, so it can run before the emptiness check
            // below.
            AddAvailableTextToResources(resources);
        }
        
        // A null or empty result gives an empty list with no group. Otherwise one group holds
        // every resource under a translated header.
        return (resources == null || !resources.Any()) ? new List<AutoCompleteGroupData<ResourceViewModel>>() : new List<AutoCompleteGroupData<ResourceViewModel>>(1)
        {
            new()
            {
                Data = resources,
                Name = "CALENDAR_TOOLBAR_RESOURCE_TYPES".Translate().ToUpper()
            }
        };
    }

    public static async Task<List<AutoCompleteGroupData<ResourceViewModel>>> GetResourceAutoCompleteData(
        SearchResourceParameters parameters, CancellationToken ctoken)
    {
        // Search results get no availability text, unlike the other overload.
        var resources = await ServiceManager.SearchResources(parameters, ctoken);

        return (resources == null || !resources.Any()) ? new List<AutoCompleteGroupData<ResourceViewModel>>() : new List<AutoCompleteGroupData<ResourceViewModel>>(1)
        {
            new()
            {
                Data = resources,
                Name = "CALENDAR_TOOLBAR_RESOURCE_TYPES".Translate().ToUpper()
            }
        };
    }
    
    public static async Task<List<AutoCompleteGroupData<ResourceViewModel>>> GetLocationAutoCompleteData(
        GetCalendarResourcesParameters parameters,
        CancellationToken ctoken, bool shouldAddAvailableText = false)
    {
        // Sets ResourceTypes on the caller's parameters, limiting the fetch to the same two types
        // the resource overload excludes.
        parameters.ResourceTypes = new string[] { "location", "extra-location" };
        var locations = await ServiceManager.GetLocations(parameters, ctoken);
        
        if (shouldAddAvailableText)
        {
            AddAvailableTextToResources(locations);
        }
        
        return (locations == null || !locations.Any()) ? new List<AutoCompleteGroupData<ResourceViewModel>>() : new List<AutoCompleteGroupData<ResourceViewModel>>(1)
        {
            new()
            {
                Data = locations,
                Name = "CALENDAR_LABEL_MEETING_LOCATION".Translate().ToUpper()
            }
        };
    }
    
    private static void AddAvailableTextToResources(List<ResourceViewModel> resources)
    {
        if (resources == null)
        {
            return;
        }

        foreach (var resourceViewModel in resources)
        {
            resourceViewModel.AdditionalEndText = GetAvailableText(resourceViewModel);
        }
    }
    
    private static string GetAvailableText(ResourceViewModel resourceViewModel)
    {
        if (resourceViewModel.IsPartiallyAvailable)
        {
            // The format gets the available count, then the total, for example 3 and 5. The
            // leading newline starts this text on a new line after the name.
            var translateText = string.Format("PARTIALLY_AVAILABLE_TEXT_FORMAT".Translate(), resourceViewModel.NumberOfAvailableOccurrences.Value, resourceViewModel.NumberOfOccurrences.Value);
            return "\n" + translateText;
        }
        
        // Items that are not partially available, including those with a missing count, get the
        // AVAILABLE_TEXT word in brackets on the same line.
        return $" ({AVAILABLE_TEXT})";
    }
    public static ResourceViewModel ConvertFreeTextToViewModel(string text)
    {
        return new ResourceViewModel(text);
    }
    #endregion Static Methods

    #region Static Properties

    /// <summary>
    /// One service manager shared by all static fetch helpers of this class.
    /// </summary>
    private static readonly CalendarServiceManager ServiceManager = new CalendarServiceManager();

    #endregion Static Properties

    #endregion Static methods && Properties
}
