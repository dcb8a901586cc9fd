/*
 * Treats two portrait entries as equal when their Id values match, after handling the
 * same-reference and null cases; the hash also uses Id, keeping it consistent with Equals.
 */
using System.Diagnostics.CodeAnalysis;

namespace TellaRa.ViewModels.Calendar
{
    public class EventPortraitViewModelComparer : IEqualityComparer<EventPortraitViewModel>
    {
        public bool Equals(EventPortraitViewModel? x, EventPortraitViewModel? y)
        {
            if (ReferenceEquals(x, y))
                return true;
            else if (x == null || y == null)
                return false;
            else
                return x.Id == y.Id;
        }

        public int GetHashCode([DisallowNull] EventPortraitViewModel product)
        {
            return product.Id.GetHashCode();
        }
    }
}
