/*
 * Wraps a file link for editing, built from a file picked in a cloud storage service or from a
 * remote link result. The cloud constructor copies the file's name, id and token and derives an
 * upload name. The remote constructor keeps the remote result and its name only.
 */
using TellaRa.CustomViews.RichEditor.File;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.ViewModels.CloudStorageIntegration;
using TellaRa.ViewModels.Files.AulaFileResult;
using I18NPortable;
using System;
using System.IO;

namespace TellaRa.ViewModels.Files;

public class AulaEditionLinkFileModel : IFileFromCloudServiceViewModel, IMetaDataFileViewModel, IFileAccessibilityViewModel
{
    public string Name { get; set; }
    /// <summary>
    /// Path.GetExtension returns the extension with its leading dot, or an empty string when the
    /// name has none.
    /// </summary>
    public string Extension => Path.GetExtension(Name);
        
    public string ExternalFileId { get; set; }

    public string AccessToken { get; set; }

    public bool IsSelected { get; set; }

    public string ValidNameToUpload { get; }

    public AulaEditionLinkFileModel()
    {
    }

    public AulaEditionLinkFileModel(CloudFileViewModel cloudFile, string service)
    {
        Name = cloudFile.FileName;
        ExternalFileId = cloudFile.FileId;
        AccessToken = cloudFile.AccessToken;
        Service = service;
        
        if (!string.IsNullOrEmpty(Name))
        {
            var dotIndex = Name.LastIndexOf('.');
            // A name with no dot, or with only a leading dot such as ".env", leaves
            // ValidNameToUpload null. The other two constructors also leave it null.
            if (dotIndex > 0)
            {
                // Removes every dot before the extension and keeps the extension. For example,
                // "my.report.v2.pdf" has its last dot at index 12, so "my.report.v2" becomes
                // "myreportv2" and the result is "myreportv2.pdf".
                ValidNameToUpload = Name[0..dotIndex].Replace(".", "") + Name[dotIndex..];
            }
        }
    }
    
    public AulaEditionLinkFileModel(AulaLinkFileResultViewModel remote)
    {
        RemoteFile = remote;
        Name = remote.Name;
    }
    
    public AulaLinkFileResultViewModel RemoteFile;

    public string Service { get; set; }

    public string AccessFileLabel => "ACCESS_LINK_TYPE".Translate() + " " + Name;
    public string AccessRemoveFileHint => "DELETE".Translate() + " " + Name;
    public string AccessRemoveFileLabel => "DELETE".Translate() + " " + "ACCESS_LINK_TYPE".Translate();
}
