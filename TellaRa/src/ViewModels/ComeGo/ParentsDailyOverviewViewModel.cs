/*
 * Loads the parents' daily overview in two server calls: first the children's states to get their
 * institution profile ids, then the overview results for those ids, each wrapped in an item view
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.ComeGo;

namespace TellaRa.ViewModels.ComeGo
{
    public class ParentsDailyOverviewViewModel
    {
        public List<ParentsDailyOverviewItemViewModel> ChildrenList { get; private set; } = new List<ParentsDailyOverviewItemViewModel>();

        public ParentsDailyOverviewViewModel() 
        { 
        }

        public async Task LoadDailyOverviewItemViewModel()
        {
            List<ChildStatus> profilenIds = await ParentsComeGoViewModel.ComeGoServiceManager.GetChildrenState();

            // With no children, ChildrenList is not replaced and keeps its earlier contents, which
            // is an empty list on first load.
            if (profilenIds.Any())
            {
                List<long> ids = profilenIds.Select(x => x.InstitutionProfileId).ToList();

                List<ParentsDailyOverviewResultModel> dailyOverviews =  await ParentsComeGoViewModel.ComeGoServiceManager.GetDailyOverviewAndChildIds(ids);

                // The list is replaced as a whole rather than merged, so ChildrenList must be read
                // again after the load completes.
                ChildrenList = dailyOverviews.Select(x => new ParentsDailyOverviewItemViewModel(x)).ToList();
            }
        }
    }
}
