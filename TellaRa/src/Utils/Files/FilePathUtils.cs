using System;
using System.IO;

namespace TellaRa.Utils.Files;

/// <summary>
/// The app's working folders for downloaded, picked and cached files. They lie in the user's
/// documents folder (the temp folder where there is none) and are created on first use.
/// </summary>
public static class FilePathUtils
{
    /// <summary>
    /// Full paths, so they can be used as they are or handed to GetAulaFolderFilePath.
    /// </summary>
    public static readonly string TempPictureFolder = Path.Combine(RootFolder, "tempPictures");
    public static readonly string TempCloudPictureFolder = Path.Combine(RootFolder, "tempCloudPictures");
    public static readonly string TempCachingFolder = Path.Combine(RootFolder, "tempCaching");

    private static string RootFolder
    {
        get
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return string.IsNullOrEmpty(documents) ? Path.GetTempPath() : documents;
        }
    }

    /// <summary>
    /// The full path of a working folder, created if missing; a name is taken inside the root
    /// folder and a rooted path is kept as it is. With a file name, the path of that file in the folder is returned.
    /// </summary>
    public static string GetAulaFolderFilePath(string folderName, string fileName = null)
    {
        var folderPath = Path.Combine(RootFolder, folderName ?? string.Empty);
        Directory.CreateDirectory(folderPath);
        return string.IsNullOrEmpty(fileName) ? folderPath : Path.Combine(folderPath, fileName);
    }

    /// <summary>
    /// Makes a file name unique by putting a new GUID in front of it, so "a.pdf" becomes
    /// "&lt;guid&gt;_a.pdf".
    /// </summary>
    public static string PrependGuidToFileName(string fileName)
    {
        return $"{Guid.NewGuid():N}_{fileName}";
    }
}
