using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Exceptions.API;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.common.Files;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.ViewModels;

public partial class ViewModelUtils
{
    /// <summary>
    /// Uploads the form's new files for the institution profile the form attaches them to, and
    /// gives the ids the request carries: the attachments kept, then the new ones.
    /// </summary>
    public async Task<long[]> UploadFilesV2<TFile>(IEditFormWithFileViewModel<TFile> viewModel, long? albumId = null,
        IUploadingFileProcessingDelegate processingDelegate = null) where TFile : IMetaDataFileViewModel
    {
        var institutionCode = ProfileManager.Instance.GetInstitutions()
            .FirstOrDefault(i => i.InstitutionProfileId == viewModel.AttachmentInstProfileId)?.InstitutionCode;
        var ids = await UploadFilesV2(viewModel.UploadFiles?.Cast<IMetaDataFileViewModel>().ToList(), viewModel.Attachments,
            viewModel.AttachmentInstProfileId, institutionCode, albumId, processingDelegate);
        return ids.ToArray();
    }

    /// <summary>
    /// A failed or cancelled upload throws PushAttachmentException, so nothing is sent with
    /// attachments missing.
    /// </summary>
    public async Task<List<long>> UploadFilesV2(List<IMetaDataFileViewModel> files, List<AulaFileResultViewModel> attachments,
        long ownerInstitutionProfileId, string institutionCode, long? albumId = null,
        IUploadingFileProcessingDelegate processingDelegate = null)
    {
        var result = await new FileServiceManager().UploadFilesToAula(files, institutionCode, ownerInstitutionProfileId, albumId,
            uploadingProcessDelegate: processingDelegate);
        if (!result.Success)
        {
            throw new PushAttachmentException("Uploading the attachments failed");
        }

        return (attachments ?? new List<AulaFileResultViewModel>()).Select(a => a.Id)
            .Concat(result.MediaIds).Concat(result.FileIds).Concat(result.LinkIds).Concat(result.DocumentIds)
            .ToList();
    }
}
