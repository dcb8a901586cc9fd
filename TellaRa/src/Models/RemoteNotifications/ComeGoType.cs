/*
 * Names the two come-go notification kinds: pickup activity and vacation registration request.
 */
namespace TellaRa.Models.RemoteNotifications;

using TellaRa.Enums;
using Newtonsoft.Json;

public enum ComeGoType
{
    PickupActivity,
    VacationRegistrationRequest
}
