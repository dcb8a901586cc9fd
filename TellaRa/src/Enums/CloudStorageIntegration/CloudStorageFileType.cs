namespace TellaRa.Enums.CloudStorageIntegration;

/// <summary>
/// Kind of a file in a cloud folder. A provider lists plain files as File; the file's extension
/// then decides the finer kind.
/// </summary>
public enum CloudStorageFileType
{
    File,
    Docs,
    Excel,
    PowerPoint,
    Pdf,
    Image,
    Sound,
    Video
}
