/*
 * Base class for remote attachment results. Create picks a subclass according to which part of the
 * DTO is filled, and the base constructor copies the shared id, creator, name and status.
 * Subclasses supply the spoken file-type word used by the accessibility labels. Equality and
 * hashing depend only on Id. The scanning members default to "enabled, nothing to show" and can be
 * overridden, and IsViewableByCurrentUser combines the blocked state with whether the current user
 * is the creator.
 */
using TellaRa.DomainService.SecureDocument;
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Enums.File;
using TellaRa.Interfaces.ScanningStatus;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using CommonServiceLocator;
using I18NPortable;
using Newtonsoft.Json;
using System;

namespace TellaRa.ViewModels.Files.AulaFileResult;

public abstract class AulaFileResultViewModel : IEquatable<AulaFileResultViewModel>,
    ICanShowScanningStatus
{
    protected abstract string AccessFileType { get; }

    public bool IsDeleted { get; set; }

    public static string OpenText => "OPEN".Translate();

    public static AulaFileResultViewModel Create(AulaFileResultDto dto)
    {
        AulaFileResultViewModel file = null;
        // The checks are not chained with else, so when several parts are filled the last one
        // wins: Document over Link over Media over File. When no part is filled the result is
        // null.
        if (dto.File != null)
        {
            file = new AulaNormalFileResultViewModel(dto);
        }

        if (dto.Media != null)
        {
            file = new AulaMediaResultViewModel(dto);
        }

        if (dto.Link != null)
        {
            file = new AulaLinkFileResultViewModel(dto);
        }

        if (dto.Document != null)
        {
            file = new AulaDocumentLinkResultViewModel(dto);
        }

        return file;
    }

    public AulaFileResultViewModel()
    {
    }

    public AulaFileResultViewModel(AulaFileResultDto dto)
    {
        Id = dto.Id;
        Creator = dto.Creator;
        Name = dto.Name;
        Status = dto.Status;
        // Subclass constructors run after this line, so they can replace this default.
        this.IsDeleted = false;
    }
    
    public FileStatusEnum Status { get; set; }
    public AulaFileResultProfileDto Creator { get; set; }
    public long Id { get; set; }
    public string Name { get; set; }

    public string DisplayName
    {
        get
        {
            var displayName = Name;
            // A pending file named "report.pdf" shows as "report.pdf" plus a space and the
            // translated pending title. Other statuses show the plain name.
            if (Status == FileStatusEnum.Pending)
            {
                displayName = displayName + " " + "ATTACHMENT_PENDING_TITLE".Translate();
            }
            else if (Status == FileStatusEnum.Unavailable)
            {
                displayName = displayName + " " + "ATTACHMENT_UNAVAILABLE_TITLE".Translate();
            }
            return displayName;
        }
    }
    
    private bool IsCurrentUserCreator
    {
        get
        {
            return ProfileDomainService.IsSameInstitutionProfileWithCurrentUser(this.Creator);
        }
    }
    public bool IsViewableByCurrentUser
    {
        get
        {
            // A file blocked by scanning stays viewable to its creator. Anyone else sees it only
            // when it is not blocked.
            return !this.ShouldShowScanningBlockedSection || this.IsCurrentUserCreator;
        }
    }

    public string GetAccessLabel(int row)
    {
        // For row 3 this gives "3 - " followed by the normal access label.
        return row + " - " +  GetAccessLabel();
    }

    public virtual  string GetAccessLabel()
    {
        var type = AccessFileType;
        var name = DisplayName;
        // With a type word the label reads, for example, type ". " name. With a null or empty type
        // it is just the display name.
        if (!string.IsNullOrEmpty(type))
        {
            type += ". ";
        }

        return type + name;
    }

    public string AccessToken { get; set; }
    
    public string ExternalFileId { get; set; }
    
    public string Url { get; set; }
    public DateTime CreationDate { get; protected set; }

    #region ICanShowScanningStatus

    public virtual bool IsEnabledBasedOnScanStatus => true;
    public virtual bool ShouldShowScanningProcessingSection => false;
    public virtual bool ShouldShowScanningBlockedSection => false;
    public virtual string GetScanningBlockedText(bool isShortForm = true)
    {
        return string.Empty;
    }
    public virtual string GetScanningProcessingText(bool isShortForm = true)
    {
        return string.Empty;
    }
    
    #endregion
    
    #region Comparsion

    public override bool Equals(object obj)
    {
        // Null never equals an instance. Any other object that is an AulaFileResultViewModel is
        // compared through the typed Equals below.
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        
        if (obj is AulaFileResultViewModel other)
        {
            return Equals(other);
        }
        
        return false;
    }

    public bool Equals(AulaFileResultViewModel other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }
        
        // Only Id is compared, so two results of different subclasses with the same Id are equal.
        return this.Id == other.Id;
    }
    
    public override int GetHashCode()
    {
        // The hash also uses only Id, which keeps it consistent with Equals in sets and dictionary
        // keys.
        return Id.GetHashCode();
    }
    
    #endregion
    
    public string Bucket { get; set; }
    public string Key { get; set; }
}
