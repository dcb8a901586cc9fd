/*
 * Builds the full recipients page: every recipient becomes a RecipientDisplayEntity, and the
 * entities are split into titled sections that each hold a sorted list. Which section an entity
 * lands in depends on the filter grouping: portal role, implicit versus direct sharing, or a
 * single custom header. The constructor taking a RecipientLabelViewModel also remembers that view
 * model and the action flag, which UpdateMissingAnswerList reuses when it reloads the list from
 * the calendar service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using I18NPortable;

namespace TellaRa.ViewModels
{
    public class RecipientsDisplayPageViewModel
    {
        public static string DEFAULT_PAGE_TITLE => "RECIPIENT_VIEW_PAGE_TITLE".Translate().ToUpper();

        public static string GROUP_SECTION_TITLE => "SEARCH_RECIPIENT_GROUP".Translate();

        public static string COMMON_INBOX_SECTION_TITLE => "INSTITUTION_ROLE_OTHER".Translate();

        public static string IMPLICIT_SHARING_TITLE => "IMPLICIT_SHARING_TITLE".Translate();

        public static string DIRECT_SHARING_TITLE => "DIRECT_SHARING_TITLE".Translate();

        public List<RecipientsListByTypeEntity> EntitiesBySections { get; set; }

        /// <summary>
        /// Falls back to the translated default title when no title, or only whitespace, has been
        /// set.
        /// </summary>
        public String PageTitle
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_pageTitle))
                    return DEFAULT_PAGE_TITLE;

                return _pageTitle;
            }
            set => _pageTitle = value;
        }

        public object TitleIcon { get; set; }

        public Action<long> OpenVacationAction;

        public long? VacationRegistrationId;
        
        public bool HideProfilePicture { get; set; }

        private RecipientLabelViewModel _viewModel;
        private bool _hasAction;

        private string _pageTitle;

        public RecipientsDisplayPageViewModel(IEnumerable<ISearchRecipientCellData> data, RecipientFilterGrouping filterGrouping = RecipientFilterGrouping.PortalRole)
        {
            // Entities built this way get no action flag and use their own result text.
            var entities = data.Select(x => new RecipientDisplayEntity(x)).ToList();
            EntitiesBySections = GetEntityListGroupBySection(entities, filterGrouping);
        }

        public RecipientsDisplayPageViewModel(RecipientLabelViewModel viewModel, bool hasAction = false)
        {
            _viewModel = viewModel;
            _hasAction = hasAction;
            // Each entity takes its text from the label view model, so any GetRecipientDisplayText
            // handler attached to it applies here.
            var entities = viewModel.Recipients.Select(x => new RecipientDisplayEntity(x, viewModel.GetRecipientText(x), hasAction)).ToList();
            EntitiesBySections = GetEntityListGroupBySection(entities, viewModel.FilterGrouping, _viewModel?.CustomHeaderText);
        }

        public RecipientsDisplayPageViewModel(List<RecipientDisplayEntity> entities, RecipientFilterGrouping filterGrouping = RecipientFilterGrouping.PortalRole)
        {
            EntitiesBySections = GetEntityListGroupBySection(entities, filterGrouping);
        }

        private List<RecipientsListByTypeEntity> GetEntityListGroupBySection(List<RecipientDisplayEntity> entities, RecipientFilterGrouping filterGrouping = RecipientFilterGrouping.PortalRole, string customHeaderText = null)
        {
            // Section keys come from GetRecipientSectionText; within a section entities sort by
            // RegularText, and the heading gets the count appended, e.g. three entities under
            // "Group" give "Group (3)".
            var groupedBySection = entities.GroupBy(x => GetRecipientSectionText(x, filterGrouping, customHeaderText));
            // Implicit-and-direct sharing sections sort by key in descending order; every other
            // grouping sorts ascending.
            return (filterGrouping == RecipientFilterGrouping.ImplicitAndDirectSharing ? groupedBySection.OrderByDescending(group => group.Key) : groupedBySection.OrderBy(group => group.Key))
                .Select(grouping =>
                {
                    var listByType = grouping.OrderBy(y => y.RegularText).ToList();
                    var sectionName = $"{grouping.Key} ({listByType.Count})";
                    return new RecipientsListByTypeEntity(listByType, sectionName);
                })
                .ToList();
        }

        string GetRecipientSectionText(RecipientDisplayEntity entity, RecipientFilterGrouping filterGrouping = RecipientFilterGrouping.PortalRole, string customHeaderText = null)
        {
            switch (filterGrouping)
            {
                case RecipientFilterGrouping.PortalRole:
                    return GetRecipientSectionTextForPortalRole(entity);
                case RecipientFilterGrouping.ImplicitAndDirectSharing:
                    return GetRecipientSectionTextForImplicitAndDirectSharing(entity);
                // With no custom header, all entities share one section with an empty key, so its
                // heading is a space and the count, such as " (5)".
                case RecipientFilterGrouping.None:
                    return customHeaderText ?? string.Empty;
                default:
                    // Any other grouping value stops the page build with an exception.
                    throw new InvalidOperationException("filterGrouping is not handled");
            }
        }

        string GetRecipientSectionTextForImplicitAndDirectSharing(RecipientDisplayEntity entity)
        {
            if (entity.RecipientViewModel is IDocumentRecipient documentRecipient)
                return documentRecipient.IsImplicitSharing ? IMPLICIT_SHARING_TITLE : DIRECT_SHARING_TITLE;
            else
                return entity.RecipientViewModel.Text;
        }

        string GetRecipientSectionTextForPortalRole(RecipientDisplayEntity entity)
        {
            if (entity.RecipientViewModel != null)
            {
                if (entity.RecipientViewModel is ProfileRecipientViewModel profileViewModel)
                    return profileViewModel.PortalRole.ToFriendlyString();

                if (entity.RecipientViewModel is GroupRecipientViewModel || entity.RecipientViewModel is RecipientRoleGroupingViewModel)
                    return GROUP_SECTION_TITLE;
            }

            // Reached for common inboxes, other recipient types, and entities with no
            // RecipientViewModel, such as those built from a file profile or share group.
            return COMMON_INBOX_SECTION_TITLE;
        }

        public async Task<List<RecipientsListByTypeEntity>> UpdateMissingAnswerList(long _vacationRegistrationId)
        {
            // Reloads the vacation registration and rebuilds the sections from its missing-respond
            // recipients; a null anywhere along that chain yields an empty section list.
            var _data = await new CalendarServiceManager().GetVacationRegistrationDetailViewModel(_vacationRegistrationId);
            
            var data = _data?.RecipientLabelViewModelForMissingRespond?.Recipients?.Select(x => new RecipientDisplayEntity(x, _data.RecipientLabelViewModelForMissingRespond.GetRecipientText(x), _hasAction))
                .ToList() ?? new List<RecipientDisplayEntity>();

            // Reads _viewModel, which only the RecipientLabelViewModel constructor sets.
            EntitiesBySections = GetEntityListGroupBySection(data, _viewModel.FilterGrouping);
            return EntitiesBySections;
        }
    }
}
