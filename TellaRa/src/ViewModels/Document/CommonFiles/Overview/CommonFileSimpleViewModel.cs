/*
 * Wraps one common file record for a list row, deriving its date, institution and title strings
 * and deciding whether the row is enabled, hidden as scan-blocked, or badged. Notifications is
 * assigned from outside after construction, so HasBadge stays false until then.
 */
using TellaRa.DomainService.Attachment;
using TellaRa.Enums.File;
using TellaRa.Interfaces.ScanningStatus;
using TellaRa.Models.Document;
using TellaRa.Utils;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels.Document.CommonFiles.Overview
{
    public class CommonFileSimpleViewModel: ICanShowScanningStatusAvailable, ICanDisplayScanningBlocked
    {
        public List<NotificationDocumentViewModel> Notifications;
        public CommonFileSimpleViewModel(CommonFileDto dto)
        {
            CommonFileDto = dto;
        }
        public CommonFileDto CommonFileDto { get; set; }
        /// <summary>
        /// Reads Attachment and File without null checks, so it is only evaluated after HasFile has
        /// confirmed a file exists.
        /// </summary>
        private FileScanningStatus ScanningStatus => CommonFileDto.Attachment.File.ScanningStatus;
        public string UpdatedString => DateUtils.GetFullDateIncludingWeekName(CommonFileDto.Created);
        public string InstitutionString => CommonFileDto.Institution?.Name;
        public string TitleString => GetTrueTitle();
        public bool HasFile => CommonFileDto?.Attachment?.File != null;
        public static string UpdatedAtTitleLabel => "DOCUMENTS_SHARED_OVERVIEW_TABLE_EDITED".Translate();
        public static string NEW_TEXT => "NEW".Translate();
        public static string AccessDownloadFile => "ACCESS_DOWNLOAD_FILE".Translate();
        public bool HasBadge => Notifications != null && Notifications.Any();


        private string GetTrueTitle()
        {
            // Data policy files get the translated data policy text appended in parentheses, so a
            // title T becomes "T (text)"; other titles are returned unchanged.
            return CommonFileDto.Title + (CommonFileDto.IsDataPolicy ? $" ({"DOCUMENTS_DATA_POLICY".Translate()})" : "");
        }

        /// <summary>
        /// A row without an attached file is never enabled, whatever the scanning state.
        /// </summary>
        public bool IsEnabledBasedOnScanStatus => HasFile && AttachmentDomainService.IsScanningStatusAvailableOrBypassed(ScanningStatus);
        public bool ShouldShowScanningBlockedSection => HasFile && AttachmentDomainService.IsScanningStatusBlocked(CommonFileDto.Attachment.File.ScanningStatus);
    }
}
