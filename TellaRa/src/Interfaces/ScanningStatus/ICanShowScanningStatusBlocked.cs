namespace TellaRa.Interfaces.ScanningStatus;

/// <summary>
/// Can tell that the scan blocked its file, and say so.
/// </summary>
public interface ICanShowScanningStatusBlocked : ICanDisplayScanningBlocked, IScanningBlockedTextProvider
{
}
