
/*
 * Wraps one bundle id and exposes it as an anonymous object holding only BundleId.
 */
namespace TellaRa.Models.MessageThreads.Result;

public class GetThreadsInBundleArguments
{
    public long BundleId { get; set; }

    public GetThreadsInBundleArguments(long BundleId)
    {
        // The parameter shares the property's name, so this. is needed to assign the property
        // rather than the parameter itself.
        this.BundleId = BundleId;
    }

    public object ToApiRequestDto()
    {
        var expandoObject = new
        {
            BundleId
        };
        return expandoObject;
    }

}
