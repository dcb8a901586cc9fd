namespace TellaRa.Interfaces.ScanningStatus;

/// <summary>
/// Shows every state of its file's virus scan: available, still processing or blocked.
/// </summary>
public interface ICanShowScanningStatus : ICanShowScanningStatusAvailable, ICanShowScanningStatusProcessing, ICanShowScanningStatusBlocked
{
}
