/*
 * Exposes whether a document can be edited.
 */
namespace TellaRa.Models.Document;

public interface ICanEditDocument
{
    bool CanEdit { get; }
}
