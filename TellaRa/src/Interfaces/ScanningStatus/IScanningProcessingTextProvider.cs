/*
 * Returns the text for scanning in progress, in short form unless false is passed.
 */
namespace TellaRa.Interfaces.ScanningStatus;

public interface IScanningProcessingTextProvider
{
    string GetScanningProcessingText(bool isShortForm = true);
}
