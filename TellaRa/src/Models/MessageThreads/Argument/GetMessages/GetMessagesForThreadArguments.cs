/*
 * A paging request for one thread's messages; the constructor sets the thread and the page, and
 * CommonInboxId stays null unless it is assigned afterwards.
 */
namespace TellaRa.Models.MessageThreads.Argument.GetMessages
{
    public class GetMessagesForThreadArguments
    {
        public GetMessagesForThreadArguments(long threadId, int page)
        {
            ThreadId = threadId;
            Page = page;
        }

        public long ThreadId { get; set; }
        public int Page { get; set; }

        // should be optional - used for institutional threads
        public long? CommonInboxId { get; set; }
    }
}
