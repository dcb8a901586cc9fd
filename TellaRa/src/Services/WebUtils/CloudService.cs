/*
 * Sends authenticated GET requests and turns JSON replies into typed results. CloudGet adds the
 * query built from an object to the URL. It then puts the account's bearer token on the shared
 * client, sends the request and reads the body. It parses the body as a JObject and maps it into
 * the result's Data through AutoMap. Exceptions and mapping errors are gathered in one list and
 * handed to HandleErrors, so callers get a result object instead of a thrown exception.
 */
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.Services.WebUtils;

public class CloudService : SimpleService
{
    /// <summary>
    /// One client per instance. Headers set on it by AddAuthToClient apply to every later request
    /// it sends.
    /// </summary>
    public HttpClient Client;

    private string _urlBeingTested;

    public CloudService()
    {
        Client = new HttpClient();
        // One hour, so long transfers are not cut off by the default limit.
        Client.Timeout = TimeSpan.FromHours(1);
    }


    public async Task<AulaServiceResponse<TResponse>> CloudGet<TResponse>(AulaUrl aulaUrl, object queryObject,
        LoginData account)
    {
        var fullQuery = aulaUrl.Url;
        if (queryObject != null)
        {
            var newQuery = ConvertObjectToQueryUrl(queryObject);
            if (!string.IsNullOrEmpty(newQuery))
            {
                if (fullQuery.Contains("?"))
                {
                    if (fullQuery[fullQuery.Length - 1] != '?')
                    {
                        fullQuery += "&";
                    }
                }
                else
                {
                    fullQuery += "?";
                }

                fullQuery += newQuery;
            }
        }

        // Set up front so Url and method are present even when the request fails.
        AulaServiceResponse<TResponse> result = new AulaServiceResponse<TResponse>()
        {
            Url = aulaUrl,
            HttpMethod = "GET"
        };

        // Collects mapping errors from AutoMap as well as caught exceptions, so both reach
        // HandleErrors together.
        List<Exception> errorContainer = new List<Exception>();
        try
        {
            var url = new Uri(String.Format(fullQuery, string.Empty));
            AddAuthToClient(account);
            var request = new HttpRequestMessage()
            {
                RequestUri = new Uri(fullQuery), Method = HttpMethod.Get
            };
            var response = await Client.SendAsync(request);
            var theString = await GetContentFromResponse(response, request);
            // An empty or whitespace body is not parsed, and Data stays unset.
            if (!string.IsNullOrWhiteSpace(theString))
            {
                // Throws if the body is not a JSON object, for example a top-level array. The
                // catch below records that error.
                JObject obj = JObject.Parse(theString);
                MapData<TResponse>(result, errorContainer, obj);
            }

            HandleServiceErrors(result, response);
        }
        catch (Exception ex)
        {
            // Not rethrown. The error is reported through the result instead.
            errorContainer.Add(ex);
        }

        HandleErrors<TResponse>(result, errorContainer);

        return result;
    }

    private async Task<string> GetContentFromResponse(HttpResponseMessage response, HttpRequestMessage request)
    {
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// The old value is removed first, so only this account's token is sent. The account must not
    /// be null.
    /// </summary>
    public void AddAuthToClient(LoginData account)
    {
        if (Client.DefaultRequestHeaders.Contains("Authorization"))
        {
            Client.DefaultRequestHeaders.Remove("Authorization");
        }

        Client.DefaultRequestHeaders.Add("Authorization", "Bearer " + account.AccessToken);
    }

    private void MapData<TResponse>(AulaServiceResponse<TResponse> resultObj, List<Exception> errorContainer,
        JToken obj)
    {
        resultObj.Data = this.AutoMap<TResponse>(obj, errorContainer);
    }
}
