/*
 * View model for one gallery album. It is built either empty, for a new album whose institution
 * defaults from the top bar, or from an AlbumDto. Title and Institution carry Required validation
 * attributes with message keys, and a ControlValidationManager instance is kept alongside.
 * Assigning Institution broadcasts the institution code, so constructing an album already sends
 * that message. The display properties combine creator, creation date and notifications into
 * labels, avatar and badge values; the JsonIgnore members stay out of JSON serialization.
 */
using TellaRa.Enums;
using TellaRa.Plugins.ControlValidationManager;
using ControlValidationManager = TellaRa.Plugins.ControlValidationManager;
using NotificationAreaViewModels = TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.Models.Gallery;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Message;
using JsonIgnore = Newtonsoft.Json.JsonIgnoreAttribute;

namespace TellaRa.ViewModels.Gallery;

public class AlbumViewModel : BaseViewModel, IViewModelValidation
{
    InstitutionViewModel _institution;

    /// <summary>
    /// A null Id marks an album that has not been saved yet; AllowToEditMetadata relies on this.
    /// </summary>
    public long? Id { get; set; }

    [Utils.ValidationPattern.Attributes.Required(ErrorMessageKey = "GALLERY_ALBUM_TITLE_MISSING")]
    public string Title { get; set; }

    public AlbumCreatorDto Creator { get; set; }
    public DateTime CreationDate { get; set; }
    public int TotalSize { get; set; }
    public int Size { get; set; }
    public int From { get; set; }
    public string Description { get; set; }

    [Utils.ValidationPattern.Attributes.Required(ErrorMessageKey = "CALENDAR_ALERT_CHOOSE_INSTITUTION")]
    public InstitutionViewModel Institution
    {
        get => _institution;
        set
        {
            _institution = value;
            // Every non-null assignment broadcasts the institution code, including the ones made in the
            // constructors; assigning null broadcasts nothing.
            if (value != null)
                InstitutionMessagingCenter.NotifyInstitutionChanged(this, value.InstitutionCode);
        }
    }

    public bool ShouldHideInfoTitle => string.IsNullOrEmpty(Description);

    [JsonIgnore]
    public bool HasBadge => Notifications != null && Notifications.Any(); 

    /// <summary>
    /// Unlike HasBadge, which is true for any notification, this counts only notifications whose
    /// AlbumId matches. When Id is null it compares against 0.
    /// </summary>
    [JsonIgnore]
    public int BadgeCount =>
       Notifications == null
           ? 0
           : Notifications.Count(x => x.AlbumId == Id.GetValueOrDefault());

    [JsonIgnore]
    public static string ExclamationMarkText => "!";

    public List<NotificationAreaViewModels.NotificationGalleryViewModel> Notifications { get; internal set; }

    public List<NotificationAreaViewModels.NotificationGalleryViewModel> DeleteNotifications{ get; internal set; }

    [JsonIgnore]
    public static string AccessNotification = MobileString.ACCESS_NOTIFICATION;
    
    [JsonIgnore]
    public static string AccessNotifications = MobileString.ACCESS_NOTIFICATIONS;
    
    [JsonIgnore]
    public static string AccessAlbum = MobileString.ACCESS_ALBUM;

    public bool CurrentUserCanEdit { get; set; }
    public bool CurrentUserCanDelete { get; set; }
    public bool CurrentUserCanAddMedia { get; set; }

    public List<Models.Common.Api.Files.Result.ShareWithGroupDto> SharedGroups { get; set; } = new List<Models.Common.Api.Files.Result.ShareWithGroupDto>();

    public List<string> ThumbnailsUrls { get; set; } = new List<string>();

    public AlbumViewModel()
    {
        Institution = TopBarUtils.DefaultInstitutionBasedOnTopBar();
    }

    public AlbumViewModel(AlbumDto result)
    {
        Id = result.Id;
        // When the DTO's Title is null or empty, Name is used instead.
        Title = !string.IsNullOrEmpty(result.Title) ? result.Title : result.Name;
        Creator = result.Creator;
        CreationDate = result.CreationDate;
        TotalSize = result.TotalSize;
        Size = result.Size;
        From = result.From;
        Description = result.Description;
        // Null lists from the DTO become empty lists, so callers can enumerate them without null
        // checks.
        SharedGroups = result.SharedWithGroups ?? new List<Models.Common.Api.Files.Result.ShareWithGroupDto>();
        ThumbnailsUrls = result.ThumbnailsUrls ?? new List<string>();
        CurrentUserCanEdit = result.CurrentUserCanEdit;
        CurrentUserCanDelete = result.CurrentUserCanDelete;
        CurrentUserCanAddMedia = result.CurrentUserCanAddMedia;
        var institutionsViewModels = Utils.GetInstitutionViewModelsForLoggedInUser();
        // The creator's institution is chosen when the logged-in user belongs to it; otherwise the
        // user's first institution is used. If the user has no institutions, this is null and
        // validation reports the missing institution.
        Institution = result.Creator != null &&
                      institutionsViewModels.Any(x => x.InstitutionCode == Creator.InstitutionCode)
            ? Utils.GetInstitutionViewModelsForLoggedInUser().FirstOrDefault(x => x.InstitutionCode == Creator.InstitutionCode)
            : Utils.GetInstitutionViewModelsForLoggedInUser().FirstOrDefault();
    }

    /// <summary>
    /// After this call, HasBadge is false and BadgeCount is 0.
    /// </summary>
    public void ResetNotifications()
    {
        Notifications = new List<NotificationAreaViewModels.NotificationGalleryViewModel>();
    }

    /// <summary>
    /// Hash of the editable fields taken when the album was loaded; the mapper leaves it alone.
    /// </summary>
    [JsonIgnore]
    public int? ModelState { get; set; }

    [JsonIgnore]
    public ControlValidationManager.ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager.ControlValidationManager();

    /// <summary>
    /// New albums are editable by anyone; saved albums only when the server granted
    /// CurrentUserCanEdit.
    /// </summary>
    public bool AllowToEditMetadata => !Id.HasValue || CurrentUserCanEdit;

    [JsonIgnore]
    public bool ShouldHideCreationLabel => string.IsNullOrEmpty(CreationInfoString);

    [JsonIgnore]
    public ImageViewModel CreatorAvatar
    {
        get
        {
            var result = new ImageViewModel();

            // Without a creator, the avatar comes from the logged-in profile's institution
            // profile, and the empty ImageViewModel above is discarded.
            if (Creator == null)
                return new ImageViewModel(ProfileManager.Instance.Profile.InstitutionProfile);

            result.InitUser(Creator.ProfileId, Creator.PortalRole, Creator.Name, Creator.ShortName, Creator.ProfilePicture, Creator.Id);
            return result;
        }
    }

    [JsonIgnore]
    public string CreationInfoString
    {
        get
        {
            // Three cases follow. With a creator and a date the result is "Name - date". With a
            // creator but no date it is "Name " with a trailing space. With no creator it is the
            // date string alone, which may be null.
            var createdText = new ProfileRecipientViewModel(entityName: Creator?.Name, metadata: Creator?.Metadata);

            if (Creator != null && CreationDateTimeString == null)
            {
                return createdText.DisplayName + " ";
            }
            else if (Creator != null && CreationDateTimeString != null)
            {
                return createdText.DisplayName + " - " + CreationDateTimeString;
            }
            else
            {
                return CreationDateTimeString;
            }
        }
    }

    [JsonIgnore]
    public string CreationDateTimeString
    {
        get
        {
            // Any formatting exception becomes null, which selects the name-only branch of
            // CreationInfoString.
            try
            {
                return DateUtils.GetFullDateIncludingWeekName(CreationDate);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

public static class AlbumViewModelHelper
{
    /// <summary>
    /// Compares the creator's profile id with the logged-in profile's id.
    /// </summary>
    public static bool IsCreator(this AlbumViewModel self) => self.Creator?.ProfileId == ProfileManager.Instance.ProfileId;
}
