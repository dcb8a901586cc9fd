/*
 * Builds the avatar model a view draws for a person, institution, group or shared resource: either
 * a profile picture with initials beside it, initials alone, or a raw image object. Each
 * constructor maps its source record onto InitUser or InitInitials, which set Type, Initials,
 * AccessName and InitialColorType together and return the same instance so calls can be chained.
 * The scanning properties read the status of UrlProvider and decide whether a processing or
 * blocked overlay shows and what text it carries. EnableScanningStatusOverlay gates every one of
 * those properties.
 */
using System;
using TellaRa.DomainService.Attachment;
using TellaRa.DTOs;
using System.Runtime.CompilerServices;
using TellaRa.DataManager;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums;
using TellaRa.Enums.File;
using TellaRa.Interfaces;
using TellaRa.Interfaces.ScanningStatus;
using TellaRa.Mapper;
using I18NPortable;
using TellaRa.Models.Common.Api;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.ProfileModels.StubbedUsers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.Resource;
using TellaRa.Views.ImageAbbreviation;

namespace TellaRa.ViewModels;

public class ImageViewModel : ICanShowScanningStatus
{
    public BorderStyle BorderStyle { get; set; } = BorderStyle.None;
    /// <summary>
    /// When false, both section flags are false and IsEnabledBasedOnScanStatus is true, so no
    /// overlay shows whatever the status.
    /// </summary>
    public bool EnableScanningStatusOverlay { get; init; } = true;

    public ImageViewModel()
    {
    }

    public object ImageObj { get; set; }

    public long? ProfileId { get; set; }
    public long? InstitutionProfileId { get; set; }
    public string Initials { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Image is the first member and so the default, which Type keeps when no Init method runs.
    /// </summary>
    public enum ImageTypeEnum
    {
        Image,
        Profile,
        Initial
    } 
    
    public enum InitialColorTypeEnum
    {
        MediumBaseBackground,
        DarkAlternativeOnMedium,
        DarkAlternativeOnDarkest,
        DarkBaseBackground,
        DarkAlternativeBackground,
        DarkOnWhite,
        DarkOnTransparent
    }

    public ImageTypeEnum Type { get; set; }
    public InitialColorTypeEnum InitialColorType { get; set; }
    public BackgroundStyle BackgroundStyle { get; set; }
    public string AccessName { get; set; }
    public IHasUrl UrlProvider { get; set; }
    /// <summary>
    /// Only a ProfilePictureDto carries a status; any other provider, or none, reads as Available.
    /// </summary>
    private FileScanningStatus ScanningStatus => (UrlProvider as ProfilePictureDto)?.ScanningStatus ?? FileScanningStatus.Available;
    public ThumbnailSizeEnum ThumbnailSize { get; set; }

    public bool ShouldShowScanningBlockedSection =>
        EnableScanningStatusOverlay && AttachmentDomainService.IsScanningStatusBlocked(ScanningStatus);

    public bool ShouldShowScanningProcessingSection =>
        EnableScanningStatusOverlay && AttachmentDomainService.IsScanningStatusProcessing(ScanningStatus);

    public bool IsEnabledBasedOnScanStatus =>
        !EnableScanningStatusOverlay || AttachmentDomainService.IsScanningStatusAvailableOrBypassed(ScanningStatus);

    public bool ShouldShowOverlay => EnableScanningStatusOverlay && ! IsEnabledBasedOnScanStatus;

    public string OverlayText
    {
        get
        {
            // Small thumbnails get no text even while the overlay shows; processing is checked
            // before blocked, so its text wins if both hold.
            if (IsSmallProfilePicture)
            {
                return string.Empty;
            }

            if (ShouldShowScanningProcessingSection)
            {
                return GetScanningProcessingText(false);
            }
            

            if (ShouldShowScanningBlockedSection)
            {
                return GetScanningBlockedText(false);
            }

            return string.Empty;
        }
    }

    public bool IsSmallProfilePicture => AttachmentDomainService.IsSmallThumbnailSize(ThumbnailSize);

    public ImageViewModel(ProfileApiDto profileApiDto)
    {
        // No short name is passed here, so the initials always come from FullName.
        InitUser(profileApiDto.ProfileId, AutoMapperConfig.AulaMapper.Map<PortalRole>(profileApiDto.Role),
            profileApiDto.FullName, urlProvider: null, institutionProfileId: profileApiDto.InstitutionProfileId);
    }

    public ImageViewModel(string name)
    {
        InitInitials(name, InitialColorTypeEnum.MediumBaseBackground);
    }

    public ImageViewModel(InstitutionProfileBase instProfile)
    {
        if (instProfile != null)
        {
            InitUser(instProfile.ProfileId, AutoMapperConfig.AulaMapper.Map<PortalRole>(instProfile.PortalRoleEnum),
                instProfile.FullName, instProfile.ShortName, instProfile.ProfilePicture,
                instProfile.InstitutionProfileId);
        }
        else
        {
            InitInitials("?");
        }
    }

    public ImageViewModel(ParentDailyOverviewInstitutionProfileDto childProfile)
    {
        if (childProfile != null)
        {
            InitUser(childProfile.ProfileId, AutoMapperConfig.AulaMapper.Map<PortalRole>(childProfile.InstitutionRole),
                childProfile.Name, childProfile.ShortName, childProfile.ProfilePicture,
                childProfile.Id);
        }
        else
        {
            InitInitials("?");
        }
    }

    public ImageViewModel(SimpleInstitutionProfile instProfile)
    {
        if (instProfile != null)
        {
            InitUser(instProfile.ProfileId, AutoMapperConfig.AulaMapper.Map<PortalRole>(instProfile.Role),
                instProfile.Name, null, null,
                instProfile.InstitutionProfileId);
        }
        else
        {
            InitInitials("?");
        }
    }

    public ImageViewModel(Institution inst)
    {
        // `??` falls back only on a null ShortName, so an empty ShortName becomes the initials,
        // unlike the ResourceViewModel constructor, which tests IsNullOrEmpty; AccessName then
        // replaces the initials InitInitials stored there.
        InitInitials(inst.ShortName ?? UserUtils.InstitutionAbbreviation(inst.InstitutionCode));
        AccessName = FirstWordOfString(inst.Name);
    }

    public ImageViewModel(ResourceViewModel share)
    {
        InitInitials(!string.IsNullOrEmpty(share.ShortName) ? share.ShortName : UserUtils.InstitutionAbbreviation(share.InstitutionCode));
        AccessName = FirstWordOfString(share.Name);
    }

    public ImageViewModel(Group group)
    {
        // With a null group nothing is set: Type stays Image and Initials, Name and AccessName
        // stay null.
        if (group != null)
        {
            InitInitials(UserUtils.InstitutionAbbreviation(group.InstitutionCode));
            AccessName = FirstWordOfString(group.Name);
        }
    }

    public ImageViewModel(ChildProfile child)
    {
        if (child.ProfilePicture == null)
        {
            InitUser(child.ProfileId, PortalRole.Child, child.Name, child.ShortName, urlProvider: null,
                institutionProfileId: child.InstProfileId);
        }
        else
        {
            InitUser(child.ProfileId, PortalRole.Child, child.Name, child.ShortName, child.ProfilePicture,
                child.InstProfileId);
        }
    }

    public ImageViewModel(ActivityListChildResultModel comeGoStudent)
    {
        if (comeGoStudent != null)
        {
            InitUser(comeGoStudent.ProfileId, comeGoStudent.Role, comeGoStudent.Name, comeGoStudent.ShortName,
                comeGoStudent.ProfilePicture,
                comeGoStudent.Id);
        }
    }

    public ImageViewModel(ComeGoUniStudentProfile childViewModel)
    {
        if (childViewModel != null)
        {
            // A null profileId goes into GetInitialColorType, where it matches when the signed-in
            // profile chain also yields null.
            InitUser(null, PortalRole.Child, childViewModel.Name, null,
                childViewModel.ProfilePicture,
                childViewModel.InstitutionProfileId);
        }
        else
        {
            InitInitials("?");
        }
    }

    /// <summary>
    /// Non-empty only while the blocked section shows, so it is empty whenever the overlay is
    /// disabled.
    /// </summary>
    public string GetScanningBlockedText(bool isShortForm = true) => ShouldShowScanningBlockedSection ? "IMAGE_REJECTED_BY_SCANNING_FULL_TEXT".Translate() : string.Empty;
    
    public string GetScanningProcessingText(bool isShortForm = true) => ShouldShowScanningProcessingSection ? "IMAGE_IS_BEING_PROCESSED_FULL_TEXT".Translate() : string.Empty;

    public int GetOverlayTextSize()
    {
        // Small thumbnails use size 10 and every other size uses 13.
        return AttachmentDomainService.IsSmallThumbnailSize(ThumbnailSize) ? 10 : 13;
    }


    private InitialColorTypeEnum GetInitialColorType(long? profileId, PortalRole role)
    {
        // The signed-in user is tested first, so an employee viewing their own avatar gets
        // DarkAlternativeBackground, not MediumBaseBackground. Both sides are nullable, so null
        // equals null here.
        if (profileId == ProfileManager.Instance.Profile?.InstitutionProfile?.ProfileId)
            return InitialColorTypeEnum.DarkAlternativeBackground;
        if (role == PortalRole.Employee)
            return InitialColorTypeEnum.MediumBaseBackground;
        return InitialColorTypeEnum.DarkBaseBackground;
    }

    /// <summary>
    /// The name must not be null, since IndexOf is called on it. For "North School" the space is at
    /// 5, giving "North"; a name with no space comes back whole, and one starting with a space
    /// gives an empty string.
    /// </summary>
    private string FirstWordOfString(string name)
    {
        int separator = name.IndexOf(" ");
        if (separator > -1)
            return name.Substring(0, separator);
        return name;
    }

    public ImageViewModel InitUser(long? profileId, PortalRole portalRole, string name, string shortName = null,
        IHasUrl urlProvider = null, long? institutionProfileId = null)
    {
        Type = ImageTypeEnum.Profile;
        Name = name;
        // A short name is used only when IsInitialFormat accepts it; otherwise the initials are
        // derived from the full name.
        Initials = UserUtils.IsInitialFormat(shortName) ? shortName : UserUtils.UserAbbreviation(name);
        AccessName = FirstWordOfString(name);
        InitialColorType = GetInitialColorType(profileId, portalRole);
        // Passing null clears any earlier picture, so the scanning status falls back to Available.
        UrlProvider = urlProvider;
        ProfileId = profileId;
        InstitutionProfileId = institutionProfileId;

        return this;
    }

    /// <summary>
    /// Sets Name as well as AccessName to the initials; the other overload sets only AccessName and
    /// keeps Name. Neither touches UrlProvider or the profile ids, so a picture set earlier still
    /// drives the scanning state.
    /// </summary>
    public ImageViewModel InitInitials(string initials,
        InitialColorTypeEnum initialColorType = InitialColorTypeEnum.DarkAlternativeOnMedium)
    {
        Type = ImageTypeEnum.Initial;
        InitialColorType = initialColorType;
        Initials = initials;
        AccessName = initials;
        Name = initials;
        
        return this;
    }
    
    public ImageViewModel InitInitials(string initials, string accessName, InitialColorTypeEnum initialColorType = InitialColorTypeEnum.DarkAlternativeOnMedium)
    {
        Type = ImageTypeEnum.Initial;
        InitialColorType = initialColorType;
        Initials = initials;
        AccessName = accessName;
        
        return this;
    }

    public ImageViewModel InitImage(object image)
    {
        // Only ImageObj changes; Type and the initials keep whatever earlier calls set.
        ImageObj = image;
        return this;
    }
}
