/*
 * Checks small media and file rules, one area per test: the pixel cap of image sizes,
 * working-folder paths and GUID-prefixed file names, the two-way mapping between cloud-provider
 * names and enum values, and removals from a collection made off the main thread. The tests share
 * only the temp-cache folder and the folders they create and delete.
 */
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Enums.Gallery;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Tests.Media;

public class MediaFileRulesTests
{
    [Fact]
    public void OriginalImageSizeHasNoPixelLimitAndOthersAreHundreds()
    {
        Assert.Null(ImageSizeEnum.Original.GetPixels());
        // Original gives null, meaning no cap, while Max400 gives the number 400.
        Assert.Equal(400, ImageSizeEnum.Max400.GetPixels());
    }

    [Fact]
    public void WorkingFolderIsCreatedAndRootedFolderIsKept()
    {
        var folder = FilePathUtils.GetAulaFolderFilePath(FilePathUtils.TempCachingFolder);
        Assert.True(Directory.Exists(folder));
        Assert.Equal(Path.Combine(folder, "a.jpg"), FilePathUtils.GetAulaFolderFilePath(FilePathUtils.TempCachingFolder, "a.jpg"));

        // A fresh GUID keeps the folder unique per run, and Directory.Delete below throws unless
        // the call created it, so this also proves rooted folders are created.
        var rooted = Path.Combine(Path.GetTempPath(), "media-tests-" + Guid.NewGuid().ToString("N"));
        Assert.Equal(rooted, FilePathUtils.GetAulaFolderFilePath(rooted));
        Directory.Delete(rooted);

        var unique = FilePathUtils.PrependGuidToFileName("a.pdf");
        Assert.EndsWith("_a.pdf", unique);
        // A second call with the same name must give a different result, so the prefix is new on
        // each call.
        Assert.NotEqual(unique, FilePathUtils.PrependGuidToFileName("a.pdf"));
    }

    [Fact]
    public void CloudProviderNamesMapBothWaysAndUnknownNamesAreUnknown()
    {
        Assert.Equal(CloudStorageService.OneDrive, CloudStorageServiceEnumHelpers.ToCloudStorageServiceEnum("OneDrive"));
        Assert.Equal(CloudStorageService.Unknown, CloudStorageServiceEnumHelpers.ToCloudStorageServiceEnum("Dropbox"));
        Assert.Equal("Google Drive", CloudStorageService.GoogleDrive.ToCloudStorageServiceString());
    }

    [Fact]
    public async Task AlbumMediasRemovedOffTheMainThreadBeforeItRunsAreTheOnesRemoved()
    {
        var medias = new MainThreadRangeObservableCollection<string>(new List<string> { "a", "b", "c" });
        using var busy = new ManualResetEventSlim();
        // The main thread is held on this wait, so both Remove calls below happen before any
        // main-thread work they queue; setting the event and then awaiting an empty main-thread
        // call lets that queued work finish before the check.
        MainThread.BeginInvokeOnMainThread(() => busy.Wait());
        medias.Remove("a");
        medias.Remove("b");
        busy.Set();
        await MainThread.InvokeOnMainThreadAsync(() => { });
        Assert.Equal(new[] { "c" }, medias);
    }
}
