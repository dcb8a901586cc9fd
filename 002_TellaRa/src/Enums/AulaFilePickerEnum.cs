namespace TellaRa.Enums
{
    /// <summary>
    /// Where a file or medium is picked from: the sheet offers these choices and the platform's
    /// picker plugin opens the matching source.
    /// </summary>
    public enum AulaFilePickerEnum
    {
        Default,
        Files,
        FilesForMedia,
        FilesPicker,
        FilesPickerWithFileProvider,
        MediaLibrary,
        GallerySelect,
        SingleImage,
        PhotoCamera,
        PhotoStorage,
        VideoCamera,
        VideoCameraCapture,
        AulaGallery,
        OneDrive,
        CloudFileOneDrive,
        CloudFileOneDriveIntegrationDownload,
        CloudFileOneDriveIntegrationAttach,
        AttachFileOneDrive,
        DownloadMediaOneDrive,
        DownloadMediaGoogleDrive,
        Mediehuset,
        Teams
    }
}
