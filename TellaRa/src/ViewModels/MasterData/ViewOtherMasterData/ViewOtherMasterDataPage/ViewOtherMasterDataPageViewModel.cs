/*
 * Backs a page that lists the answers to one chosen reference-data question, which is either a
 * consent or an additional-data question, for one chosen recipient. The constructor fixes the
 * recipient and the question, and the title, labels and optional yes/no texts come from the
 * question's concrete type. RefreshData and LoadMoreData fetch pages through a new service manager
 * on each call. Both build their request in GetAnswerRequestModel from the recipient, the
 * question, the current Page and the sort and filter selection in FilterAndSort. Data collects the
 * loaded items, and ShouldLoadMore tells the view whether to ask for another page.
 */
using TellaRa.Enums.Profile;
using TellaRa.Models.PersonalReferenceData;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.ContactList;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage
{
    public class ViewOtherMasterDataPageViewModel : BaseViewModel
    {
        public static string OPTIONAL_YES_QUESTION_TITLE => $"{"STAMKORT_OPTIONAL_YES_QUESTION_TITLE".Translate()}:";

        public static string OPTIONAL_NO_QUESTION_TITLE => $"{"STAMKORT_OPTIONAL_NO_QUESTION_TITLE".Translate()}:";

        public static string FILTER_BTN_TEXT => "MESSAGE_TOOLBAR_FILTER".Translate();

        public static string SORT_BTN_TEXT => "MESSAGE_TOOLBAR_SORT_DIVIDER".Translate();

        public static string FILTER_AND_SORT_TEXT => "CONTACT_LIST_SORT_BUTTON".Translate();

        public string NO_DATA_TEXT
        {
            get
            {
                // Falls back to the generic data key when FilterAndSort or its selection is null,
                // or when the profile has no key of its own. For example, Guardian puts the
                // translated guardian word, in lower case, into the translated no-data sentence.
                var profileKind = FilterAndSort?.ChoosingProfileType?.FilteringProfile switch
                {
                    ContactListFilteringProfileTypeEnum.Boy => "CONTACT_LIST_FILTER_BOY",
                    ContactListFilteringProfileTypeEnum.Girl => "CONTACT_LIST_FILTER_GIRL",
                    ContactListFilteringProfileTypeEnum.Employee => "CONTACT_LIST_FILTER_EMPLOYEE",
                    ContactListFilteringProfileTypeEnum.Guardian => "CONTACT_LIST_FILTER_GUARDIAN",
                    ContactListFilteringProfileTypeEnum.AllChildren => "CONTACT_LIST_FILTER_NO_CHILDREN",
                    _ => "CONTACT_LIST_FILTER_DATA"
                };

                return string.Format("STAMKOR_NO_DATA_TEXT".Translate(), profileKind.Translate().ToLower());
            }
        }

        public List<PersonalReferenceAnswerDataItemViewModel> Data { get; set; } = new List<PersonalReferenceAnswerDataItemViewModel>();

        public ViewOtherMasterDataSortAndFilterViewModel FilterAndSort { get; } = new ViewOtherMasterDataSortAndFilterViewModel();

        public ViewOtherMasterDataPageViewModel(RecipientViewModel chosenRecipient, IPersonalReferenceQuestionDataViewModel chosenMasterData)
        {
            ChosenRecipient = chosenRecipient;
            ChosenMasterData = chosenMasterData;
        }

        /// <summary>
        /// Profile filtering is hidden only for a single-profile recipient, whose request is
        /// already limited to one institution profile id.
        /// </summary>
        public bool ShowProfileFiltering => ChosenRecipient is not ProfileRecipientViewModel;

        public string QuestionLabel => ChosenMasterData.Text;

        public string PageTitle
        {
            get
            {
                // Consent questions get an upper-case sharing title, additional-data questions get
                // a title chosen by IsPermissionQuestion, and any other type gets an empty title.
                if (ChosenMasterData is PersonalReferenceQuestionConsentViewModel)
                {
                    return "SHARING_CONTACT_INFORMATION".Translate().ToUpper();
                }

                if (ChosenMasterData is PersonalReferenceQuestionAdditionalDataViewModel personalReferenceQuestionAdditionalData)
                {
                    return personalReferenceQuestionAdditionalData.IsPermissionQuestion
                        ? "VIEW_OTHER_MASTERDATA_ADDITIONAL_DATA_PERMISSION_QUESTION_TITLE".Translate()
                        : "VIEW_OTHER_MASTERDATA_ADDITIONAL_DATA_NORMAL_QUESTION_TITLE".Translate();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// True only for an additional-data question whose optional yes text is non-empty. The no
        /// variant below follows the same rule.
        /// </summary>
        public bool ShowOptionalYesQuestion => (ChosenMasterData as PersonalReferenceQuestionAdditionalDataViewModel) is not null && !string.IsNullOrEmpty((ChosenMasterData as PersonalReferenceQuestionAdditionalDataViewModel).OptionalQuestionForYes);

        public bool ShowOptionalNoQuestion => (ChosenMasterData as PersonalReferenceQuestionAdditionalDataViewModel) is not null && !string.IsNullOrEmpty((ChosenMasterData as PersonalReferenceQuestionAdditionalDataViewModel).OptionalQuestionForNo);

        public string OptionalYesQuestion => (ChosenMasterData as PersonalReferenceQuestionAdditionalDataViewModel)?.OptionalQuestionForYes ?? string.Empty;

        public string OptionalNoQuestion => (ChosenMasterData as PersonalReferenceQuestionAdditionalDataViewModel)?.OptionalQuestionForNo ?? string.Empty;

        public RecipientViewModel ChosenRecipient { get; }

        public IPersonalReferenceQuestionDataViewModel ChosenMasterData { get; }

        public int Page { get; set; }

        public bool ShouldLoadMore { get; set; }

        public async Task RefreshData()
        {
            // Paging restarts at page 1, and Data is emptied before the await, so the list stays
            // empty while the request runs.
            Page = 1;

            Data.Clear();

            PersonalReferenceDataServiceManager personalReferenceDataServiceManager = new();

            var newData = await personalReferenceDataServiceManager.GetPersonalReferenceAnswerData(GetAnswerRequestModel());

            // An empty first page turns off further loading.
            ShouldLoadMore = newData.Any();

            Data.AddRange(newData);
        }

        public async Task<int[]> LoadMoreData()
        {
            // Page is advanced before the request because GetAnswerRequestModel reads it.
            Page++;

            PersonalReferenceDataServiceManager personalReferenceDataServiceManager = new();

            var newData = await personalReferenceDataServiceManager.GetPersonalReferenceAnswerData(GetAnswerRequestModel());

            if (newData.Any())
            {
                ShouldLoadMore = newData.Any();
            }
            else
            {
                // An empty page undoes the increment. From Page 3 the call asks for page 4, gets
                // nothing, and leaves Page at 3 with loading stopped.
                Page--;

                ShouldLoadMore = false;
            }

            Data.AddRange(newData);

            // Gives the helper the new items and the full Data list, and returns its result as an
            // array.
            return Utils.GetListIndexesFromOriginalList(newData.ToList(), Data).ToArray();
        }

        public bool ShouldPushToAdditionalMasterData => FilterAndSort.ChoosingProfileType.FilteringProfile is ContactListFilteringProfileTypeEnum.AllChildren or ContactListFilteringProfileTypeEnum.Boy or ContactListFilteringProfileTypeEnum.Girl;

        GetPersonalReferenceDataAnswerRequestModel GetAnswerRequestModel()
        {
            long? groupId = null;

            long? institutionProfileId = null;

            // A profile recipient sets only the institution profile id, a group recipient sets
            // only the group id, and any other recipient leaves both null.
            if (ChosenRecipient is ProfileRecipientViewModel recipientProfile)
            {
                institutionProfileId = recipientProfile.InstitutionProfileId;
            }
            else if (ChosenRecipient is GroupRecipientViewModel recipientGroup)
            {
                groupId = recipientGroup.GroupId;
            }

            // The question Id goes into ConsentId for consent questions and into AdditionalDataId
            // otherwise, and the other field stays null.
            bool isConsent = ChosenMasterData is PersonalReferenceQuestionConsentViewModel;

            return new GetPersonalReferenceDataAnswerRequestModel
            {
                IsConsent = isConsent,
                AdditionalDataId = isConsent ? null : ChosenMasterData.Id,
                ConsentId = !isConsent ? null : ChosenMasterData.Id,
                SortField = FilterAndSort.ChosenSortType.Value,
                Order = FilterAndSort.ChosenSortType.SortOrder,
                Filter = FilterAndSort.ChoosingProfileType.FilteringProfile,
                GroupId = groupId,
                Page = Page,
                InstitutionProfileId = institutionProfileId
            };
        }
    }
}
