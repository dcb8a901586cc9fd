/*
 * Wraps a media item under edit that comes from a local file (PhysicalFileViewModel) or from a
 * remote server result (RemoteFileViewModel). Title, description, media type and tags are read
 * from and written to whichever source is set, and the local file wins when both are set. Scanning
 * status, duration, "new" and tag permissions come only from the remote result, with fixed
 * defaults when it is absent. The accessibility labels combine the translated media type with the
 * local file name or the remote access label.
 */
using TellaRa.CustomViews.RichEditor.File;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.Interfaces.ScanningStatus;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;
using I18NPortable;
using System;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Files;

public class AulaEditionMediaFileViewModel : IFileAccessibilityViewModel, ICanShowScanningStatus, IHasTagPermission
{
    public AulaMediaResultViewModel RemoteFileViewModel;
    public IMediaFileViewModel PhysicalFileViewModel;

    public static string AccessDeleteImageText =>
        "ACCESS_DELETE_MEDIA_LABEL".Translate();

    public static string ACCESS_HINT_TAP_TO_EDIT_DETAILS_ABOUT_MEDIA =>
        "ACCESS_GALLERY_TAP_TO_EDIT_DETAILS".Translate();

    public AulaEditionMediaFileViewModel()
    {
        this.RecipientsTaggedList = new List<ProfileRecipientViewModel>();
    }

    public AulaEditionMediaFileViewModel(AulaMediaResultViewModel fileResultDto)
    {
        this.RemoteFileViewModel = fileResultDto;
        this.RecipientsTaggedList = fileResultDto.Tags;
    }
    
    public bool ShouldShowScanningProcessingSection => RemoteFileViewModel?.ShouldShowScanningProcessingSection ?? false;
    public bool ShouldShowScanningBlockedSection => RemoteFileViewModel?.ShouldShowScanningBlockedSection ?? false;
    /// <summary>
    /// Defaults to true when there is no remote result, so local files that were never scanned stay
    /// enabled.
    /// </summary>
    public bool IsEnabledBasedOnScanStatus => RemoteFileViewModel?.IsEnabledBasedOnScanStatus ?? true;

    public string GetScanningBlockedText(bool isShortForm = true)
    {
        return RemoteFileViewModel?.GetScanningBlockedText(isShortForm) ?? string.Empty;
    }
    public string GetScanningProcessingText(bool isShortForm = true)
    {
        return RemoteFileViewModel?.GetScanningProcessingText(isShortForm) ?? string.Empty;
    }

    public bool IsNewMedia => RemoteFileViewModel?.IsNewMedia ?? false;

    /// <summary>
    /// Only a local file can be rotated. A remote-only item always reports false.
    /// </summary>
    public bool CanRotate => PhysicalFileViewModel != null && FileManager.Instance.CanRotate(PhysicalFileViewModel);
    
    public AulaEditionMediaFileViewModel(IMediaFileViewModel fileViewModel)
    {
        // When null is passed, both sources stay null. Title and Description then have no backing
        // object.
        if (fileViewModel != null)
        {
            this.PhysicalFileViewModel = fileViewModel;
            // This goes through the RecipientsTaggedList setter and writes into the local file. A
            // null tag list on the file becomes an empty list.
            this.RecipientsTaggedList = fileViewModel.RecipientTaggeds ?? new List<ProfileRecipientViewModel>();
        }
    }
    
    public bool ShouldShowMediaDuration
    {
        get
        {
            // MediaType is tested bit by bit, so a value with the Video or Sound flag counts. This
            // reads RemoteFileViewModel without a null check, so the item must have a remote
            // result.
            var isValidMediaType = (this.RemoteFileViewModel.MediaType & MediaTypeEnum.Video) > 0 || (this.RemoteFileViewModel.MediaType & MediaTypeEnum.Sound) > 0;
            return this.RemoteFileViewModel.Duration.HasValue && isValidMediaType;
        }
    }

    public string DurationTimeString
    {
        get
        {
            if (ShouldShowMediaDuration == false ||
                this.RemoteFileViewModel.Duration.HasValue == false)
            {
                return string.Empty;
            }
            
            // Duration is taken as seconds. For example, 95 becomes a TimeSpan of 1 minute 35
            // seconds, which ToDurationFormat then formats.
            return TimeSpan.FromSeconds(this.RemoteFileViewModel.Duration.GetValueOrDefault()).ToDurationFormat();
        }
    }
    
    public bool IsSelected { get; set; } 
    
    
    /// <summary>
    /// Tags live on the source object, not on this wrapper. Reads and writes go to the local file
    /// first, then to the remote result. With neither source, reads return null and writes are
    /// dropped.
    /// </summary>
    public List<ProfileRecipientViewModel> RecipientsTaggedList
    {
        get
        {
            if (PhysicalFileViewModel != null)
            {
                return PhysicalFileViewModel.RecipientTaggeds;
            }
            else if (RemoteFileViewModel != null)
            {
                return RemoteFileViewModel.Tags;
            }

            return null;
        }
        set
        {
            if (PhysicalFileViewModel != null)
            {
                PhysicalFileViewModel.RecipientTaggeds = value;
            }
            else if (RemoteFileViewModel != null)
            {
                RemoteFileViewModel.Tags = value;
            }
        }
    }
    
    public string Title
    {
        // The getter falls back to the remote result without a null check, so at least one source
        // must be set. Description works the same way.
        get => PhysicalFileViewModel == null ? RemoteFileViewModel.Title : PhysicalFileViewModel.Title;
        set
        {
            if (PhysicalFileViewModel != null)
            {
                PhysicalFileViewModel.Title = value;
            }
            else
            {
                RemoteFileViewModel.Title = value;
            }
        }
    }

    /// <summary>
    /// A local file uses its file name. A remote item uses its access label, and the result is
    /// empty when neither source is set.
    /// </summary>
    public string AccessTitle => PhysicalFileViewModel != null
        ? PhysicalFileViewModel.Name
        : RemoteFileViewModel?.GetAccessLabel() ?? string.Empty;
    
    public string Description
    {
        get => PhysicalFileViewModel == null ? RemoteFileViewModel.Description : PhysicalFileViewModel.Description;
        set
        {
            if (PhysicalFileViewModel != null)
            {
                PhysicalFileViewModel.Description = value;
            }
            else
            {
                RemoteFileViewModel.Description = value;
            }
        }
    }

    public MediaTypeEnum MediaTypeEnum
    {
        // Unlike Title and Description, the getter tolerates a missing remote result and returns
        // Unknown.
        get => PhysicalFileViewModel == null ? RemoteFileViewModel?.MediaType ?? MediaTypeEnum.Unknown : PhysicalFileViewModel.MediaTypeEnum;
        set
        {
            if (PhysicalFileViewModel != null)
            {
                PhysicalFileViewModel.MediaTypeEnum = value;
            }
            else
            {
                RemoteFileViewModel.MediaType = value;
            }
        }
    }

    public string AcesssHintOnImageTap => this.Title + ". " + "ACCESS_GALLERY_TAP_IMAGE_HINT".Translate();

    #region IFileAccessibilityViewModel

    /// <summary>
    /// The remote access label takes priority. Otherwise the label is the media type's access
    /// string plus AccessTitle.
    /// </summary>
    public string AccessFileLabel => RemoteFileViewModel?.GetAccessLabel() ?? (MediaTypeEnum.ToAccessString() + " " + AccessTitle);
    public string AccessRemoveFileHint => "DELETE".Translate() + " " + AccessTitle;
    public string AccessRemoveFileLabel => "DELETE".Translate() + " " + MediaTypeEnum.ToAccessString();

    #endregion
    
    /// <summary>
    /// Local files have no creator restrictions, so tag editing is allowed when there is no remote
    /// result.
    /// </summary>
    public bool CurrentUserCanEditTags => RemoteFileViewModel?.CurrentUserCanEditTags ?? true;
}
