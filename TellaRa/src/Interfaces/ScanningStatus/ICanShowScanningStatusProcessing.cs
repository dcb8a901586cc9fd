namespace TellaRa.Interfaces.ScanningStatus;

/// <summary>
/// Can tell that its file is still being scanned, and say so.
/// </summary>
public interface ICanShowScanningStatusProcessing : ICanDisplayScanningProcessing, IScanningProcessingTextProvider
{
}
