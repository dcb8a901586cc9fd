/*
 * Request form of delegation, holding an owner profile id and plain delegated profile ids.
 */
namespace TellaRa.Models.Calendar.Event;

public class DelegateAccessesInput
{
    public long OwnerInstProfileId { get; set; }

    public long[] DelegatedInstProfileIds { get; set; }
}
