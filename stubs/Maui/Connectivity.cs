// Stand-in for Microsoft.Maui.Networking.Connectivity: reads this machine's network interfaces.
using System.Net.NetworkInformation;

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// Any available network interface gives Internet; unlike MAUI, this stub never reports
        /// Local or ConstrainedInternet.
        /// </summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
