/*
 * Pairs a settable message draft with the thread id it belongs to.
 */
using TellaRa.SQLiteData;

namespace TellaRa.ViewModels.MessageThreads;

public interface ISubscriptionContainDraft
{
    MessageDraft MessageDraft { get; set; }
    long ThreadIdForDraft { get; }
}
