/*
 * Tells whether the section for scanning in progress should be shown.
 */
namespace TellaRa.Interfaces.ScanningStatus;

public interface ICanDisplayScanningProcessing
{
    bool ShouldShowScanningProcessingSection { get; }
}
