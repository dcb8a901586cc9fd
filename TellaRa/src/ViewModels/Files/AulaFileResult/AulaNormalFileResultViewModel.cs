/*
 * Presents a plain, non-media file whose availability and labels depend on its virus scanning
 * status. The constructor copies the file details from the DTO's File. The overridden properties
 * map the stored scanning status through AttachmentDomainService, and the text methods return
 * generic file messages.
 */
namespace TellaRa.ViewModels.Files.AulaFileResult;

using I18NPortable;
using TellaRa.DomainService.Attachment;
using TellaRa.Enums;
using TellaRa.Enums.File;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Result;

public class AulaNormalFileResultViewModel : AulaFileResultViewModel
{
    public AulaNormalFileResultViewModel(AulaFileResultDto dto)
        : base(dto)
    {
        // dto.File must be present; every assignment here reads from it, so a null File throws.
        Name = dto.File.Name;
        Url = dto.File.Url;
        Bucket = dto.File.Bucket;
        Key = dto.File.Key;
        CreationDate = dto.File.Created;
        ScanningStatus = dto.File.ScanningStatus;
    }

    /// <summary>
    /// Fixed at construction, so the scan-based properties cannot change during the instance's
    /// lifetime.
    /// </summary>
    private FileScanningStatus ScanningStatus { get; }

    /// <inheritdoc cref="AulaFileResultViewModel.IsEnabledBasedOnScanStatus"/>
    public override bool IsEnabledBasedOnScanStatus => AttachmentDomainService
        .IsScanningStatusAvailableOrBypassed(ScanningStatus);

    /// <inheritdoc cref="AulaFileResultViewModel.ShouldShowScanningProcessingSection"/>
    public override bool ShouldShowScanningProcessingSection => AttachmentDomainService
        .IsScanningStatusProcessing(ScanningStatus);

    /// <inheritdoc cref="AulaFileResultViewModel.ShouldShowScanningBlockedSection"/>
    public override bool ShouldShowScanningBlockedSection => AttachmentDomainService
        .IsScanningStatusBlocked(ScanningStatus);

    /// <summary>
    /// Download needs both an Available status and a scan result that is available or bypassed.
    /// </summary>
    public bool IsAvailableForDownload => Status == FileStatusEnum.Available && IsEnabledBasedOnScanStatus;

    protected override string AccessFileType => I18NPortable.Extensions.Translate("ACCESS_FILE_TYPE");

    /// <inheritdoc cref="AulaFileResultViewModel.GetScanningBlockedText"/>
    public override string GetScanningBlockedText(bool isShortForm = true)
    {
        if (!ShouldShowScanningBlockedSection)
        {
            return string.Empty;
        }

        // Both forms ignore the file type, unlike the per-type texts used for media.
        return isShortForm
            ? "REJECTED_BY_SCAN_SHORT_TEXT".Translate()
            : "FILE_REJECTED_BY_SCANNING_FULL_TEXT".Translate();
    }

    /// <inheritdoc cref="AulaFileResultViewModel.GetScanningProcessingText"/>
    public override string GetScanningProcessingText(bool isShortForm = true)
    {
        if (!ShouldShowScanningProcessingSection)
        {
            return string.Empty;
        }

        return isShortForm
            ? "FILE_IS_BEING_PROCESSED_SHORT_TEXT".Translate()
            : "FILE_IS_BEING_PROCESSED_FULL_TEXT".Translate();
    }
}
