/*
 * Drives a page that steps through gallery media items and shows details and actions for the
 * current one. The constructor keeps the full collection it is given and a separate snapshot list
 * that leaves out items whose video conversion is still processing. One selected item is tracked
 * as an index into both lists, and the two indexes are converted into each other by matching Id.
 * SelectedMedia depends on that index, and the action menu, quick-tag texts, comment view models
 * and display strings are all built from SelectedMedia. The view model subscribes to gallery
 * change messages when it is constructed and unsubscribes in its finalizer. Tag-change messages
 * update the tags of the matching item in the filtered list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.AulaToast;
using TellaRa.CustomViews.Dropdown;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.DomainService.Gallery;
using TellaRa.Enums;
using TellaRa.Enums.Comments;
using TellaRa.Enums.File;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Comments.Parameter;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Comments;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery.Tagging;
using CommonServiceLocator;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage
{
    public class MediaFilesPlayerOverviewPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Used with Intersect to decide which of the user's children already appear among the
        /// selected media's tags.
        /// </summary>
        private static readonly RecipientViewModelComparer RecipientViewModelComparer =
            new RecipientViewModelComparer();

        /// <summary>
        /// Static, so one instance is shared by every instance of this view model. It sends tag
        /// updates made by quick tagging.
        /// </summary>
        private static readonly FileServiceManager FileServiceManager = new FileServiceManager();

        /// <summary>
        /// Static and shared, like FileServiceManager. It handles media deletion and reloading a
        /// single media item.
        /// </summary>
        private static readonly GalleryServiceManager _galleryServiceManager = new GalleryServiceManager();

        #region Contructor, Destructor

        public Action ReloadThreadOnTagChanged;

        /// <summary>
        /// The filtered list is a ToList snapshot, while AllMediaFiles keeps a reference to the
        /// collection passed in. Both must be assigned before ChoosingIndexFromAllMedia is set,
        /// because its setter reads both lists.
        /// </summary>
        public MediaFilesPlayerOverviewPageViewModel(ObservableCollection<AulaMediaResultViewModel> files,
            bool overrideDeleteFeature, bool shouldShowCommentForMedia = false,
            bool shouldOnlyAllowToDownloadMedias = false)
        {
            ShouldLoadMore = false;
            NotDisabledFiles.Value =
                files.Where(file => !file.IsVideoConversionProcessing).ToList();
            AllMediaFiles = files;
            _shouldShowCommentForMedia = shouldShowCommentForMedia;
            // Runs the setter, which also computes the filtered index. If the first item is still
            // converting, the filtered index becomes -1 and SelectedMedia returns null.
            ChoosingIndexFromAllMedia = 0;
            OverrideDeleteFeature = overrideDeleteFeature;
            _shouldOnlyAllowToDownloadMedias = shouldOnlyAllowToDownloadMedias;
            GalleryMessagingCenter.SubscribeGalleryUpdate(this, OnMediaChanged);
        }

        /// <summary>
        /// Removes the subscription made in the constructor, so it lasts until this object is
        /// finalized.
        /// </summary>
        ~MediaFilesPlayerOverviewPageViewModel()
        {
            GalleryMessagingCenter.Unsubscribe(this);
        }

        public Observable<List<AulaMediaResultViewModel>> NotDisabledFiles { get; set; } =
            new Observable<List<AulaMediaResultViewModel>>();

        /// <summary>
        /// True only when the filtered list has at least one item and the domain service accepts
        /// the item at the current all-media index. SelectedMedia returns null whenever this is
        /// false.
        /// </summary>
        public bool ShouldNavigateToMediaFilesPlayer =>
            (NotDisabledFiles.Value?.Any() ?? false) &&
            DomainService.ShouldOpenChosenFile(AllMediaFiles, ChoosingIndexFromAllMedia);

        #endregion

        /// <summary>
        /// One instance per view model. It decides whether the chosen file may be opened and which
        /// children can be quick-tagged on a file.
        /// </summary>
        protected readonly MediaFilesPlayerDomainService DomainService = new MediaFilesPlayerDomainService();

        #region Observer Pattern

        /// <summary>
        /// Reacts only to ChangeTag messages that carry tag arguments. Every other gallery change
        /// is ignored.
        /// </summary>
        private void OnMediaChanged(object sender, GalleryMessagingCenter.BaseGalleryChangeArguments args)
        {
            if (args.Type == GalleryMessagingCenter.GalleryChangeType.ChangeTag &&
                args is GalleryMessagingCenter.GalleryTagChangeArguments tagArgs)
                HandleTagChangeOnMedia(tagArgs);
        }

        /// <summary>
        /// Shows a dialog with only a translated description set.
        /// </summary>
        public async Task BlockedFromTaggingModal()
        {
            var dialog = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            await dialog.Show(new ConfirmBoxTexts
            {
                Description = "GALLERY_BLOCKED_COMMUNICATION_TAGGING_WARNING".Translate()
            });
        }

        /// <summary>
        /// Only searches the filtered list, so an item whose conversion is still processing is
        /// never updated. For an add, the recipient is added only when no existing tag has the same
        /// InstitutionProfileId, so a repeated add message does not create a duplicate. Any change
        /// type other than AddTag is handled as a removal, which removes the first tag with a
        /// matching InstitutionProfileId.
        /// </summary>
        protected virtual void HandleTagChangeOnMedia(
            GalleryMessagingCenter.GalleryTagChangeArguments tagChangeArguments)
        {
            var media = NotDisabledFiles.Value.FirstOrDefault(x => x.Id == tagChangeArguments.MediaId);

            if (media == null) return;

            ProfileRecipientViewModel recipient = tagChangeArguments.Recipient;
            if (tagChangeArguments.ChangeType == GalleryMessagingCenter.GalleryChangeType.AddTag)
            {
                if (!media.Tags.Any(x => x.InstitutionProfileId == recipient.InstitutionProfileId))
                    media.Tags.Add(recipient);
            }
            else
            {
                var tag =
                    media.Tags.FirstOrDefault(x => x.InstitutionProfileId == recipient.InstitutionProfileId);
                if (tag != null)
                    media.Tags.Remove(tag);
            }
        }

        #endregion

        protected ObservableCollection<AulaMediaResultViewModel> AllMediaFiles { get; set; }

        #region ChoosingIndex

        /// <summary>
        /// Maps a filtered index to an all-media index by Id, and returns -1 when no item matches.
        /// For example, with all = [A, B(converting), C] and filtered = [A, C], filtered index 1
        /// gives C, which maps to all-media index 2.
        /// </summary>
        private int ConvertNotDisabledChoosingIndexToAllMediaChoosingIndex(int index)
        {
            var chosenFile = AllMediaFiles.FirstOrDefault(file => file.Id == NotDisabledFiles.Value[index].Id);
            return AllMediaFiles.IndexOf(chosenFile);
        }

        /// <summary>
        /// The reverse mapping. With the same example, all-media index 1 (B) has no filtered
        /// counterpart, so the result is -1.
        /// </summary>
        private int ConvertAllMediaChoosingIndexToNotDisabledChoosingIndex(int index)
        {
            var chosenFile = NotDisabledFiles.Value.FirstOrDefault(file => file.Id == AllMediaFiles[index].Id);
            return NotDisabledFiles.Value.IndexOf(chosenFile);
        }

        /// <summary>
        /// Saves both current indexes as the previous ones before changing. Any value is accepted,
        /// even one that maps to -1 in the filtered list.
        /// </summary>
        public int ChoosingIndexFromAllMedia
        {
            get => _allMediaChoosingIndex;
            set
            {
                PreviousAllMediaChoosingIndex = _allMediaChoosingIndex;
                PreviousNotDisabledChoosingIndex = _notDisabledChoosingIndex;

                _allMediaChoosingIndex = value;
                _notDisabledChoosingIndex = ConvertAllMediaChoosingIndexToNotDisabledChoosingIndex(value);
            }
        }

        /// <summary>
        /// A value whose item cannot be found in AllMediaFiles is silently ignored. In that case
        /// neither the current nor the previous indexes change.
        /// </summary>
        public int ChoosingIndexFromNotDisabledFiles
        {
            get => _notDisabledChoosingIndex;
            set
            {
                var allMediaIndex = ConvertNotDisabledChoosingIndexToAllMediaChoosingIndex(value);

                if (allMediaIndex >= 0)
                {
                    PreviousAllMediaChoosingIndex = _allMediaChoosingIndex;
                    PreviousNotDisabledChoosingIndex = _notDisabledChoosingIndex;

                    _allMediaChoosingIndex = allMediaIndex;
                    _notDisabledChoosingIndex = value;
                }
            }
        }

        protected bool OverrideDeleteFeature { get; }

        private int _allMediaChoosingIndex;
        private int _notDisabledChoosingIndex;
        private readonly bool _shouldOnlyAllowToDownloadMedias;
        private bool _shouldShowCommentForMedia { get; }

        #endregion

        #region Checking AllowToViewComment

        /// <summary>
        /// Needs the constructor flag and a profile whose CommunicationBlock is explicitly false. A
        /// missing profile or institution profile compares as not false, so comments are hidden.
        /// Otherwise the result comes from the selected media's CanViewComments.
        /// </summary>
        private bool AllowToViewComment
        {
            get
            {
                if (_shouldShowCommentForMedia &&
                    ProfileManager.Instance.Profile?.InstitutionProfile?.CommunicationBlock == false)
                    return SelectedMedia.CanViewComments;

                return false;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Builds a fresh menu on every call, in display order. Download, report and delete are
        /// offered only for Available media. With the download-only flag, the method returns just
        /// [Download] and skips edit tags and info. Example: available media that the user can
        /// report but not delete, with tag editing allowed, gives Download, Report, EditTags,
        /// ViewInfo. With no selected media, only ViewInfo is returned.
        /// </summary>
        public IEnumerable<SimpleDropdownPickerModel<GalleryDropDownEnumeration>> MoreActionModels()
        {
            var actionModel = new List<SimpleDropdownPickerModel<GalleryDropDownEnumeration>>();
            var download =
                new SimpleDropdownPickerModel<GalleryDropDownEnumeration>(GalleryDropDownEnumeration.Download,
                    "EXPORT_MEDIA_TITLE".Translate());
            var delete =
                new SimpleDropdownPickerModel<GalleryDropDownEnumeration>(GalleryDropDownEnumeration.Delete,
                    "DELETE".Translate());
            var report =
                new SimpleDropdownPickerModel<GalleryDropDownEnumeration>(GalleryDropDownEnumeration.Report,
                    "POST_REPORT".Translate());
            var editTags =
                new SimpleDropdownPickerModel<GalleryDropDownEnumeration>(GalleryDropDownEnumeration.EditTags,
                    EditTagsText);
            var viewInfo =
                new SimpleDropdownPickerModel<GalleryDropDownEnumeration>(GalleryDropDownEnumeration.ViewInfo,
                    ViewPictureInfoButtonText);

            if (SelectedMedia?.Status == FileStatusEnum.Available)
            {
                actionModel.Add(download);
                if (_shouldOnlyAllowToDownloadMedias)
                    return actionModel;
                if (CheckIfRightsToReport(SelectedMedia))
                    actionModel.Add(report);
                if (CheckIfRightsToDelete(SelectedMedia))
                    actionModel.Add(delete);
            }

            if (SelectedMedia?.AllowToEditTagging == true) actionModel.Add(editTags);
            actionModel.Add(viewInfo);

            return actionModel;
        }

        /// <summary>
        /// Rebuilds the menu and picks the entry at the index, so the index must come from a menu
        /// built under the same selection and flags. ElementAt throws if the index is out of range.
        /// </summary>
        public GalleryDropDownEnumeration GetMoreOptionActionFromIndex(int index)
        {
            return MoreActionModels().ElementAt(index).Data;
        }

        /// <summary>
        /// The base version has nothing more to load and returns an empty index list. Subclasses
        /// can override it.
        /// </summary>
        public virtual async Task<List<int>> LoadMore()
        {
            return new List<int>();
        }

        #endregion

        #region LoadMore

        /// <summary>
        /// Set to false in the constructor.
        /// </summary>
        public bool ShouldLoadMore { get; set; }

        #endregion

        #region Selected File

        /// <summary>
        /// Null when navigation is not allowed or the filtered index is -1, which happens when the
        /// current item is still converting.
        /// </summary>
        [JsonIgnore]
        public AulaMediaResultViewModel SelectedMedia =>
            ShouldNavigateToMediaFilesPlayer && ChoosingIndexFromNotDisabledFiles != -1
                ? NotDisabledFiles.Value[ChoosingIndexFromNotDisabledFiles]
                : null;

        #endregion

        #region Animating & Swipe Features

        /// <summary>
        /// Written by both index setters. Holds the value from before the last accepted change.
        /// </summary>
        public int PreviousAllMediaChoosingIndex { get; set; }

        public int PreviousNotDisabledChoosingIndex { get; set; }

        public bool AllowToGoBack => ChoosingIndexFromNotDisabledFiles != 0;

        /// <summary>
        /// True while the filtered index is below the last position of the filtered list.
        /// </summary>
        public bool AllowToGoForward => ChoosingIndexFromNotDisabledFiles < NotDisabledFiles.Value.Count - 1;

        #endregion

        #region Lang Support

        public virtual string PageTitle => "ALL_PHOTO_TITLE".Translate().ToUpper();

        public static string ViewPictureInfoButtonText => "GALLERY_SHOW_INFO".Translate();

        public static string InviteeTitleText => "GALLERY_ALBUM_SHARED_WITH".Translate() + ":";

        public static string TagsTitleText => "GALLERY_ALBUM_TAGS".Translate() + ":";

        public static string TagsPageTitleText => "GALLERY_ALBUM_TAGS".Translate().ToUpper();

        public static string ShareWithTitleText => "GALLERY_ALBUM_SHARED_WITH".Translate().ToUpper();

        public static string EditTagsText => "GALLERY_EDIT_TAGS".Translate();

        public static string TextTitle => "TEXT_WARNING_TITLE".Translate();
        public static string TextDescription => "GALLERY_WARNING_DELETE_MEDIA".Translate();
        public static string TextOkBtn => "YES".Translate();
        public static string TextCancelBtn => "CANCEL".Translate();

        public static string DownloadSuccessToast => "GALLERY_DOWNLOAD_MEDIA_TOAST".Translate();

        #region Accessibility

        public static string AccessShareWithHint => "ACCESS_GALLERY_DETAILS_SHARE_WITH_HINT".Translate();
        public static string AccessTagshHint => "ACCESS_GALLERY_DETAILS_TAGS_HINT".Translate();
        public static string AccessCloseButtonHint => "ACCESS_MEDIA_OVERVIEW_CLOSE_BUTTON_HINT".Translate();
        public static string AccessCloseButtonLabel => "ACCESS_MEDIA_OVERVIEW_CLOSE_BUTTON_LABEL".Translate();
        public static string AccessMoreActionsButtonLabel => "ACCESS_GALLERY_DETAILS_MORE_ACTIONS_LABEL".Translate();
        public static string AccessMoreActionsButtonHint => "ACCESS_GALLERY_DETAILS_MORE_ACTIONS_HINT".Translate();
        public static string CloseMoreMenuAccessibility => "ACCESS_CLOSE_MORE_MENU".Translate();

        #endregion

        /// <summary>
        /// Inserts the child's first name into the translated pattern with string.Format.
        /// GetRemoveTagOfChildText works the same way.
        /// </summary>
        private string GetAddTagOfChildText(string childName)
        {
            return string.Format("ADD_TAG_OF_CHILD_TEXT".Translate(), childName);
        }

        private string GetRemoveTagOfChildText(string childName)
        {
            return string.Format("REMOVE_TAG_OF_CHILD_TEXT".Translate(), childName);
        }

        private static string AddTagsOfMyChildrenText => "ADD_TAGS_OF_MY_CHILDREN_TEXT".Translate();
        private static string EditTagsOfMyChildrenText => "EDIT_TAGS_OF_MY_CHILDREN_TEXT".Translate();
        public static string ChildTagIsAddedToastText => "CHILD_TAG_IS_ADDED_TOAST".Translate();
        public static string ChildTagIsRemovedToastText => "CHILD_TAG_IS_REMOVED_TOAST".Translate();

        #endregion

        #region Rights Checking
        
        /// <summary>
        /// Virtual, so subclasses can change the rule. By default it reads the flag on the file.
        /// MoreActionModels uses this check and the report check below.
        /// </summary>
        public virtual bool CheckIfRightsToDelete(AulaMediaResultViewModel file)
        {
            return file.CurrentUserCanDelete;
        }

        public virtual bool CheckIfRightsToReport(AulaMediaResultViewModel file)
        {
            return file.CurrentUserCanReport;
        }

        #endregion

        #region Media Delete

        /// <summary>
        /// Sends all ids in one DeleteMediaParameters request and returns the manager's boolean
        /// result.
        /// </summary>
        public async Task<bool> DeleteMedia(long[] mediaIds)
        {
            return await _galleryServiceManager.DeleteMediaAndClearRelevantCache(
                new DeleteMediaParameters { MediaIds = mediaIds });
        }

        #endregion

        #region Popup Confirm Texts

        /// <summary>
        /// Texts for the delete warning dialog. ShowConfirmBox asks for the confirm variant of the
        /// box.
        /// </summary>
        public ConfirmBoxTexts DeleteWarningConfirmBoxTexts()
        {
            return new ConfirmBoxTexts
            {
                Title = TextTitle,
                Description = TextDescription,
                CancelBtnTxt = TextCancelBtn,
                OKBtnTxt = TextOkBtn,
                ShowConfirmBox = true
            };
        }

        #endregion

        /// <summary>
        /// Returns false without making a request when the media is not in an album, or when the
        /// lookup returns null. On success, it replaces only the entry in the filtered list at the
        /// current index. AllMediaFiles keeps the old object.
        /// </summary>
        public async Task<bool> ReloadChosenMediaDetail()
        {
            if (!SelectedMedia.IsMediaInAlbum) return false;
            
            var result = await _galleryServiceManager.GetMediaById(SelectedMedia.Id);
            
            if (result == null) return false;
            
            NotDisabledFiles.Value[ChoosingIndexFromNotDisabledFiles] = result;
            
            return true;
        }
        
        /// <summary>
        /// Tags only the selected media by default. In multiple mode, it passes an array copy of
        /// every item in the filtered list.
        /// </summary>
        public virtual MediaTaggingPageViewModel GetTagViewModel(bool isMultipleTagging = false)
        {
            if (!isMultipleTagging)
            {
                return new MediaTaggingPageViewModel(SelectedMedia, null);
            }
            
            return new MediaTaggingPageViewModel(NotDisabledFiles.Value.ToArray(), null);
        }
        
        /// <summary>
        /// Loads comments for the selected media as a Media comment. AllowComment is set only when
        /// this instance is the album subclass.
        /// </summary>
        public CommentPagedListViewModel GenerateCommentViewModel()
        { 
            CommentPagedListViewModel commentViewModel = 
                new CommentPagedListViewModel(new CommentItem { Id = SelectedMedia.Id, Type = CommentType.Media });
            
            if (this is MediaFilesPlayerOverviewPageFromAlbumViewModel albumViewModel)
            {
                commentViewModel.AllowComment = albumViewModel.SelectedMedia.AllowComments;
            }

            return commentViewModel;
        }

        /// <summary>
        /// The view permission goes through AllowToViewComment, which also depends on the
        /// constructor flag and the communication block. The comment permission comes straight from
        /// the media's AllowComments.
        /// </summary>
        public CommentButtonViewModel GenerateCommentButtonViewModel()
        {
            CommentButtonViewModel viewModel = new CommentButtonViewModel(
                new CommentButtonViewModel.CommentButtonViewModelArgument
                {
                    CommentCount = SelectedMedia.CommentCount,
                    AllowToViewComment = AllowToViewComment,
                    AllowToMakeComment = SelectedMedia.AllowComments
                }
            );

            return viewModel;
        }

        #region Quick Tag Button

        /// <summary>
        /// Shown only to a guardian, on media whose tagging can be edited, when the domain service
        /// returns at least one child.
        /// </summary>
        public bool ShouldShowQuickTagButton
        {
            get
            {
                if (ProfileManager.Instance.IsGuardian() && SelectedMedia?.AllowToEditTagging == true)
                {
                    return ChildrenInstitutionProfilesForQuickTagging.Any();
                }

                return false;
            }
        }

        /// <summary>
        /// With exactly one child, the text offers to add or remove that child by name. With
        /// several children, it says add when none are tagged and edit when any is tagged. For
        /// example, two children with one tagged gives the edit text.
        /// </summary>
        public string QuickTagButtonText
        {
            get
            {
                if (SelectedMedia == null)
                    return string.Empty;

                var childrenProfiles = ChildrenInstitutionProfilesForQuickTagging;
                var mediaTags = SelectedMedia.Tags;
                var isChildTagged = childrenProfiles.Intersect(mediaTags, RecipientViewModelComparer).Any();

                if (childrenProfiles.Count == 1)
                {
                    return !isChildTagged ? GetAddTagOfChildText(childrenProfiles[0].FirstName) : GetRemoveTagOfChildText(childrenProfiles[0].FirstName);
                }

                return !isChildTagged ? AddTagsOfMyChildrenText : EditTagsOfMyChildrenText;
            }
        }

        /// <summary>
        /// Recomputed by the domain service on every access, so the callers below each take a local
        /// copy before using it.
        /// </summary>
        public List<ProfileRecipientViewModel> ChildrenInstitutionProfilesForQuickTagging =>
            DomainService.GetQuickTaggingChildrenForMediaFile(SelectedMedia);

        /// <summary>
        /// Builds one option per child. DataIndex is the child's position in the children list, so
        /// a choice maps back to that list as built here. The title is the remove text when the
        /// child is already tagged and the add text otherwise.
        /// </summary>
        public List<DynamicOptionItem> GetOptionsForQuickTagging()
        {
            if (SelectedMedia == null)
                return new List<DynamicOptionItem>();

            var childrenProfiles = ChildrenInstitutionProfilesForQuickTagging;
            var mediaTags = SelectedMedia.Tags;
            var alreadyTaggedChildren = childrenProfiles.Intersect(mediaTags, RecipientViewModelComparer).Cast<ProfileRecipientViewModel>();

            return childrenProfiles.Select((child, index) => new DynamicOptionItem
            {
                Title = alreadyTaggedChildren.Any(x => x.InstitutionProfileId == child.InstitutionProfileId)
                    ? GetRemoveTagOfChildText(child.FirstName)
                    : GetAddTagOfChildText(child.FirstName),
                DataIndex = index
            }).ToList();
        }

        /// <summary>
        /// Toggles the tag locally before the request. It adds the profile when no tag shares its
        /// InstitutionProfileId, and otherwise removes every matching tag. The toast and the
        /// callback run only when the update succeeds.
        /// </summary>
        public async Task UpdateQuickTagging(ProfileRecipientViewModel profile, Action<AulaMediaResultViewModel> onTagChanged)
        {
            if (profile != null && SelectedMedia != null)
            {
                var isAddingTag = SelectedMedia.Tags.All(x => x.InstitutionProfileId != profile.InstitutionProfileId);

                if (isAddingTag)
                {
                    SelectedMedia.Tags.Add(profile);
                }
                else
                {
                    SelectedMedia.Tags.RemoveAll(x => x.InstitutionProfileId == profile.InstitutionProfileId);
                }

                // Sends the selected media as a single-element list.
                var result = await FileServiceManager.UpdateAttachments(CollectionUtils.ToSingleElementList(SelectedMedia));

                if (result.Success)
                {
                    var toastMessage = isAddingTag ? ChildTagIsAddedToastText : ChildTagIsRemovedToastText;
                    var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
                    dialogService.ShowToast(toastMessage, AulaToastType.Success, true);

                    onTagChanged?.Invoke(SelectedMedia);
                }
            }
        }

        #endregion


        #region Selection

        /// <summary>
        /// Computes the indexes by comparing the given files against the filtered list.
        /// </summary>
        public List<int> GetIndexesOfNewMediaFiles(List<AulaMediaResultViewModel> newFiles)
        {
            return Utils.GetListIndexesFromOriginalList(NotDisabledFiles.Value, newFiles);
        }

        #endregion

        #region Body

        /// <summary>
        /// Null when there is no selected media or no creator. Otherwise an avatar is set up from
        /// the creator's ids, role and names.
        /// </summary>
        [JsonIgnore] public ImageViewModel CreatorAvt
        {
            get
            {
                ImageViewModel image = new ImageViewModel();

                if (SelectedMedia?.Creator is null)
                {
                    return null;
                }

                AulaFileResultProfileDto creator = SelectedMedia.Creator;
                image.InitUser(creator.ProfileId, creator.PortalRoleEnum, creator.Name,
                    creator.ShortName, null, creator.InstProfileId);

                return image;
            }
        }

        /// <summary>
        /// The first shared group's name. It is empty when the album has no groups or when the
        /// album or media is missing.
        /// </summary>
        [JsonIgnore]
        public string ShareWithString
        {
            get
            {
                List<ShareWithGroupDto> sharedGroups = SelectedMedia?.Album?.SharedGroups;

                if (sharedGroups == null || !sharedGroups.Any()) return string.Empty;

                return sharedGroups.First().Name;
            }
        }
        /// <summary>
        /// For example, three shared groups give " + 2 " followed by the translated "others".
        /// </summary>
        [JsonIgnore]
        public string ShareWithMoreString => GenerateMoreText(SelectedMedia?.Album?.SharedGroups?.Count ?? 0);

        /// <summary>
        /// Builds a temporary recipient with a fixed Employee role from the creator's name and
        /// metadata, so its DisplayName can be used. The formatted creation date is then appended
        /// after a dash.
        /// </summary>
        [JsonIgnore]
        public string CreationInfoString
        {
            get
            {
                if (SelectedMedia?.Creator == null) return string.Empty;
                var name = SelectedMedia.Creator.Name;
                var portalRole = PortalRole.Employee;
                var institutionMetadata = SelectedMedia.Creator.Metadata;
                var profileViewModel = new ProfileRecipientViewModel(entityName: name, shortName: null,
                    role: portalRole, institutionProfileId: null,
                    relationType: UserRelationType.Others, mainGroup: null,
                    metadata: institutionMetadata);
                return profileViewModel.DisplayName + " - " +
                       DateUtils.GetCommonDateTimeFormat(SelectedMedia.CreationDate);
            }
        }

        [JsonIgnore]
        public string ImageTitleString => SelectedMedia?.Title ?? string.Empty;

        /// <summary>
        /// The first tag's display name. It is empty when there are no tags or no media.
        /// </summary>
        [JsonIgnore]
        public string TagsString
        {
            get
            {
                List<ProfileRecipientViewModel> tags = SelectedMedia?.Tags;

                if (tags != null && !tags.Any()) return string.Empty;

                return tags?.FirstOrDefault()?.DisplayName ?? string.Empty;
            }
        }

        /// <summary>
        /// Counts of 0 or 1 give an empty string. A count of 4 gives " + 3 " followed by the
        /// translated "others".
        /// </summary>
        public static string GenerateMoreText(int totalCount)
        {
            if (totalCount > 1)
                return $" + {totalCount - 1} {"MESSAGE_OTHERS".Translate()}";

            return string.Empty;
        }

        [JsonIgnore]
        public string TagsMoreString => GenerateMoreText(SelectedMedia?.Tags?.Count ?? 0);

        /// <summary>
        /// Falls back to an empty list when the media's list is null.
        /// </summary>
        [JsonIgnore]
        public List<ImageViewModel> TagsRelationImageModels => SelectedMedia.TagsRelationImageModels ?? new List<ImageViewModel>();

        [JsonIgnore]
        public string Description => SelectedMedia?.Description;

        /// <summary>
        /// The base page never shows invitees. Subclasses can override this.
        /// </summary>
        [JsonIgnore]
        public virtual bool IsShowInvitee => false;

        [JsonIgnore]
        public virtual bool IsShowTitle => !string.IsNullOrEmpty(ImageTitleString);

        [JsonIgnore]
        public virtual bool IsShowDescription => !string.IsNullOrEmpty(Description);

        /// <summary>
        /// Follows TagsString, so it is shown only when the first tag has a non-empty display name.
        /// </summary>
        [JsonIgnore]
        public bool IsShowTag => !string.IsNullOrEmpty(TagsString);

        [JsonIgnore]
        public bool IsShowCreationInfo => true;

        #endregion
    }
}
