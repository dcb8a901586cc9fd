/*
 * Represents one person as a selectable recipient and builds it from several source shapes: search
 * hits, institution profiles, child data, stored drafts and profiles that a secure document is
 * shared with implicitly. Every constructor except the parameterless one and the draft one ends in
 * InitProfile. InitProfile stores the fields and passes a bracketed caption from CreateMetaData to
 * the base InitCommon. In the recipient search list, LoadExpandable exposes the related-profile
 * groups as expandable rows. OnEntitySelected keeps the caller's shared selectedItems list in
 * step, including the parent role grouping, and IsAbleToSelect filters by role flags.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Interfaces;
using TellaRa.Interfaces.Calendar;
using TellaRa.Mapper;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.ProfileModels.StubbedUsers;
using TellaRa.Models.Search;
using MainGroup = TellaRa.Models.Search.MainGroup;
using Translations = TellaRa.Utils.LocKeys;
using TellaRa.Resx;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Birthday;
using Newtonsoft.Json;
using I18NPortable;

namespace TellaRa.ViewModels
{
    public class ProfileRecipientViewModel : RecipientViewModel, IDocumentRecipient, ISearchRecipientCellData, IControlWithText, ILandscapeEntity, IHasBeenEdited, IDocumentImplicitSharing
    {
        /// <summary>
        /// A null Role falls back to PortalRole.Employee. Email, institution relations and first
        /// name stay null, so the caption comes from instProfile.Metadata when it is set, and
        /// otherwise from the role and institution name.
        /// </summary>
        public static ProfileRecipientViewModel CreateFromInstitutionProfile(InstitutionProfile instProfile)
        {
            PortalRole? role = instProfile.Role == null ? null : PortalRoleHelpers.ToPortalRoleEnum(instProfile.Role);

            return new ProfileRecipientViewModel(null,
                instProfile.FullName,
                instProfile.InstitutionCode,
                instProfile.InstitutionName,
                null,
                role ?? PortalRole.Employee,
                instProfile.ProfileId,
                instProfile.InstitutionProfileId,
                instProfile.ShortName,
                null,
                UserRelationType.Others,
                instProfile.ProfilePicture,
                instProfile.Alias,
                metadata: instProfile.Metadata);
        }

        /// <summary>
        /// Returns -1 when no ProfileId is known, for example for a profile built from
        /// ChildMetadata.
        /// </summary>
        [JsonIgnore]
        public long EntityId => ProfileId ?? -1;

        [JsonIgnore]
        public ImageViewModel LandscapeImageViewModel => GetProfileImageViewModel();

        /// <summary>
        /// Matching is done only on the institution profile id, so a recipient without one never
        /// belongs to any event.
        /// </summary>
        public bool BelongToEvent(BaseEventViewModel ev) =>
            InstitutionProfileId is { } institutionProfileId && ev.BelongsToInstitutionProfileId(institutionProfileId);

        /// <summary>
        /// A profile recipient is never treated as part of a birthday event.
        /// </summary>
        public bool BelongToBirthdayEvent(BirthdayViewModel birthday) => false;

        [JsonIgnore]
        public List<UserRecipientDataGroupViewModel> UserRelationsData { get; set; } = new();

        public ProfileRecipientViewModel()
        {
        }

        /// <summary>
        /// Restores a recipient from a stored draft. This constructor skips InitProfile, so
        /// CreateMetaData does not run and ProfilePicProvider, FirstName, MainGroup and
        /// WelnoraEmail are not assigned here.
        /// </summary>
        public ProfileRecipientViewModel(DraftProfileRecipient sqLiteDraft) : base(sqLiteDraft)
        {
            PortalRole = sqLiteDraft.PortalRole;
            UserRelationType = sqLiteDraft.UserRelationType;
            ProfileId = sqLiteDraft.ProfileId;
            InstitutionProfileId = sqLiteDraft.InstitutionProfileId;
            ShortName = sqLiteDraft.ShortName;
            FullName = sqLiteDraft.FullName;
            Metadata = sqLiteDraft.Metadata;
            Alias = sqLiteDraft.Alias;
            OtpInboxId = sqLiteDraft.OtpInboxId;
        }

        public static string CanEditTitleText => Translations.DOCUMENTS_SHARE_FOLDER_MODAL_CAN_EDIT.Translate();
        public static string DeleteAccessbilityText => Translations.DELETE.Translate();

        public string WelnoraEmail { get; set; }
        public PortalRole PortalRole { get; set; }
        public UserRelationType UserRelationType { get; set; }
        public IHasUrl ProfilePicProvider { get; set; }
        public long? ProfileId { get; set; }
        public virtual long? InstitutionProfileId { get; set; }
        public bool Alias { get; set; }
        public long? OtpInboxId { get; set; }
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public MainGroup MainGroup { get; set; }
        public string Metadata { get; set; }

        #region Factories

        /// <summary>
        /// Related-profile groups are built only when RelatedProfiles has entries. RelatedGroups
        /// alone leaves the list empty, and GroupHomes are added only inside that branch.
        /// </summary>
        public ProfileRecipientViewModel(SearchResultProfileItemFindRecipients item)
        {
            var userRelationsData = new List<UserRecipientDataGroupViewModel>();

            if ((item.RelatedProfiles is { } relatedProfiles && relatedProfiles.Any())
                || (item.RelatedGroups is { } relatedGroups && relatedGroups.Any()))
            {
                if (item.RelatedProfiles is { } rProfiles && rProfiles.Any())
                {
                    // Groups related profiles by mapped relation type and orders them by viewer.
                    // For a guardian viewer the order is Teacher(1), Child(2), Guardian(3) and
                    // then every other type(4). For any other viewer it is Child(1), Teacher(2),
                    // Guardian(3) and then others. Each member is built through CreateFrom with
                    // the search item as context.
                    var orderedProfiles = rProfiles
                        .GroupBy(x => AutoMapperConfig.AulaMapper.Map<UserRelationType>(x.RelationType))
                        .OrderBy(x => x.Key switch
                        {
                            UserRelationType.Child => ProfileManager.Instance.IsGuardian() ? 2 : 1,
                            UserRelationType.Teacher => ProfileManager.Instance.IsGuardian() ? 1 : 2,
                            UserRelationType.Guardian => 3,
                            _ => 4
                        })
                        .Select(grouping => new UserRecipientDataGroupViewModel(grouping.Key, grouping.Select(ur => CreateFrom(ur, item)), item.InstitutionCode))
                        .ToList();

                    // The Otp group is appended after the ordering step, so it always comes last.
                    if (item.GroupHomes?.Count > 0)
                        orderedProfiles.Add(new UserRecipientDataGroupViewModel(UserRelationType.Otp, item.GroupHomes.Select(grouping => CreateFrom(grouping, item)), item.InstitutionCode));

                    userRelationsData.AddRange(orderedProfiles);
                }
            }

            // InstitutionRole is passed so that CreateMetaData can caption Employee profiles;
            // MainGroup supplies the caption for children.
            InitProfile(item.AulaEmail, item.Name, item.InstitutionCode, item.InstitutionName, userRelationsData, item.Role, item.ProfileId, item.InstitutionProfileId, item.ShortName,
                metadata: item.Metadata, mainGroup: item.MainGroup, instRole: item.InstitutionRole);
        }

        public ProfileRecipientViewModel(SimpleInstitutionProfile instProfile)
        {
            InitProfile(null,
                instProfile.Name,
                instProfile.InstitutionCode,
                instProfile.InstitutionName,
                null,
                instProfile.Role,
                instProfile.ProfileId, instProfile.InstitutionProfileId, instProfile.ShortName,
                null, UserRelationType.Others, instProfile.ProfilePicture, mainGroup: new MainGroup {Name = instProfile.MainGroup},
                metadata: instProfile.Metadata);
        }

        /// <summary>
        /// The child's Id becomes the institution profile id and no ProfileId is set, so EntityId
        /// is -1 and the image is initialised with profile id 0.
        /// </summary>
        public ProfileRecipientViewModel(ChildMetadata childProfile)
        {
            InitProfile(null,
                childProfile.Name,
                role: PortalRole.Child,
                institutionProfileId: childProfile.Id,
                profilePictureProvider: new DownloadFileFromAulaArguments(childProfile.ProfilePicture),
                metadata: childProfile.Metadata
            );
        }

        public ProfileRecipientViewModel(InstitutionProfileBase institutionProfileBase)
        {
            InitProfile(
                null,
                institutionProfileBase.FullName,
                profileId: institutionProfileBase.ProfileId,
                institutionProfileId: institutionProfileBase.InstitutionProfileId,
                shortName: institutionProfileBase.ShortName,
                firstName: institutionProfileBase.FirstName,
                relationType: UserRelationType.Others,
                role: institutionProfileBase.PortalRoleEnum,
                profilePictureProvider: institutionProfileBase.ProfilePicture,
                mainGroup: new MainGroup {Name = institutionProfileBase.MainGroup},
                metadata: institutionProfileBase.Metadata
            );
        }

        /// <summary>
        /// General-purpose constructor; every argument goes straight to InitProfile with the same
        /// defaults (Employee role, Others relation).
        /// </summary>
        public ProfileRecipientViewModel(string welnoraEmail = null, string entityName = null, string institutionCode = null, string institutionName = null,
            List<UserRecipientDataGroupViewModel> userRelations = null, PortalRole role = PortalRole.Employee, long? profileId = null, long? institutionProfileId = null, string shortName = null,
            string firstName = null, UserRelationType relationType = UserRelationType.Others, IHasUrl profilePicture = null, bool alias = false, MainGroup mainGroup = null, InstitutionRole? instRole = null, long? otpInboxId = null, string metadata = null)
        {
            InitProfile(welnoraEmail, entityName, institutionCode, institutionName, userRelations, role, profileId, institutionProfileId, shortName, firstName, relationType, profilePicture,
                alias, mainGroup, instRole, otpInboxId, metadata);
        }

        /// <summary>
        /// A profile that a secure document is shared with implicitly; it may edit when the override
        /// grants write access.
        /// </summary>
        public ProfileRecipientViewModel(Models.Document.SimpleInstitutionProfileDto profile, ImplicitSharingPermissionOverride permissionOverride)
            : this(entityName: profile.Name, institutionCode: profile.InstitutionCode, institutionName: profile.InstitutionName,
                role: profile.Role, profileId: profile.ProfileId, institutionProfileId: profile.Id, shortName: profile.ShortName,
                alias: profile.Alias, metadata: profile.Metadata)
        {
            // Editing is granted only for the Write override; any other override value leaves
            // CanEdit false.
            CanEdit = permissionOverride == ImplicitSharingPermissionOverride.Write;
            IsImplicitSharing = true;
            PermissionOverride = permissionOverride;
        }

        /// <summary>
        /// No institution name or metadata is passed, so the caption is just the child's main
        /// group, which is null here, giving an empty caption.
        /// </summary>
        public ProfileRecipientViewModel(ChildProfile child)
        {
            InitProfile(null, child.Name, institutionCode: child.InstCode, role: PortalRole.Child, profileId: child.ProfileId, institutionProfileId: child.InstProfileId,
                shortName: child.ShortName, firstName: child.FirstName, relationType: UserRelationType.Others, profilePictureProvider: child.ProfilePicture);
        }

        #endregion


        #region Common View Init

        /// <summary>
        /// Stores the raw metadata in Metadata, while the formatted caption is handed to
        /// InitCommon. A null userRelations argument becomes an empty list, so UserRelationsData is
        /// never null after this call.
        /// </summary>
        private void InitProfile(string welnoraEmail = null, string entityName = null, string institutionCode = null, string institutionName = null, 
            List<UserRecipientDataGroupViewModel> userRelations = null,  PortalRole role = PortalRole.Employee, long? profileId = default, long? institutionProfileId = default, string shortName = null, 
            string firstName = null, UserRelationType relationType = UserRelationType.Others, IHasUrl profilePictureProvider = null, bool alias = false,
            MainGroup mainGroup = null, InstitutionRole? instRole = default, long? otpInboxId = default, string metadata = null)
        {
            WelnoraEmail = welnoraEmail;
            Type = RecipientType.Profile;
            UserRelationsData = userRelations ?? new List<UserRecipientDataGroupViewModel>();
            FullName = entityName;
            MainGroup = mainGroup;
            Metadata = metadata;

            // CreateMetaData reads the userRelations argument, not UserRelationsData, so a
            // Guardian built without relations gets an empty child list.
            var recipMetadata = CreateMetaData(metadata, role, mainGroup, instRole, userRelations, institutionName);

            InitCommon(entityName, institutionCode, recipMetadata);
            PortalRole = role;
            ProfileId = profileId;
            InstitutionProfileId = institutionProfileId;
            ShortName = shortName;
            UserRelationType = relationType;
            ProfilePicProvider = profilePictureProvider;
            Alias = alias;
            FirstName = firstName;
            OtpInboxId = otpInboxId;
        }

        /// <summary>
        /// An explicit metadata string wins and is only wrapped in parentheses, without the
        /// institution name. Otherwise the caption depends on the role. Guardian joins its
        /// Child-group profiles as "FullName MainGroupName", Child uses the main group name,
        /// Employee uses the institution role text, and other roles yield null.
        /// </summary>
        private string CreateMetaData(string metadata, PortalRole role, MainGroup mainGroup, InstitutionRole? instRole = null, List<UserRecipientDataGroupViewModel> userRelations = null, string institutionName = null)
        {
            if (metadata is not null)
                return $"({metadata})";

            switch (role)
            {
                case PortalRole.Guardian:
                    IEnumerable<ProfileRecipientViewModel> profiles =
                        userRelations?.FirstOrDefault(x => x.Role == UserRelationType.Child)?.Profiles ??
                        new List<ProfileRecipientViewModel>();
                    metadata = string.Join(", ", profiles.Select(x => $"{x.FullName} {x.MainGroup?.Name}"));
                    break;
                case PortalRole.Child:
                    metadata = mainGroup?.Name;
                    break;
                case PortalRole.Employee:
                    metadata = instRole?.ToUIString();
                    break;
            }

            if (!string.IsNullOrEmpty(institutionName))
            {
                // Appending to a null string gives just the suffix. For example, a Child with no
                // main group and institution "North School" ends as "( - North School)".
                metadata += $" - {institutionName}";
            }

            // Example: a Child with main group "3A" at "North School" yields "(3A - North
            // School)". With no role text and no institution name the result is an empty string.
            return metadata is not null
                ? $"({metadata})"
                : string.Empty;
        }

        /// <summary>
        /// Acts as an equality test rather than an ordering: it returns only 0 or 1, never a
        /// negative value. Non-profile recipients always give 1.
        /// </summary>
        public override int CompareTo(RecipientViewModel obj)
        {
            if (obj is not ProfileRecipientViewModel profileRecipient)
                return 1;

            // When both sides have an OTP inbox id, only those ids decide. Otherwise institution
            // profile ids are compared, and two null ids count as equal.
            if (OtpInboxId is not null && profileRecipient.OtpInboxId is not null)
                return OtpInboxId == profileRecipient.OtpInboxId ? 0 : 1;

            return InstitutionProfileId == profileRecipient.InstitutionProfileId ? 0 : 1;
        }

        public override ImageViewModel GetProfileImageViewModel()
        {
            // Creates a fresh image view model on each call. A missing ProfileId is passed as 0.
            var profileImageViewModel = new ImageViewModel();
            profileImageViewModel.InitUser(ProfileId.GetValueOrDefault(), PortalRole, DisplayName, ShortName, ProfilePicProvider, InstitutionProfileId);
            return profileImageViewModel;
        }

        /// <summary>
        /// Alias profiles get the translated alias label appended in parentheses after the base
        /// display name.
        /// </summary>
        public override string DisplayName => Alias
            ? $"{base.DisplayName} ({Translations.PROFILE_NAME_ALIAS.Translate()})"
            : base.DisplayName;

        #endregion

        #region Loading & events

        /// <summary>
        /// Dropping ExpandableData makes Expanding false until LoadExpandable runs again.
        /// </summary>
        public override void ClearExpandable() => ExpandableData = null;

        public override IEnumerable<ISearchRecipientCellData> GetExpandableData()
        {
            return ExpandableData;
        }

        public IEnumerable<ISearchRecipientCellData> ExpandableData { get; set; }

        /// <summary>
        /// Exposes the same UserRelationsData list as the expandable rows. Each group becomes
        /// selectable only when its relation role matches the configured search type. selectedItems
        /// is not used here.
        /// </summary>
        public override IEnumerable<ISearchRecipientCellData> LoadExpandable(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config)
        {
            ExpandableData = UserRelationsData;

            foreach (var userRelationGroup in UserRelationsData)
            {
                userRelationGroup.IsAbleToSelect = SearchRecipientTypeEnumHelper.CompareRole(userRelationGroup.Role, config.SearchRecipientType);
            }

            return ExpandableData;
        }

        /// <summary>
        /// Toggles this recipient in the shared selectedItems list. When toggleSelected is null,
        /// the current membership decides the direction.
        /// </summary>
        public override void OnEntitySelected(List<ISearchRecipientCellData> selectedItems, SearchRecipientCellDataConfig config, bool? toggleSelected = null)
        {
            if (!IsAbleToSelect(config))
                return;

            // Deselecting also removes the parent role grouping, because the grouping no longer
            // has all its profiles selected.
            if (toggleSelected ?? selectedItems.Contains(this))
            {
                selectedItems.Remove(this);

                if (UpperLevelEntity is RecipientRoleGroupingViewModel upperLevelEntity)
                {
                    selectedItems.Remove(upperLevelEntity);
                }
                return;
            }

            // The Contains guard keeps a forced select (toggleSelected false) from adding a
            // duplicate entry.
            if (!selectedItems.Contains(this))
            {
                selectedItems.Add(this);
            }

            // When this selection completes the grouping, the grouping itself is added. For
            // example, a grouping of two children where one is already selected gets added when
            // the second is selected.
            if (UpperLevelEntity is RecipientRoleGroupingViewModel groupingViewModel
                && groupingViewModel.IsAbleToSelect(config)
                && !selectedItems.Contains(groupingViewModel)
                && groupingViewModel.Profiles.All(selectedItems.Contains))
            {
                selectedItems.Add(groupingViewModel);
                return;
            }
        }

        /// <summary>
        /// Only Child, Guardian and Employee can be selected, and each only when its flag is set in
        /// the configured search type.
        /// </summary>
        public override bool IsAbleToSelect(SearchRecipientCellDataConfig config) => PortalRole switch
        {
            PortalRole.Child => config.SearchRecipientType.HasFlag(SearchRecipientTypeEnum.Child),
            PortalRole.Guardian => config.SearchRecipientType.HasFlag(SearchRecipientTypeEnum.Guardian),
            PortalRole.Employee => config.SearchRecipientType.HasFlag(SearchRecipientTypeEnum.Employee),
            _ => false
        };

        /// <summary>
        /// True only after LoadExpandable has produced a non-empty set.
        /// </summary>
        public override bool Expanding => ExpandableData?.Any() ?? false;

        /// <summary>
        /// The expand button shows only for a Child that has related-profile groups, when the
        /// search accepts guardians and the config does not hide it. HideExpandButton is read
        /// before the null check on config.
        /// </summary>
        public override bool IsAllowedToShowExpandableButton(SearchRecipientCellDataConfig config)
        {
            if (config.HideExpandButton)
                return false;

            if (PortalRole != PortalRole.Child)
                return false;

            if (!UserRelationsData.Any())
                return false;

            if (config is not null && !config.SearchRecipientType.HasFlag(SearchRecipientTypeEnum.Guardian))
                return false;

            return true;
        }

        /// <summary>
        /// Set from the implicit-sharing override in the document-sharing constructor. Other
        /// constructors leave it false.
        /// </summary>
        public bool CanEdit { get; set; }
        public bool IsImplicitSharing { get; set; }
        /// <summary>
        /// Flag exposed through IHasBeenEdited; nothing in this class sets it.
        /// </summary>
        public bool HasBeenEdited { get; set; }
        public ImplicitSharingPermissionOverride PermissionOverride { get; set; }

        #endregion
    }
}
