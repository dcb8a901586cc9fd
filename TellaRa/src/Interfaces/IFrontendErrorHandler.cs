using TellaRa.Models.Web;

namespace TellaRa.Interfaces;

/// <summary>
/// Interface to handle error messages delivered by the frontend layer
/// </summary>
public interface IFrontendErrorHandler
{
    /// <summary>
    /// Handles the error message.
    /// Provide context to display a fallback popup 
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="context">Context.</param>
    /// <typeparam name="TResult">The 1st type parameter.</typeparam>
    void HandleResponseShowError<TResult>(AulaServiceResponse<TResult> response, object context);

    /// <summary>
    /// Handles the error message and ignore.
    /// Provide context to display a fallback popup 
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="context">Context.</param>
    /// <typeparam name="TResult">The 1st type parameter.</typeparam>
    void HandleResponseIgnoreError<TResult>(AulaServiceResponse<TResult> response, object context);

    /// <summary>
    /// Called when no network is available; context serves as for the handlers above.
    /// </summary>
    void HandleMissingNetwork(object context);
}
