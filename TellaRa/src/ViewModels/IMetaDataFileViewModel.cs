/*
 * Basic file metadata: name, upload name, extension and selection flag.
 */
namespace TellaRa.ViewModels;

public interface IMetaDataFileViewModel
{
    string Name { get; }
    string ValidNameToUpload { get; }
    string Extension { get; }
    bool IsSelected { get; set; }
}
