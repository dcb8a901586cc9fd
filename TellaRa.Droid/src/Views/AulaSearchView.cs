/*
 * Declares asynchronous callback types for running a search query and for clearing it.
 */
using System.Threading.Tasks;

namespace TellaRa.Droid.Views
{
    public delegate Task OnSearchExecuteDelegate(string query);

    public delegate Task OnClearSearchExecuteDelegate();
}
