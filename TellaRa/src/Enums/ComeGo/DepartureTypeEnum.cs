using TellaRa.Services;

namespace TellaRa.Enums.ComeGo;

/// <summary>
/// Stored values are fixed at 0 and 1, so renumbering changes what existing data means.
/// </summary>
public enum DepartureTypeEnum
{
    /// <summary>
    /// Child goes home with parent/guardian.  They did not set a expected pickup time
    /// </summary>
    GoGomeWith = 0,

    /// <summary>
    /// Another will pick up the child and they set the expected time of pickup
    /// </summary>
    RetrieveResponsible = 1
}
