/*
 * Supplies the data ethics title and text: Load translates and caches both, and the getters return
 * null until Load has run.
 */
using System.Threading.Tasks;
using TellaRa.Models.Configuration;
using TellaRa.ServiceManagers;
using I18NPortable;

namespace TellaRa.ViewModels.Policy;

public class GeneralTermDetailsDataEthicsPolicyPageViewModel : GeneralTermDetailsPageViewModel
{
    private string _pageTitle;
    private string _content;

    public override Task Load()
    {
        _pageTitle = "AULA_DATA_ETHICS_DETAILS_TITLE".Translate();
        _content = "AULA_DATA_ETHICS_DETAILS".Translate();
        // Load completes synchronously, because translation needs no awaiting.
        return Task.CompletedTask;
    }

    public override string GetPageTitle()
    {
        return _pageTitle;
    }

    public override string GetContent()
    {
        return _content;
    }
}
