using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Exceptions;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Services.Singleton;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace TellaRa.Services.WebUtils;

/// <summary>
/// Base of every web service. A request goes over the shared HttpClient of HttpClientManager to
/// the address its AulaUrl holds (built by Conf), with the signed-in account's access token. The
/// reply's "status" object fills Status, and its "data" object (as it is, or through the caller's
/// manual mapping) fills Data. Failures are recorded on the response, never thrown.
/// </summary>
public class SimpleService : ISimpleService
{
    /// <summary>
    /// Header the backend's CSRF protection expects on every POST, with the value of its cookie.
    /// </summary>
    public const string CsrfpHeaderName = "csrfp-token";

    /// <summary>
    /// HttpCode of a response that never got an HTTP status, or whose reply could not be read.
    /// </summary>
    public const int NoResponseCode = -1;

    /// <summary>
    /// Request bodies and queries name properties in camelCase and enums by their camelCase name
    /// or EnumMember value, as the backend expects ("employee", "preschool-teacher"); an enum name
    /// written in upper case is sent as it is, as the replies carry it ("PICKED_UP_BY").
    /// </summary>
    public static readonly JsonSerializerSettings RequestSerializerSettings = new JsonSerializerSettings
    {
        ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() },
        Converters = { new StringEnumConverter(new EnumNamingStrategy()) },
        DateFormatString = "yyyy-MM-ddTHH:mm:ssK"
    };

    private class EnumNamingStrategy : CamelCaseNamingStrategy
    {
        protected override string ResolvePropertyName(string name) => name == name.ToUpperInvariant() ? name : base.ResolvePropertyName(name);
    }

    /// <summary>
    /// Replies are read with the converters the models name; a "null" or unknown member is left
    /// at its default instead of failing the whole reply.
    /// </summary>
    private static readonly JsonSerializer ResponseSerializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore,
        MissingMemberHandling = MissingMemberHandling.Ignore
    });

    protected readonly HttpClientManager _httpClientManager = HttpClientManager.Instance;

    protected HttpClient HttpClient => _httpClientManager.HttpClientAccessor.HttpClient;

    public Task<AulaServiceResponse<TResponse>> Get<TResponse>(AulaUrl aulaUrl, object queryObject = null,
        Func<JToken, TResponse> manualDataMapping = null, CancellationToken ctoken = default, LoginData localAccount = null)
    {
        var url = aulaUrl;
        var query = ConvertObjectToQueryUrl(queryObject);
        if (!string.IsNullOrEmpty(query))
        {
            url = aulaUrl.Add(JoinQuery(aulaUrl.Url) + query);
        }

        return Send(url, HttpMethod.Get, null, null, manualDataMapping, ctoken, localAccount);
    }

    public Task<AulaServiceResponse<TResponse>> Post<TResponse>(AulaUrl url, object parameters,
        Func<JToken, TResponse> manualDataMapping = null, CancellationToken ctoken = default)
    {
        if (parameters is string payload)
        {
            return Post(url, payload, manualDataMapping, ctoken);
        }

        var body = ConvertObjectToQueryUrl(parameters);
        return Send(url, HttpMethod.Post, body, () => new StringContent(body ?? string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded"),
            manualDataMapping, ctoken, null);
    }

    public Task<AulaServiceResponse<TResponse>> Post<TResponse>(AulaUrl url, string payload,
        Func<JToken, TResponse> manualDataMapping = null, CancellationToken ctoken = default)
    {
        return Send(url, HttpMethod.Post, payload, () => new StringContent(payload ?? string.Empty, Encoding.UTF8, "application/json"),
            manualDataMapping, ctoken, null);
    }

    /// <summary>
    /// A POST whose reply carries no data the caller needs: Data tells whether it succeeded.
    /// </summary>
    public async Task<AulaServiceResponse<bool>> SimplePost(AulaUrl url, object parameters = null, CancellationToken ctoken = default, LoginData login = null)
    {
        if (parameters is string requestBody)
        {
            return await SimplePost(url, requestBody, ctoken, login);
        }

        var body = ConvertObjectToQueryUrl(parameters);
        var response = await Send<bool>(url, HttpMethod.Post, body,
            () => new StringContent(body ?? string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded"), _ => true, ctoken, login);
        response.Data = response.Success && response.Status.Exception == null;
        return response;
    }

    public async Task<AulaServiceResponse<bool>> SimplePost(AulaUrl url, string requestBody, CancellationToken ctoken = default, LoginData newAccount = null)
    {
        var response = await Send<bool>(url, HttpMethod.Post, requestBody,
            () => new StringContent(requestBody ?? string.Empty, Encoding.UTF8, "application/json"), _ => true, ctoken, newAccount);
        response.Data = response.Success && response.Status.Exception == null;
        return response;
    }

    /// <summary>
    /// Sends one request and maps its reply. content is built per attempt, since an HttpContent
    /// cannot be sent twice.
    /// </summary>
    protected async Task<AulaServiceResponse<TResponse>> Send<TResponse>(AulaUrl url, HttpMethod method, string requestBody,
        Func<HttpContent> content, Func<JToken, TResponse> manualDataMapping, CancellationToken ctoken, LoginData account)
    {
        var result = new AulaServiceResponse<TResponse>
        {
            Url = url,
            HttpMethod = method.Method,
            RequestBody = requestBody
        };
        var errorContainer = new List<Exception>();
        string json = string.Empty;

        try
        {
            var login = account != null && !account.IsExpired
                ? account
                : await _httpClientManager.AuthenticationManager.GetValidAccount(ctoken);
            // Before sign-in (is-alive, login page texts) a call goes out without a token; a stored
            // account whose token could not be renewed is a missing token.
            if ((login == null || string.IsNullOrEmpty(login.AccessToken)) && _httpClientManager.AuthenticationManager.AccountSaved)
            {
                throw new AulaMissingTokenException("AccessToken not found", null);
            }

            var request = new HttpRequestMessage(method, url.Url);
            if (!string.IsNullOrEmpty(login?.AccessToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", login.AccessToken);
            }
            if (method != HttpMethod.Get)
            {
                var csrfpToken = _httpClientManager.CurrentCsrfpToken;
                if (!string.IsNullOrEmpty(csrfpToken))
                {
                    request.Headers.TryAddWithoutValidation(CsrfpHeaderName, csrfpToken);
                }
            }
            request.Content = content?.Invoke();

            using var response = await HttpClient.SendAsync(request, ctoken);
            json = await response.Content.ReadAsStringAsync(ctoken);
            result.ResultBody = json;
            result.Status.HttpCode = (int) response.StatusCode;

            JToken token = ParseReply(json, out Exception parseError);
            if (token is JObject obj && obj["status"] is JObject status)
            {
                ReadStatus(result.Status, status);
            }

            if (parseError != null && !response.IsSuccessStatusCode)
            {
                // An error page instead of JSON, e.g. from a proxy in front of the backend.
                result.Status.HtmlContentIfError = json;
            }
            else if (parseError != null)
            {
                errorContainer.Add(parseError);
            }
            else if (token != null)
            {
                MapData(result, errorContainer, token, manualDataMapping);
            }

            HandleServiceErrors(result, response);
        }
        catch (Exception e)
        {
            errorContainer.Add(e);
        }

        HandleErrors(result, errorContainer, json);
        return result;
    }

    /// <summary>
    /// Sends a plain request with the given account's access token and hands back the reply as
    /// it came, headers read and body not yet, e.g. for a download that is streamed to a file.
    /// </summary>
    protected async Task<HttpRequestResult> ExecuteAsyncWithToken(CancellationToken token, string method, Uri uri, LoginData account,
        HttpContent content = null)
    {
        var request = new HttpRequestMessage(new HttpMethod(method), uri) { Content = content };
        if (!string.IsNullOrEmpty(account?.AccessToken))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", account.AccessToken);
        }

        var response = await HttpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token);
        return new HttpRequestResult(response);
    }

    private static JToken ParseReply(string json, out Exception parseError)
    {
        parseError = null;
        if (string.IsNullOrWhiteSpace(json))
        {
            return null;
        }

        try
        {
            return JToken.Parse(json);
        }
        catch (JsonException e)
        {
            parseError = e;
            return null;
        }
    }

    /// <summary>
    /// The reply's status names the backend's own error code ("code"), an optional sub-code and a
    /// message; an HTTP code given there wins over the transport's when it is an error.
    /// </summary>
    private static void ReadStatus(WebResponseStatus target, JObject status)
    {
        var read = status.ToObject<WebResponseStatus>(ResponseSerializer);
        target.Message = read.Message ?? target.Message;
        target.BackendErrorCode = read.BackendErrorCode;
        target.SubCode = read.SubCode;
        target.ErrorInformation = read.ErrorInformation;
        if (read.HttpCode != 0 && read.HttpCode != 200)
        {
            target.HttpCode = read.HttpCode;
        }
    }

    public void MapData<TResponse>(AulaServiceResponse<TResponse> resultObj, List<Exception> errorContainer,
        JToken obj, Func<JToken, TResponse> manualDataMapping = null)
    {
        var data = obj is JObject jObject ? jObject["data"] : obj;
        if (manualDataMapping != null)
        {
            try
            {
                resultObj.Data = manualDataMapping(data);
            }
            catch (Exception e)
            {
                errorContainer?.Add(e);
            }
            return;
        }

        resultObj.Data = AutoMap<TResponse>(data, errorContainer);
    }

    public T AutoMap<T>(JToken token, List<Exception> errorContainer = null)
    {
        if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
        {
            return default;
        }

        try
        {
            return token.ToObject<T>(ResponseSerializer);
        }
        catch (Exception e)
        {
            if (errorContainer == null)
            {
                throw;
            }
            errorContainer.Add(e);
            return default;
        }
    }

    public void HandleServiceErrors<R>(AulaServiceResponse<R> aulaResponse, HttpResponseMessage response)
    {
        if (response == null)
        {
            return;
        }

        if (!response.IsSuccessStatusCode && aulaResponse.Success)
        {
            aulaResponse.Status.HttpCode = (int) response.StatusCode;
        }

        if (string.IsNullOrEmpty(aulaResponse.Status.Message))
        {
            aulaResponse.Status.Message = response.ReasonPhrase;
        }
    }

    public AulaServiceResponse<Response> HandleException<Response>(AulaServiceResponse<Response> result,
        Exception e, string jsonResponseContent)
    {
        result.Status.Exception = e;
        result.ResultBody = string.IsNullOrEmpty(jsonResponseContent) ? result.ResultBody : jsonResponseContent;
        // A call that failed in the client must not count as a success.
        if (result.Success)
        {
            result.Status.HttpCode = NoResponseCode;
        }
        return result;
    }

    /// <summary>
    /// Keeps every error in ErrorContainer; the first one becomes the response's exception.
    /// </summary>
    public void HandleErrors<Response>(AulaServiceResponse<Response> result, List<Exception> exceptions, string jsonResponseContent = "")
    {
        if (exceptions == null || exceptions.Count == 0)
        {
            return;
        }

        result.ErrorContainer.AddRange(exceptions);
        HandleException(result, exceptions[0], jsonResponseContent);
    }

    public AulaServiceResponse<T> CloneResponseWithData<R, T>(AulaServiceResponse<R> response, T data)
    {
        return new AulaServiceResponse<T>
        {
            Url = response.Url,
            HttpMethod = response.HttpMethod,
            RequestBody = response.RequestBody,
            ResultBody = response.ResultBody,
            ApiTransactionTrace = response.ApiTransactionTrace,
            Status = response.Status,
            ErrorContainer = response.ErrorContainer,
            Data = data
        };
    }

    /// <summary>
    /// "&amp;" when the URL already has a query, nothing when it ends in "?", else "?".
    /// </summary>
    private static string JoinQuery(string url)
    {
        if (!url.Contains('?'))
        {
            return "?";
        }
        return url.EndsWith("?") || url.EndsWith("&") ? string.Empty : "&";
    }

    /// <summary>
    /// Turns an object into "name=value" pairs joined by "&amp;", e.g. new { ChildIds = new[] {1, 2},
    /// Text = "a b" } gives "childIds[]=1&amp;childIds[]=2&amp;text=a%20b". Null values are left out,
    /// nested objects are written as "parent[child]=value". camelCase lowers the first letter of
    /// the names; arrayBrackets writes a list as "name[]=..." rather than repeating "name=...".
    /// Gives an empty string for null.
    /// </summary>
    public static string ConvertObjectToQueryUrl(object queryObject, bool camelCase = true, bool arrayBrackets = true)
    {
        if (queryObject == null)
        {
            return string.Empty;
        }

        var settings = new JsonSerializerSettings
        {
            ContractResolver = camelCase ? RequestSerializerSettings.ContractResolver : new DefaultContractResolver(),
            Converters = { camelCase ? new StringEnumConverter(new EnumNamingStrategy()) : new StringEnumConverter() },
            DateFormatString = RequestSerializerSettings.DateFormatString,
            NullValueHandling = NullValueHandling.Ignore
        };
        var token = JToken.FromObject(queryObject, JsonSerializer.Create(settings));
        var pairs = new List<string>();
        AddPairs(pairs, null, token, arrayBrackets);
        return string.Join("&", pairs);
    }

    private static void AddPairs(List<string> pairs, string name, JToken token, bool arrayBrackets)
    {
        switch (token)
        {
            case JObject obj:
                foreach (var property in obj.Properties())
                {
                    AddPairs(pairs, name == null ? property.Name : $"{name}[{property.Name}]", property.Value, arrayBrackets);
                }
                break;
            case JArray array:
                var index = 0;
                foreach (var item in array)
                {
                    var itemName = item is JObject ? $"{name}[{index}]" : arrayBrackets ? name + "[]" : name;
                    AddPairs(pairs, itemName, item, arrayBrackets);
                    index++;
                }
                break;
            case JValue value when value.Type != JTokenType.Null && name != null:
                pairs.Add(Uri.EscapeDataString(name).Replace("%5B", "[").Replace("%5D", "]") + "=" + Uri.EscapeDataString(ValueString(value)));
                break;
        }
    }

    private static string ValueString(JValue value)
    {
        switch (value.Type)
        {
            case JTokenType.Boolean:
                return (bool) value ? "true" : "false";
            case JTokenType.Date:
                return ((DateTime) value).ToString(RequestSerializerSettings.DateFormatString, CultureInfo.InvariantCulture);
            case JTokenType.Float:
                return Convert.ToDouble(value.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            default:
                return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }
    }
}
