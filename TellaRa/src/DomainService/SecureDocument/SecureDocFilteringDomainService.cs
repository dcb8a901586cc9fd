/*
 * Builds the group filter list with the selected groups placed first.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.DomainService.SecureDocument
{
    public class SecureDocFilteringDomainService
    {
        public List<DocumentFilterRegardingGroup> GetFilteringGroupsWithSelectedGroupsAtTop(
            List<DocumentFilterRegardingGroup> allGroups, List<DocumentFilterRegardingGroup> selectedGroups)
        {
            var result = new List<DocumentFilterRegardingGroup>(allGroups);
            // Works on a copy, so allGroups is left unchanged. Selected ids are removed so that
            // each one appears only once.
            result.RemoveAll(group => selectedGroups.Any(selected => selected.Id == group.Id));
            // Selected groups go at the front sorted by text with the Danish comparer, and the
            // rest keep their order.
            result.InsertRange(0,
                selectedGroups.OrderBy(selected => selected.Text, StringUtils.DanishStringComparer));
            return result;
        }
    }
}
