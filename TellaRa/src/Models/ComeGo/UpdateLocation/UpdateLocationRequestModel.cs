/*
 * Request to move children to a location; both values are fixed by the constructor and read-only.
 */
namespace TellaRa.Models.ComeGo.UpdateLocation
{
    public class UpdateLocationRequestModel
    {
        public UpdateLocationRequestModel(long[] childIds, long? locationId)
        {
            ChildIds = childIds;
            LocationId = locationId;
        }

        public long[] ChildIds {get;}
        public long? LocationId {get;}
    }
}
