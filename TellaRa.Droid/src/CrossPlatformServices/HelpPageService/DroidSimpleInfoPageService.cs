using System.Threading.Tasks;
using CommonServiceLocator;
using TellaRa.Interfaces;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Droid.CrossPlatformServices.HelpPageService
{
    /// <summary>
    /// Shows a page of information (e.g. why the account was closed) over the screen, and returns
    /// once the user has closed it.
    /// </summary>
    public class DroidSimpleInfoPageService : ISimpleInfoPage
    {
        public async Task OpenSimplePage(string title, string content)
        {
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(title, content, isHtmlText: true);
        }
    }
}
