/*
 * A sensitivity change for one thread. The constructor turns the isSensitive flag into a level:
 * true gives 3 and false gives 2. The caller sets CommonInboxId after construction if it is
 * needed.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace TellaRa.Models.MessageThreads.Argument
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SetSensitivityLevelRequest : IMessagingRequestRequireOwner
    {
        public SetSensitivityLevelRequest(long threadId, bool isSensitive, long? bundleId)
        {
            ThreadId = threadId;
            SensitivityLevel = isSensitive ? 3 : 2;
            BundleId = bundleId;
        }

        public long ThreadId { get; }

        public int SensitivityLevel { get; }
        public long? CommonInboxId { get; set; }
        public long? BundleId { get; set; }
    }
}
