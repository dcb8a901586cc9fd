/*
 * Drives the page that lists the institutions whose opening hours and closed days can be viewed.
 * The list is rebuilt on construction and whenever the profile bar changes. Employees see their
 * institutions, filtered by the presence filters the service manager returns. Other users see the
 * institutions of their selected children, keeping only children the service reports a state for.
 * Navigation is handed straight to the page interface.
 */
using TellaRa.Models.ComeGo;
using TellaRa.Models.Institutions;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Models.ProfileModels;
using TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays
{
    public class OpeningHoursAndClosedDaysInstitutionListPageViewModel
    {
        private OpeningHoursAndClosedDaysInstitutionListInterface _institutionListInterface;
        private ComeGoServiceManager _comeGoServiceManager;

        public static string OPENING_HOURS_NO_ACCESS =>
            "COME_GO_NOT_AVAILABLE".Translate();

        public OpeningHoursAndClosedDaysInstitutionListPageViewModel(OpeningHoursAndClosedDaysInstitutionListInterface institutionListInterface, ComeGoServiceManager comeGoServiceManager)
        {
            _institutionListInterface = institutionListInterface;
            _comeGoServiceManager = comeGoServiceManager;
            UpdateInstitutionList();
        }
        
        public void ProfileBarChanged()
        {
            UpdateInstitutionList();
        }
        
        public void GoToOpeningHoursAndClosedDaysOverviewPage(Institution institution)
        {
            _institutionListInterface.GoToOpeningHoursAndClosedDaysOverviewPage(institution);
        }

        /// <summary>
        /// Keeps only institutions whose code appears among the presence filters returned for the
        /// whole code list. A null response yields an empty list rather than the unfiltered input,
        /// so the page then lists nothing.
        /// </summary>
        public async Task<List<Institution>> FilteredInvalidInstitution(List<Institution> institutions)
        {
            var institutionCodes = institutions.Select(x => x.InstitutionCode).ToList();
            PresenceFilterResultModel[] presenceFilters = await _comeGoServiceManager.GetPresenceFilters(institutionCodes); 
            if (presenceFilters != null)
            {
                List<string> validInstitutionCodes = presenceFilters.Select(x => x.InstitutionCode).ToList();
                List<Institution> filteredInstitutions = institutions.Where(x => validInstitutionCodes.Contains(x.InstitutionCode)).ToList();
                return filteredInstitutions;
            }
            return new List<Institution>();
        }

        public async Task<List<ChildProfile>> FilteredInvalidChildren(List<ChildProfile> children)
        {
            // Children are matched by InstProfileId against the InstitutionProfileId of each
            // returned state. As with institutions, a null state list hides every child.
            List<ChildStatus> childrenStates = await _comeGoServiceManager.GetChildrenState();
            if (childrenStates != null)
            {
                List<long> validChildrenIds = childrenStates.Select(x => x.InstitutionProfileId).ToList();
                List<ChildProfile> filteredChildren = children.Where(x => validChildrenIds.Contains(x.InstProfileId)).ToList();
                return filteredChildren;
            }
            return new List<ChildProfile>();
        }
        
        /// <summary>
        /// Being async void, this runs without being awaited from the constructor and from
        /// ProfileBarChanged. The interface is updated only after the awaited service call
        /// completes.
        /// </summary>
        private async void UpdateInstitutionList()
        {
            if(ProfileManager.Instance.IsEmployee())
            {
                List<Institution> filteredInstitutions = await FilteredInvalidInstitution(ViewModelUtils.GetInstitutionList);
                _institutionListInterface.UpdateInstitutionList(filteredInstitutions);
            }
            else
            {
                List<ChildProfile> filteredChildren = await FilteredInvalidChildren(ViewModelUtils.GetSelectedChildren);
                // Institutions are derived from the filtered children, so an institution appears
                // only if at least one of its selected children has a reported state.
                _institutionListInterface.UpdateInstitutionList(ViewModelUtils.GetInstitutionsFromSelectedChildren(filteredChildren));
            }
        }
    }
}
