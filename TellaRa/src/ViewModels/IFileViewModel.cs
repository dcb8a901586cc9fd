/*
 * File view model with stream access by identifier, stream cleanup and file size in two forms.
 */
using System.IO;

namespace TellaRa.ViewModels;

public interface IFileViewModel : IMetaDataFileViewModel
{
    Stream GetStream(string identifier);

    void CleanUpStream();

    decimal FileSize { get; }

    ulong FileSizeInBytes { get; }
}
