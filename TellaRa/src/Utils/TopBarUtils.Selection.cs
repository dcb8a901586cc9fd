using System.Collections.Generic;
using System.Linq;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;

namespace TellaRa.Utils
{
    public static partial class TopBarUtils
    {
        /// <summary>The institutions chosen in the top bar, in the profile's order.</summary>
        private static IEnumerable<InstitutionViewModel> SelectedInstitutions() =>
            ProfileManager.Instance.SelectedInstitutions.Select(institution => new InstitutionViewModel(institution, true));
    }
}
