using System.Collections.Generic;
using TellaRa.Models.Institutions;

namespace TellaRa.Models.Users;

/// <summary>
/// The profile and its institutions that the current login acts under.
/// </summary>
public class ProfileContext
{
    
    /// <summary>
    /// Profile-level id, which is separate from any per-institution profile id.
    /// </summary>
    public long ProfileId { get; set; }
    public string PortalRole { get; set; }
    public List<Institution> Institutions { get; set; }

    // Since we always need level 3 for login, this is a static value at the moment.
    public int AssuranceLevel => 3;
}
