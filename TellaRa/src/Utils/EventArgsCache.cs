/*
 * Holds preallocated, read-only event-argument instances for a Count change, an indexer ("Item[]")
 * change and a collection Reset, which any code in the assembly can reuse instead of allocating
 * new ones.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace TellaRa.Utils
{
    internal static class EventArgsCache
    {
        internal static readonly PropertyChangedEventArgs CountPropertyChanged = new PropertyChangedEventArgs("Count");
        internal static readonly PropertyChangedEventArgs IndexerPropertyChanged = new PropertyChangedEventArgs("Item[]");
        internal static readonly NotifyCollectionChangedEventArgs ResetCollectionChanged = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    }
}
