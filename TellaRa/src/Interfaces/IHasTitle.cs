/*
 * Exposes a read-only title string that every titled item shares.
 */
namespace TellaRa.Interfaces;

public interface IHasTitle
{
    string Title { get; }
}
