using System;
using TellaRa.Enums.File;
using TellaRa.Utils;

namespace TellaRa.Models.Search;

/// <summary>
/// Represents a document of type <see cref="TellaRa.Enums.Search.SearchResultItemType.CommonFile"/>
/// The visibility is defined by the Groups
/// </summary>
public class SearchResultCommonFile : SearchResultItem
{
    /// <summary>
    /// The file is located by FileKey and FileBucket. ScanningStatus carries the state of the file
    /// scan.
    /// </summary>
    public string Title { get; set; }
    public DateTime Created { get; set; }
    public string FileKey { get; set; }
    public string FileBucket { get; set; }
    public string Url { get; set; }
    public string FileName { get; set; }
    public FileScanningStatus ScanningStatus { get; set; }
}
