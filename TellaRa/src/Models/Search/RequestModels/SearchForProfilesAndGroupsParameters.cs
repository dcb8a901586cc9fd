/*
 * Holds the options for a profile and group search and builds its request body. The PortalRoles
 * flag value is turned into a list of lowercased role names.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Search;

namespace TellaRa.Models.Search.RequestModels;

public class SearchForProfilesAndGroupsParameters
{
    public bool Typeahead { get; set; } = true;
    public int Limit { get; set; } = 100;
    public SearchRecipientsFilterDelegate FilterDelegate { get; set; } = new SearchRecipientsFilterDelegate(true, null, null, null);

    public SearchForProfilesAndGroupsParameters(string text)
    {
        Text = text;
    }

    public bool OnlyProfiles { get; set; }
    public string Text { get; set; }
    public SearchProfilePortalRoleEnum PortalRoles { get; set; }

    public object ToApiObject()
    {
        return new
        {
            text = Text,
            portalRoles = ToListStringPortalRoles(),
            typeahead = Typeahead,
            limit = Limit
        };
    }

    private List<string> ToListStringPortalRoles()
    {
        var portalRoles = new List<string>();

        // Each enum member whose bits overlap PortalRoles is added by name in lowercase, and a
        // member with value zero can never match.
        foreach (SearchProfilePortalRoleEnum role in System.Enum.GetValues(typeof(SearchProfilePortalRoleEnum)))
            if (((int)role & (int)PortalRoles) > 0)
                portalRoles.Add(System.Enum.GetName(role.GetType(), role).ToLower());
        
        // When no role matches, null is returned, so portalRoles is sent as null instead of an
        // empty list.
        if(!portalRoles.Any())
            return null;

        return portalRoles;
    }
}
