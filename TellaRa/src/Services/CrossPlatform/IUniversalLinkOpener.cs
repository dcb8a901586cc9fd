/*
 * Asynchronously opens a universal link that is given as a URL string.
 */
using System.Threading.Tasks;

namespace TellaRa.Services.CrossPlatform
{
    public interface IUniversalLinkOpener
    {
        Task OpenUniversalLink(string url);
    }
}
