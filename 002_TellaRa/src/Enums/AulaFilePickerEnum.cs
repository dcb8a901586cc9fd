namespace TellaRa.Enums
{
    /// <summary>
    /// Where a file or medium is picked from: the sheet offers these choices and the platform's
    /// picker plugin opens the matching source. The plugin combines and tests them as flags.
    /// </summary>
    [Flags]
    public enum AulaFilePickerEnum
    {
        Default = 0,
        Files = 1 << 0,
        FilesForMedia = 1 << 1,
        FilesPicker = 1 << 2,
        FilesPickerWithFileProvider = 1 << 3,
        MediaLibrary = 1 << 4,
        GallerySelect = 1 << 5,
        SingleImage = 1 << 6,
        PhotoCamera = 1 << 7,
        PhotoStorage = 1 << 8,
        VideoCamera = 1 << 9,
        VideoCameraCapture = 1 << 10,
        AulaGallery = 1 << 11,
        OneDrive = 1 << 12,
        CloudFileOneDrive = 1 << 13,
        CloudFileOneDriveIntegrationDownload = 1 << 14,
        CloudFileOneDriveIntegrationAttach = 1 << 15,
        AttachFileOneDrive = 1 << 16,
        DownloadMediaOneDrive = 1 << 17,
        DownloadMediaGoogleDrive = 1 << 18,
        Mediehuset = 1 << 19,
        Teams = 1 << 20
    }
}
