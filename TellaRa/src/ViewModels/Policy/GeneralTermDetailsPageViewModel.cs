/*
 * Base class for policy detail pages, whose Create factory maps a term type to a subclass. The
 * data ethics subclass expects Load to run before its title or content are read.
 */
using System.Threading.Tasks;
using TellaRa.Enums.profile;

namespace TellaRa.ViewModels.Policy;

public abstract class GeneralTermDetailsPageViewModel
{
    /// <summary>
    /// Load prepares the texts that GetPageTitle and GetContent then return.
    /// </summary>
    public abstract Task Load();
    public abstract string GetPageTitle();
    public abstract string GetContent();
    public static GeneralTermDetailsPageViewModel Create(GeneralTermsEnum type)
    {
        switch (type)
        {
            case GeneralTermsEnum.DataEthicsDetails:
                return new GeneralTermDetailsDataEthicsPolicyPageViewModel();
            case GeneralTermsEnum.PrivatePolicyDetails:
            // Any value other than DataEthicsPolicy, including PrivatePolicyDetails, falls back to the
            // privacy policy page.
            default:
                return new GeneralTermDetailsPrivatePolicyPageViewModel();
        }
    }
}
