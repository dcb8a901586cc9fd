using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DTOs.BlockedCommunication;
using TellaRa.Models.Common;
using TellaRa.Models.Messages;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using MonkeyCache.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TellaRa.Services.WebUtils;

/// <summary>
/// Base contract for every web service. It sends requests, maps JSON onto AulaServiceResponse and
/// turns failures into the documented exceptions.
/// </summary>
public interface ISimpleService
{
    /// <summary>
    /// Send a GET-AulaUrl with the given params using the current login credentials per default. If specified login credentials are valid and not expired they
    /// will be used instead of the default login credentials.
    /// </summary>
    /// <typeparam name="TResponse">The type of the response mapping target includes the structure of the JSON in TResponse.Data. </typeparam>
    /// <param name="aulaUrl">The URL.</param>
    /// <param name="queryObject">The query object.</param>
    /// <param name="manualDataMapping">Optional manual mapping of data from JSON response to TResponse.Data. Overrides automapping of data.</param>
    /// <param name="ctoken">Optional ctoken</param>
    /// <param name="localAccount">Optional specific login credentials that are valid</param>
    /// <exception cref="UnauthorizedAccessException"></exception>
    /// <exception cref="InvalidArgumentsException"></exception>
    /// <exception cref="BadConnectionException"></exception>
    /// <exception cref="ServerErrorException"></exception>
    /// <exception cref="WidgetsDisabledException"></exception>
    Task<AulaServiceResponse<TResponse>> Get<TResponse>(AulaUrl aulaUrl, object queryObject = null,
        Func<JToken, TResponse> manualDataMapping = null, CancellationToken ctoken = default, LoginData localAccount = null);

    /// <summary>
    /// Sends a POST-request with the given <paramref name="parameters"/> to <paramref name="url"/>.
    /// To be used with urls that expect a FormURLEncodedContent payload ("Content-Type:
    /// application/x-www-form-urlencoded").
    /// </summary>
    /// <typeparam name="TResponse">The type of the response mapping target includes the structure of the JSON in TResponse.Data. </typeparam>
    /// <param name="url">The URL.</param>
    /// <param name="parameters">The request body.</param>
    /// <param name="manualDataMapping">Optional manual mapping of data from JSON response to TResponse.Data. Overrides automapping of data.</param>
    /// <param name="ctoken">Optional ctoken</param>
    /// <exception cref="UnauthorizedAccessException"></exception>
    /// <exception cref="InvalidArgumentsException"></exception>
    /// <exception cref="BadConnectionException"></exception>
    /// <exception cref="ServerErrorException"></exception>
    /// <exception cref="WidgetsDisabledException"></exception>
    Task<AulaServiceResponse<TResponse>> Post<TResponse>(AulaUrl url, object parameters,
        Func<JToken, TResponse> manualDataMapping = null, CancellationToken ctoken = default);

    /// <summary>
    /// Send a POST-request with the given <paramref name="payload"/> to <paramref name="url"/>. To be used with urls that expect a json object as request body.
    /// </summary>
    /// <typeparam name="TResponse">The type of the response mapping target includes the structure of the JSON in TResponse.Data.</typeparam>
    /// <param name="url">The URL.</param>
    /// <param name="payload">The request body.</param>
    /// <param name="manualDataMapping">Optional manual mapping of data from JSON response to TResponse.Data. Overrides automapping of data. This is to be used if the JSON data is an Array or does not contain the standard "data" object on Level 0</param>
    /// <param name="ctoken">Optional ctoken</param>
    /// <exception cref="UnauthorizedAccessException"></exception>
    /// <exception cref="InvalidArgumentsException"></exception>
    /// <exception cref="BadConnectionException"></exception>
    /// <exception cref="ServerErrorException"></exception>
    /// <exception cref="WidgetsDisabledException"></exception>
    Task<AulaServiceResponse<TResponse>> Post<TResponse>(AulaUrl url, string payload,
        Func<JToken, TResponse> manualDataMapping = null, CancellationToken ctoken = default);

    /// <summary>
    /// Fills resultObj from obj. A manualDataMapping replaces automapping, and mapping errors are
    /// collected in errorContainer rather than thrown.
    /// </summary>
    void MapData<TResponse>(AulaServiceResponse<TResponse> resultObj, List<Exception> errorContainer,
        JToken obj, Func<JToken, TResponse> manualDataMapping = null);
    /// <summary>
    /// A POST whose result is only success or failure. The account parameter lets a request run
    /// under other login credentials than the current one.
    /// </summary>
    Task<AulaServiceResponse<bool>> SimplePost(AulaUrl url, object parameters = null, CancellationToken ctoken = default, LoginData account = null);
    /// <summary>
    /// Overload for a request body that is already serialised.
    /// </summary>
    Task<AulaServiceResponse<bool>> SimplePost(AulaUrl url, string requestBody, CancellationToken ctoken = default, LoginData newAccount = null);
    /// <summary>
    /// Converts a JToken to T. When an error container is given, failures are added to it.
    /// </summary>
    T AutoMap<T>(JToken token, List<Exception> errorContainer = null);
    /// <summary>
    /// Inspects the HTTP response and records any service error on aulaResponse.
    /// </summary>
    void HandleServiceErrors<R>(AulaServiceResponse<R> aulaResponse, HttpResponseMessage response);
    /// <summary>
    /// Records exception e on result, along with the raw JSON that caused it, and returns that same
    /// result.
    /// </summary>
    AulaServiceResponse<Response> HandleException<Response>(AulaServiceResponse<Response> result,
        Exception e, string jsonResponseContent);
    void HandleErrors<Response>(AulaServiceResponse<Response> result, List<Exception> exceptions, string jsonResponseContent = "");
    /// <summary>
    /// Copies the response status into a new response that carries data of another type.
    /// </summary>
    AulaServiceResponse<T> CloneResponseWithData<R, T>(AulaServiceResponse<R> response, T data);
}
