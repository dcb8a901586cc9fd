namespace TellaRa.Enums
{
    /// <summary>
    /// Where a file or medium is picked from: the sheet offers these choices and the platform's
    /// picker plugin opens the matching source. The plugin combines and tests them as flags. The
    /// callers name a source as the sheet labels it (Files, MediaLibrary, VideoCamera, ...), the plugin
    /// as the picker it opens (FilesPicker, PhotoStorage, VideoCameraCapture, ...): both name one flag.
    /// </summary>
    [Flags]
    public enum AulaFilePickerEnum
    {
        Default = 0,
        Files = 1 << 0,
        FilesForMedia = 1 << 1,
        FilesPicker = Files,
        FilesPickerWithFileProvider = FilesForMedia,
        MediaLibrary = 1 << 4,
        GallerySelect = AulaGallery,
        SingleImage = 1 << 6,
        PhotoCamera = 1 << 7,
        PhotoStorage = MediaLibrary,
        VideoCamera = 1 << 9,
        VideoCameraCapture = VideoCamera,
        AulaGallery = 1 << 11,
        OneDrive = 1 << 12,
        CloudFileOneDrive = OneDrive,
        CloudFileOneDriveIntegrationDownload = DownloadMediaOneDrive,
        CloudFileOneDriveIntegrationAttach = AttachFileOneDrive,
        AttachFileOneDrive = 1 << 16,
        DownloadMediaOneDrive = 1 << 17,
        DownloadMediaGoogleDrive = 1 << 18,
        Mediehuset = 1 << 19,
        Teams = 1 << 20
    }
}
