using CommonServiceLocator;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Exceptions.API;
using TellaRa.Interfaces;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Web;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.SQLiteData.Managers;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DomainService.Posts;
using TellaRa.DTOs.Group.RequestModel;
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.Posts.Api;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.Post
{
    /// <summary>
    /// The create and edit post form. It is also what a post draft is saved as, so the form state
    /// is plain serialisable properties.
    /// </summary>
    public class EditPostViewModel : IViewModelValidation
    {
        /// <summary>
        /// Flags: a draft is opened to create a post, so DraftPost holds the Create bit.
        /// </summary>
        [Flags]
        public enum EditPostActionTypeEnum
        {
            None = 0,
            Create = 1,
            Edit = 2,
            DraftPost = Create | 4
        }

        public static string AccessSaveButtonLabel => "ACCESS_SAVE_POST".Translate();
        public static string EXPIRE_TIME_TEXT => "POSTS_EXPIRE_TIME".Translate();
        public static string PUBLISH_TIME_TEXT => "POSTS_PUBLISH_TIME".Translate();
        public static string MARK_ALLOW_COMMENT_TEXT => "POSTS_ALLOW_COMMENTS".Translate();
        public static string MARK_AS_IMPORTANT_TEXT => "POSTS_MARK_AS_IMPORTANT".Translate();
        public static string POST_HIGH_PRIORITY => "POSTS_HIGH_PRIORITY".Translate();
        public static string SEARCH_RECIPIENTS => "POSTS_SEARCH_RECIPIENTS".Translate();
        public static string SELECT_PERIOD_TEXT => "SELECT_PERIOD".Translate();

        public EditPostViewModel()
        {
            var now = DateUtils.DiscardSecond(DateTime.Now);
            PublishAt = now;
            SelectedTimePeriod = new CommonTimePeriodViewModel(TimePeriod.OneYear);
            ExpireAt = SelectedTimePeriod.GetEndDateTime(now) ?? now.AddYears(1);
            // A new post is written at the first institution where the user may write posts; the
            // form's institution picker starts on it.
            Institution = InstitutionProfilesThatCanCreatePosts.FirstOrDefault();
        }

        /// <summary>
        /// Opens an existing post for editing.
        /// </summary>
        public EditPostViewModel(PostViewModel post) : this()
        {
            EditPostActionType = EditPostActionTypeEnum.Edit;
            PostId = post.Id;
            Subject = post.Subject;
            Content = post.Content;
            AllowComment = post.AllowComments;
            IsImportant = post.IsImportant;
            ImportantFromDate = post.ImportantFrom;
            ImportantToDate = post.ImportantTo;
            PublishAt = post.PublishAt;
            ExpireAt = post.ExpireAt;
            SelectedTimePeriod = CommonTimePeriodViewModel.GetTimePeriodFromStartAndEndTime(post.PublishAt, post.ExpireAt);
            Attachments = post.Attachments.Select(AulaFileResultViewModel.Create).ToList();
            SharedGroupIds = post.SharedWithGroups?.Select(x => x.Id).ToList() ?? new List<long>();
            Institution = InstitutionProfilesThatCanCreatePosts.FirstOrDefault(x => x.InstitutionCode == post.InstitutionCode)
                          ?? new InstitutionViewModel { InstitutionCode = post.InstitutionCode };
        }

        [JsonIgnore]
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        public EditPostActionTypeEnum EditPostActionType { get; set; } = EditPostActionTypeEnum.Create;

        /// <summary>
        /// Null for a post not created yet.
        /// </summary>
        public long? PostId { get; set; }

        [Required(ErrorMessageKey = "POSTS_VALIDATION_SUBJECT_REQUIRED")]
        public string Subject { get; set; }

        public string Content { get; set; }

        public bool AllowComment { get; set; } = true;

        public bool IsImportant { get; set; }

        public DateTime? ImportantFromDate { get; set; }

        public DateTime? ImportantToDate { get; set; }

        public DateTime PublishAt { get; set; }

        public DateTime ExpireAt { get; set; }

        public CommonTimePeriodViewModel SelectedTimePeriod { get; set; }

        public InstitutionViewModel Institution { get; set; }

        public string InstitutionCode => Institution?.InstitutionCode;

        /// <summary>
        /// The files already on the server, and the new ones that are uploaded when the post is
        /// sent.
        /// </summary>
        public List<AulaFileResultViewModel> Attachments { get; set; } = new();

        [JsonIgnore]
        public List<IMetaDataFileViewModel> UploadFiles { get; set; } = new();

        [JsonIgnore]
        public ViewModelUtils Utils => ViewModelUtils.Instance;

        [JsonIgnore]
        public List<ISearchRecipientCellData> Recipients { get; set; } = new();

        /// <summary>
        /// The groups the post is shared with when it is not picked through Recipients: the group
        /// of a group dashboard, or the groups of a post being edited.
        /// </summary>
        public List<long> SharedGroupIds { get; set; } = new();

        /// <summary>
        /// Set when the post is written from a group dashboard; that group is then the only
        /// recipient.
        /// </summary>
        public long? BoundGroupId { get; set; }

        public bool IsModifyingPost => (EditPostActionType & EditPostActionTypeEnum.Edit) == EditPostActionTypeEnum.Edit;

        public bool AllowToChooseRecipient => BoundGroupId == null && !IsModifyingPost;

        [JsonIgnore]
        [IsTrue(ErrorMessageKey = "POSTS_VALIDATION_RECIPIENT_REQUIRED")]
        public bool IsAnyRecipientChosen => Recipients.Any() || SharedGroupIds.Any() || BoundGroupId != null;

        public bool ShouldShowMarkAsImportantCheckBox => ProfileManager.Instance.IsEmployee();

        public bool ShouldEnablePublishAtDatePicker => PostsDomainService.ShouldEnablePublishAtDatePicker(EditPostActionType, PublishAt);

        public DateTime PublishAtMinimumDate => DateTime.Now;

        /// <summary>
        /// A post stays up at least 15 minutes.
        /// </summary>
        public DateTime ExpireAtMinimumDate => PublishAt.AddMinutes(15);

        [JsonIgnore]
        public List<CommonTimePeriodViewModel> AvailableTimePeriods =>
            Enum.GetValues<TimePeriod>().Select(x => new CommonTimePeriodViewModel(x)).ToList();

        /// <summary>
        /// The institutions where the user may write posts.
        /// </summary>
        [JsonIgnore]
        public List<InstitutionViewModel> InstitutionProfilesThatCanCreatePosts =>
            ProfileManager.Instance.Profile?.Institutions?
                .Where(x => PermissionUtils.HasRightOnInstitution(PermissionEnum.WRITE_POST, x.InstitutionCode))
                .Select(x => new InstitutionViewModel(x))
                .ToList() ?? new List<InstitutionViewModel>();

        public DateTime GetEndDateTimeFromTimePeriod() => SelectedTimePeriod?.GetEndDateTime(PublishAt) ?? ExpireAt;

        /// <summary>
        /// A chosen period shows when the post expires; "no period" shows the plain text.
        /// </summary>
        public static string GetCustomTextForTimePeriod(CommonTimePeriodViewModel period)
        {
            if (period == null || period.Period == TimePeriod.None)
                return period?.Text ?? string.Empty;
            return period.Text;
        }

        public void BindGroupInfo(Group group)
        {
            if (group == null)
                return;
            BoundGroupId = group.Id;
            Institution ??= InstitutionProfilesThatCanCreatePosts.FirstOrDefault(x => x.InstitutionCode == group.InstitutionCode);
        }

        public Task OnAllowCommentChanged(bool allowComment)
        {
            AllowComment = allowComment;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The groups the post goes to: the picked recipients, the bound group and the groups kept
        /// from the post being edited, each once.
        /// </summary>
        public LinkedGroupRequestModel[] GetSharedWithGroups()
        {
            var groups = ISearchRecipientCellDataHelper.ConvertIntoLinkedGroupRequestModel(Recipients);
            var extraIds = SharedGroupIds.Concat(BoundGroupId.HasValue ? new[] { BoundGroupId.Value } : Array.Empty<long>());
            foreach (var id in extraIds.Where(id => groups.All(g => g.GroupId != id)))
            {
                groups.Add(new LinkedGroupRequestModel { GroupId = id });
            }
            return groups.ToArray();
        }

        /// <summary>
        /// The publish and expiry times are put right first (a publish time already past becomes
        /// now, an expiry too close gets moved), then the post is created or saved.
        /// </summary>
        public CreatePostApiParameter ToApiParameter()
        {
            var (publishAt, expireAt) = PostsDomainService.GetCorrectPublishAndExpireTime(PublishAt, ExpireAt);
            PublishAt = publishAt;
            ExpireAt = expireAt;

            return new CreatePostApiParameter
            {
                Id = PostId ?? 0,
                Title = Subject,
                Content = Content,
                InstitutionCode = InstitutionCode,
                CreatorInstitutionProfileId = Institution?.InstitutionProfileId,
                AllowComments = AllowComment,
                IsImportant = IsImportant,
                ImportantFrom = IsImportant ? ImportantFromDate.GetDateStringFormatForRequestApi() : null,
                ImportantTo = IsImportant ? ImportantToDate.GetDateStringFormatForRequestApi() : null,
                SharedWithGroups = GetSharedWithGroups(),
                AttachmentIds = Attachments?.Select(x => x.Id).ToArray() ?? Array.Empty<long>(),
                PublishAt = PublishAt,
                ExpireAt = ExpireAt
            };
        }

        /// <summary>
        /// Validates, uploads the new files, then creates or saves the post; a sent post's draft
        /// is deleted. A failed validation or upload gives an unsuccessful response and sends
        /// nothing.
        /// </summary>
        public async Task<AulaServiceResponse<CreatePostResult>> SendRequest(string draftKey, IUploadingFileProcessingDelegate processingDelegate = null)
        {
            var validation = await ValidatorManager.Validate(this);
            if (!validation.Success)
                return NotSent();

            var parameter = ToApiParameter();
            if (UploadFiles?.Any() == true)
            {
                try
                {
                    parameter.AttachmentIds = (await Utils.UploadFilesV2(UploadFiles, Attachments,
                        Institution?.InstitutionProfileId ?? 0, InstitutionCode, processingDelegate: processingDelegate)).ToArray();
                }
                catch (PushAttachmentException)
                {
                    return NotSent();
                }
            }

            var serviceManager = new PostServiceManager();
            var response = IsModifyingPost
                ? await serviceManager.EditPost(parameter)
                : await serviceManager.CreatePost(parameter);
            if (response?.Success == true && !string.IsNullOrEmpty(draftKey))
                ServiceLocator.Current.GetInstance<SQLitePostDraftManager>().Delete(draftKey);
            return response ?? NotSent();
        }

        private static AulaServiceResponse<CreatePostResult> NotSent()
        {
            var response = new AulaServiceResponse<CreatePostResult>();
            response.SetManualErrorMessage("POSTS_NOT_SENT");
            return response;
        }

        /// <summary>
        /// The recipient search of the form: groups of the chosen institution, as the post module
        /// shares posts with groups only.
        /// </summary>
        public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetSearchRecipientSelectionPageViewModel() =>
            SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(GetRecipientTask, SearchRecipientTypeEnum.Group,
                isSingleSelection: false, allowCallOnInitialFocus: ProfileManager.Instance.IsEmployee());

        private async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientTask(string text,
            CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null) =>
            await RecipientViewModel.GetAutoCompleteGroupDatas(new SearchRecipientParameters(text)
            {
                GroupSearchScope = SearchRecipientParameters.GroupSearchScopeEnum.Institutional,
                DocTypes = SearchRecipientParameters.SearchRecipientDocTypeEnum.Group,
                InstCode = InstitutionCode,
                FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Overview,
            }, ctoken);
    }
}
