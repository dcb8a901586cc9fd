/*
 * Tells, read-only, whether the current user may edit tags.
 */
namespace TellaRa.Interfaces;

public interface IHasTagPermission
{
    bool CurrentUserCanEditTags { get; }
}
