/*
 * Holds an image resource typed as object, so any image type can be stored.
 */
namespace TellaRa.Interfaces;

public interface IHasImageResource
{
    object ImageResource { get; set; }
}
