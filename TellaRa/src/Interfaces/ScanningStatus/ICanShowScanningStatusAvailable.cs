/*
 * Tells whether an item is enabled, judged by its scan status.
 */
namespace TellaRa.Interfaces.ScanningStatus;

public interface ICanShowScanningStatusAvailable
{
    bool IsEnabledBasedOnScanStatus { get; }
}
