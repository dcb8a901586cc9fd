using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.Web;
using TellaRa.SQLiteData.Managers;
using CommonServiceLocator;

namespace TellaRa.ServiceManagers.ServiceHandling
{
    /// <summary>
    /// Runs the first handler that is responsible for a response: the caller's handlers are asked
    /// before the manager's own, in order. A handler that wants it gets the failure logged to the
    /// backend first.
    /// </summary>
    public class ServiceHandlerManager
    {
        private readonly IServiceHandler[] _defaultHandlers;

        public ServiceHandlerManager(params IServiceHandler[] defaultHandlers)
        {
            _defaultHandlers = defaultHandlers ?? new IServiceHandler[0];
        }

        public async Task HandleErrors<T>(AulaServiceResponse<T> response, IServiceHandler[] handlers = null)
        {
            if (response == null)
            {
                return;
            }

            IEnumerable<IServiceHandler> all = (handlers ?? new IServiceHandler[0]).Where(h => h != null).Concat(_defaultHandlers);
            IServiceHandler handler = all.FirstOrDefault(h => h.IsResponsible(response));
            if (handler == null)
            {
                return;
            }

            if (handler.ShouldLogToBackend())
            {
                LogToBackend(handler, response);
            }

            await handler.Handle(response);
        }

        private static void LogToBackend(IServiceHandler handler, AulaServiceResponse response)
        {
            var dto = handler.GetLogErrorDto(response);
            if (dto == null)
            {
                return;
            }

            try
            {
                ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>()?.InsertNewLogItem(dto, true).ConfigureAwait(false);
            }
            catch
            {
                // No logging manager yet: the entry is dropped, as in LogUtils.
            }
        }
    }
}
