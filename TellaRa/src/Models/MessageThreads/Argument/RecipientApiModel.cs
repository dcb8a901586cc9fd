using TellaRa.ViewModels;
using TellaRa.ViewModels.Message;
using TellaRa.Enums;
using Newtonsoft.Json;
using TellaRa.Exceptions;
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Argument;

/* Primarily used on the new message system, use it to get a person's role by inbox owner id */
public class RecipientApiModel
{
    public RecipientApiModel()
    {

    }

    /// <summary>
    /// Picks the owner type from the author's common inbox flag.
    /// </summary>
    public RecipientApiModel(MessageAuthorViewModel authorViewModel)
    {
        Id = authorViewModel.Id;
        RecipientType = authorViewModel.IsCommonInbox ?
            RecipientApiType.CommonInbox : RecipientApiType.InstitutionProfile;

    }

    public RecipientApiModel(long? id, bool isCommonInbox)
    {
        // A null id falls back to the current profile, so a profile must be loaded first.
        Id = id ?? ProfileManager.Instance.Profile.InstitutionProfile.InstitutionProfileId;
        RecipientType = isCommonInbox ? RecipientApiType.CommonInbox : RecipientApiType.InstitutionProfile;
    }

    public RecipientApiModel(RecipientViewModel recipient)
    {
        if (recipient is ProfileRecipientViewModel profileRecipient)
        {
            // Uses the institution profile id, then the OTP inbox id, then -1 when neither is set.
            Id = profileRecipient.InstitutionProfileId ?? profileRecipient.OtpInboxId ?? -1;

            if (profileRecipient.UserRelationType == UserRelationType.Otp)
            {
                OtpInboxId = profileRecipient.OtpInboxId ?? -1;
                RecipientType = RecipientApiType.OtpInbox;
            }
            else
            {
                RecipientType = RecipientApiType.InstitutionProfile;
            }

            ProfileId = profileRecipient.ProfileId;

            return;
        }

        if (recipient is CommonInboxRecipientViewModel commonInboxRecipient)
        {
            Id = commonInboxRecipient.CommonInboxId;
            RecipientType = RecipientApiType.CommonInbox;
            return;
        }

        // Any recipient kind other than profile or common inbox is rejected.
        throw new Exception("Can't not find suitable fields");
    }

    public long Id { get; set; }

    public long OtpInboxId { get; set; }

    /// <summary>
    /// The db name is mailboxownerType, and the API expects a str
    /// value of "inst profile", "commoninbox", so use the value
    /// from the enum
    /// </summary>
    public string MailBoxOwnerType { get; set; }

    public bool IsDeactivated { get; set; }

    public long? ProfileId { get; set; }

    public bool IsDeleted { get; set; }

    public bool IsCurrentUser()
    {
        // Common inboxes and OTP inboxes are never the current user.
        if (RecipientApiType.InstitutionProfile != RecipientType) return false;
        var _profileManager = ProfileManager.Instance;
        // The owner is the current user when the id is one of the logged-in profile's institution
        // profiles.
        return _profileManager.GetProfileIdByInstProfileId(Id).HasValue;
    }

    /// <summary>
    /// Contains "portalRole" field, with "indsamler" and "global" being
    /// the accepted values.
    ///
    /// "indsamler" is the value for this recipient being
    /// a common inbox, while "global" is for another
    /// institution profile
    /// </summary>
    public PortalRole? PortalRole { get; set; }

    /// <summary>
    /// Left out of JSON, which carries the string MailBoxOwnerType instead.
    /// </summary>
    [JsonIgnore]
    public RecipientApiType RecipientType
    {
        // A null or unknown string gives Unknown, and writing Unknown back gives a null string.
        get => MailBoxOwnerType.ToRecipientType();
        set => MailBoxOwnerType = value.ToRecipientString();
    }

    

    /// <summary>
    /// Used for some instances to compare the passed in ${RecipientApiModel} to
    /// an existing one.
    /// </summary>
    public override bool Equals(object? obj)
    {
        // Same Id and type count as equal; reference equality is checked too. GetHashCode is not
        // overridden, so do not use these as hash keys.
        return obj is RecipientApiModel m && m.Id == Id && RecipientType == m.RecipientType || base.Equals(obj);
    }

}

public static class RecipientApiTypeHelpers
{
    /// <summary>
    /// new has 2 values here: "institutionProfile" and "commonInbox",
    /// the "no its not commoninbox". In this case, just pump all profiles
    /// that are not common inbox (could be otp, could be insti profiles,
    /// its all the same since they have the same naming) into Institution Profile
    /// type
    /// </summary>
    public static RecipientApiType ToRecipientType(this string type) =>
        type == null ? RecipientApiType.Unknown :
        !RecipientApiTypeDictionary.ContainsKey(type) ? RecipientApiType.Unknown :
        RecipientApiTypeDictionary[type];
    

    /// <summary>
    /// Reverse lookup by linear search; returns null for Unknown or any other unmapped value.
    /// </summary>
    public static string ToRecipientString(this RecipientApiType type) =>
        !RecipientApiTypeDictionary.ContainsValue(type) ? null :
        RecipientApiTypeDictionary.FirstOrDefault(x =>
            x.Value == type).Key;

    /// <summary>
    /// The one place that maps wire strings to types; changing an entry changes both directions.
    /// The field is public and mutable.
    /// </summary>
    public static Dictionary<string, RecipientApiType> RecipientApiTypeDictionary = new()
    {
        { "institutionProfile", RecipientApiType.InstitutionProfile },
        { "commonInbox", RecipientApiType.CommonInbox },
        { "otpInbox", RecipientApiType.OtpInbox },
    };

}
