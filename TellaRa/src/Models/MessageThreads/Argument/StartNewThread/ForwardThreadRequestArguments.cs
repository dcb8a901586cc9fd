/*
 * A new-thread request extended with forward or reply details that name the source thread and
 * messages.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace TellaRa.Models.MessageThreads.Argument.StartNewThread
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ForwardThreadRequestArguments : StartNewThreadRequestArguments
    {
        public ForwardInfoRequestArguments ForwardInfo { get; set; }
    }
}
