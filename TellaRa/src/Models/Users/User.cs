/*
 * Holds a user's name, address, email and search highlights.
 */
using System.Collections.Generic;
using TellaRa.Models.Search;

namespace TellaRa.Models.Users;

public class User
{
    public string Address { get; set; }
    public string DisplayName { get; set; }

    /// <summary>
    /// Email is a field set to an empty string by default, not null.
    /// </summary>
    public string Email = "";

    //Values from OIDC

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public IList<SearchResultHighlight> Highlights { get; set; }
}
