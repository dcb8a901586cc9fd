/*
 * Exposes a read-only text value for a control.
 */
namespace TellaRa.Interfaces;

public interface IControlWithText
{
    string Text { get; }
}
