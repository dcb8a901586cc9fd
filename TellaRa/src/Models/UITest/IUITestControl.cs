/*
 * Exposes a string id for controls in UI tests.
 */
namespace TellaRa.Models.UITest;

public interface IUITestControl
{
    string Id { get; }
}
