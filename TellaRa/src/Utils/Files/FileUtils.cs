/*
 * Splits attachment collections into normal files, media, secure documents and links, tests file
 * name extensions, and deletes temporary folders. The filters come in two families: one for file
 * result view models and one for metadata file view models. Most filters return an empty list on
 * null input instead of throwing. Cleanup resolves each folder through FilePathUtils, removes its
 * files from the image caching queue, then deletes the folder recursively and ignores any failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaRa.Plugins.ImageCachingManager;
using TellaRa.SQLiteData.Managers;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Files;
using TellaRa.Services.Singleton;
using CommonServiceLocator;

namespace TellaRa.Utils.Files;

public static class FileUtils
{
    /// <summary>
    /// Removes media results and turns the rest into a list, so the filter is not run again on each
    /// enumeration.
    /// </summary>
    public static IEnumerable<AulaFileResultViewModel> StripMediaFiles(
        this IEnumerable<AulaFileResultViewModel> files)
    {
        return files == null
            ? new List<AulaFileResultViewModel>()
            : files
                .Where(f => !(f is AulaMediaResultViewModel))
                .ToList();
    }

    /// <summary>
    /// The order is normal files, then document links, then links sorted by name. Items of any
    /// other type, media included, are dropped. Null input throws.
    /// </summary>
    public static IEnumerable<AulaFileResultViewModel> OrderLinks(this IEnumerable<AulaFileResultViewModel> files)
    {
        var normalFiles = files.OfType<AulaNormalFileResultViewModel>().Cast<AulaFileResultViewModel>();
        var documentLinks = files.OfType<AulaDocumentLinkResultViewModel>().Cast<AulaFileResultViewModel>();
        var links = files.OfType<AulaLinkFileResultViewModel>().Cast<AulaFileResultViewModel>().OrderBy(x => x.Name);

        return normalFiles.Concat(documentLinks).Concat(links);
    }

    /// <summary>
    /// Sorting on a bool puts false first, so ready media come before media that are still
    /// converting or blocked by scan status. The sort is stable, so for example [processing A,
    /// ready B] becomes [B, A].
    /// </summary>
    public static IEnumerable<AulaMediaResultViewModel> GetMediaFiles(IEnumerable<AulaFileResultViewModel> files)
    {
        return files == null
            ? new List<AulaMediaResultViewModel>()
            : files.OfType<AulaMediaResultViewModel>()
                .OrderBy(file => file.IsVideoConversionProcessing || !file.IsEnabledBasedOnScanStatus);
    }

    /// <summary>
    /// Keeps only IFileViewModel entries that are not secure documents and whose extension
    /// FileManager does not count as a media format.
    /// </summary>
    public static IEnumerable<IMetaDataFileViewModel> StripMediaFiles(IEnumerable<IMetaDataFileViewModel> files)
    {
        return files == null
            ? new List<IMetaDataFileViewModel>()
            : files
                .Where(x => x is IFileViewModel &&
                            !(x is AttachedSecureDocumentFileViewModel) &&
                            !FileManager.Instance.CheckIfFileIsMediaFormats(x.Extension));
    }

    public static IEnumerable<IMetaDataFileViewModel> GetSecureDocument(IEnumerable<IMetaDataFileViewModel> files)
    {
        return files == null
            ? new List<IMetaDataFileViewModel>()
            : files.OfType<AttachedSecureDocumentFileViewModel>();
    }

    /// <summary>
    /// An item needs both the IMediaFileViewModel type and a media-format extension; either one
    /// alone is not enough.
    /// </summary>
    public static IEnumerable<IMetaDataFileViewModel> GetMediaFiles(IEnumerable<IMetaDataFileViewModel> files)
    {
        return files == null
            ? new List<IMetaDataFileViewModel>()
            : files
                .Where(x => x is IMediaFileViewModel && FileManager.Instance.CheckIfFileIsMediaFormats(x.Extension));
    }

    public static IEnumerable<AulaEditionLinkFileModel> GetLinks(IEnumerable<IMetaDataFileViewModel> links)
    {
        return links == null
            ? new List<AulaEditionLinkFileModel>()
            : links.OfType<AulaEditionLinkFileModel>();
    }

    public static bool CheckIfFileExtensionIsOdt(string fileName)
    {
        return CheckExtensionForFileName(fileName, "odt");
    }

    public static bool CheckIfFileExtensionIsDocx(string fileName)
    {
        return CheckExtensionForFileName(fileName, "docx", "doc");
    }

    public static bool CheckIfFileExtensionIsPdf(string fileName)
    {
        return CheckExtensionForFileName(fileName, "pdf");
    }

    /// <summary>
    /// Compares the lower-cased extension from GetExtension with each candidate after adding a
    /// leading dot. For example, "Report.PDF" gives ".pdf", which matches "pdf". Candidates are not
    /// lower-cased, so they must be given in lower case and must not be empty.
    /// </summary>
    public static bool CheckExtensionForFileName(string fileName, params string[] extensionsToCheck)
    {
        var extension = GetExtension(fileName);
        foreach (var ext in extensionsToCheck)
        {
            var extToCheck = ext;
            if (extToCheck[0] != '.')
            {
                extToCheck = "." + extToCheck;
            }
            if (extToCheck == extension)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Takes everything from the last dot onward and lower-cases it. For example, "a.tar.gz" gives
    /// ".gz", and a name with no dot gives an empty string.
    /// </summary>
    public static string GetExtension(string fileName)
    {
        var lastIndex = fileName.LastIndexOf(".", StringComparison.Ordinal);
        if (lastIndex == -1)
        {
            return string.Empty;
        }

        return fileName.Substring(lastIndex).ToLower();
    }

    public static void CleanUpDirectories(params string[] dirPaths)
    {
        CollectionUtils.ForEach(dirPaths, dir =>
        {
            // Each name is turned into a full path through FilePathUtils before the existence
            // check.
            var directoryInfo = new DirectoryInfo(FilePathUtils.GetAulaFolderFilePath(dir));
            if (directoryInfo.Exists)
            {
                try
                {
                    // Files are taken off the image caching queue before the folder is deleted, so
                    // no queued entry points to a removed file.
                    CollectionUtils.ForEach(directoryInfo.EnumerateFiles(), file =>
                    {
                        ServiceLocator.Current.GetInstance<ImageCachingManager>().RemoveFromQueue(file.FullName);
                    });

                    // Deletes the folder recursively. Any exception from enumeration or deletion
                    // is swallowed, and the next folder is tried.
                    directoryInfo.Delete(true);
                }
                catch (Exception)
                {
                }
            }
        });
    }

    /// <summary>
    /// Clears the cached image records in SQLite, then deletes the temp picture, cloud and
    /// documents image folders. CleanUpTempPicturesDirectories already reaches the documents image
    /// folder, so the later call usually finds it gone.
    /// </summary>
    public static void CleanUpTempPicturesAndDocuments()
    {
        ServiceLocator.Current.GetInstance<SQLiteImageCachingManager>().DeleteAll();
        CleanUpTempPicturesDirectories();
        CleanUpTempFilesInDocumentsCloudDataDirectories();
        CleanUpTempFilesInDocumentsImagesDirectories();
    }

    public static void CleanUpTempPicturesDirectories()
    {
        CleanUpDirectories(FilePathUtils.TempPictureFolder);
        CleanUpTempFilesInDocumentsImagesDirectories();
    }

    static void CleanUpTempFilesInDocumentsImagesDirectories()
    {
        // The path is the user's Documents special folder plus a tempImages subfolder, then passed
        // through FilePathUtils like the other folders.
        CleanUpDirectories(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/tempImages");
    }

    public static void CleanUpTempFilesInDocumentsCloudDataDirectories()
    {
        CleanUpDirectories(FilePathUtils.TempCloudPictureFolder);
    }
}
