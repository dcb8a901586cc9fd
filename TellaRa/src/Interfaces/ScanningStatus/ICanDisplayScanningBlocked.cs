/*
 * Tells whether the section for blocked scanning should be shown.
 */
namespace TellaRa.Interfaces.ScanningStatus;

public interface ICanDisplayScanningBlocked
{
    bool ShouldShowScanningBlockedSection { get; }
}
