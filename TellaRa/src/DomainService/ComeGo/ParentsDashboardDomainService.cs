/*
 * Picks the configuration entries for the selected children, keeping the selection's order and
 * dropping ids that have no entry. When several entries share an id, only the first is used.
 */
using TellaRa.DataManager;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.DomainService.ComeGo
{
    public class ParentsDashboardDomainService
    {
        public static List<ComeGoConfigurationChildViewModel> GetConfigurationDataOfSelectedChildren(ComeGoConfigurationChildViewModel[] configurationData, List<long> selectedChildrenIds)
        {
            return selectedChildrenIds
                .Select(selectedChildId => configurationData.FirstOrDefault(x => x.UniStudentId == selectedChildId))
                .Where(x => x != null).ToList();
        }
    }
}
