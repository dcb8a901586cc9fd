/*
 * Returns the text for blocked scanning, in short form unless false is passed.
 */
namespace TellaRa.Interfaces.ScanningStatus;

public interface IScanningBlockedTextProvider
{
    string GetScanningBlockedText(bool isShortForm = true);
}
