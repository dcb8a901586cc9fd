namespace TellaRa.Enums.CloudStorageIntegration;

/// <summary>
/// The cloud storage providers that files can be linked or imported from.
/// </summary>
public enum CloudStorageService
{
    Unknown,
    GoogleDrive,
    OneDrive,
    Mediehuset
}
