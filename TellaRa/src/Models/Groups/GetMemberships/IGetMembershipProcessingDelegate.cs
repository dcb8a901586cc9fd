/*
 * Receives a failure callback or a success callback after fetching memberships.
 */
namespace TellaRa.Models.Groups.GetMemberships;

public interface IGetMembershipProcessingDelegate
{
    void OnGetMemberShipFailed();
    void OnGetMemberShipSuccessfully();
}
