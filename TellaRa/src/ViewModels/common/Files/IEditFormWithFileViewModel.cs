/*
 * Contracts for view models that hold attachments, and for edit forms that also hold files to
 * upload together with AttachmentInstProfileId.
 */
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.ViewModels.common.Files;

public interface IViewModelWithFile
{
    List<AulaFileResultViewModel> Attachments { get; }
}

/// <summary>
/// The generic constraint limits upload items to IMetaDataFileViewModel types.
/// </summary>
public interface IEditFormWithFileViewModel<TFileViewModel> : IViewModelWithFile where TFileViewModel : IMetaDataFileViewModel
{
    long AttachmentInstProfileId { get; }
    List<TFileViewModel> UploadFiles { get; }
}
