/*
 * Holds a settable url string for items that carry a link.
 */
namespace TellaRa.Interfaces;

public interface IHasUrl
{
    string Url { get; set; }
}
