/*
 * Holds the localized accessibility label for the group search button.
 */
using I18NPortable;

namespace TellaRa.ViewModels.Groups {
    public class GroupViewModel {
        // Access
        public static string AccessGroupSearchButton => "GROUPSEARCH_TITLE".Translate();

        public GroupViewModel() {
        }
    }
}
