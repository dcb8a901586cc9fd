/*
 * Provides a base for service managers that holds one service instance and sends every response
 * through a shared error handling pipeline. The two public entry points differ only in the handler
 * manager they pick: the full one shows errors to the user, while the silent one only logs
 * failures for debugging. Both skip responses without a Status, and both first rewrite
 * cancellation or closed-socket exceptions as TaskCanceledException so later handlers see one kind
 * of cancellation. Extra IServiceHandler instances, such as success toasts, are passed on to
 * HandleErrors.
 */
using TellaRa.Models.Web;
using TellaRa.ServiceManagers.ServiceHandling;
using TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.Services.WebUtils;
using System.Net;

namespace TellaRa.ServiceManagers;

public class GenericServiceManager<T> where T : ISimpleService
{
    protected T Service;

    public GenericServiceManager(T service)
    {
        this.Service = service;
    }

    public async Task HandleResponseShowError<X>(AulaServiceResponse<X> response, params IServiceHandler[] handlers)
    {
        if (response?.Status == null)
        {
            return;
        }

        // This must run before HandleResponse so the error handlers see the rewritten exception.
        await this.IgnoreHandleResponseIfCancelledOrClosed(response);

        await HandleResponse(response, ErrorHandlerManagerFactory.FullServiceManager, handlers);
    }

    // On Android, the provided Http Client will throw a WebException upon socket close instead of a TaskCancelledException.
    // This is a known issue: https://github.com/dotnet/maui/issues/21169#issuecomment-2274574739
    private static bool IsCancellationException(Exception ex) => 
	    ex switch
	    {
		    null => false,
		    TaskCanceledException or OperationCanceledException => true,
		    _ when string.Equals(ex.Message, "Canceled", StringComparison.OrdinalIgnoreCase) => true,
		    _ => string.Equals(ex.InnerException?.Message, "Canceled", StringComparison.OrdinalIgnoreCase)
	    };
    
	/// <summary>
	/// Matches only a WebException whose message is "Socket closed", ignoring case.
	/// </summary>
	private static bool IsSocketClosed(Exception ex) => 
		ex is WebException webEx && string.Equals(webEx.Message, "Socket closed", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Keeps the original exception as the inner exception of the replacement, leaves responses
    /// without an exception unchanged, and always returns a completed task.
    /// </summary>
    private Task IgnoreHandleResponseIfCancelledOrClosed<T1>(AulaServiceResponse<T1> response)
    {
	    var exception = response?.Status?.Exception;

	    if (exception == null)
		    return Task.CompletedTask;
	
	    if (IsCancellationException(exception) || IsSocketClosed(exception))
		    response.Status.Exception = new TaskCanceledException(
			    "Canceled due to MAUI/Xamarin Android socket close", exception);

	    return Task.CompletedTask;
    }

    public async Task HandleResponseIgnoreError<X>(AulaServiceResponse<X> response, params IServiceHandler[] handlers)
    {
        if (response?.Status == null)
        {
            return;
        }

        await this.IgnoreHandleResponseIfCancelledOrClosed(response);
            
        await HandleResponse(response, ErrorHandlerManagerFactory.SilentFailServiceHandlerManager, handlers);

        // The debug message is printed for failures and also for successful responses whose Data
        // is null.
        if (response.Data == null || !response.Success)
        {
            DebugErrorUtils.PrintErrorMessage(response);
        }
    }
    
    /// <summary>
    /// Callers choose full or silent handling through the ServiceHandlerManager they pass in.
    /// </summary>
    public async Task HandleResponse<X>(AulaServiceResponse<X> response, ServiceHandlerManager serviceManager, IServiceHandler[] handlers)
    {
        await serviceManager.HandleErrors(response, handlers);
    }

    private void CleanUp()
    {
        this.Service = default;
    }

    ~GenericServiceManager()
    {
        CleanUp();
    }
}
