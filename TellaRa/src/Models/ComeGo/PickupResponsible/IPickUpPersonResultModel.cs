/*
 * Exposes a display name for pickup person results.
 */
namespace TellaRa.Models.ComeGo.PickupResponsible;

public interface IPickUpPersonResultModel
{
    string DisplayName { get; }
}
