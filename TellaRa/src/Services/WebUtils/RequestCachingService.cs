/*
 * Wraps SimpleService GET and POST calls in a MonkeyCache Barrel store keyed by the full request
 * URL. Each method builds the key from the URL plus the query object. It reuses a stored response
 * unless the entry has expired or a refresh is forced. Otherwise it calls the network and stores
 * the new response only when it succeeded, after emptying the old entry. Exceptions are logged and
 * turned into a null return. The static constructor sets the application id and purges expired
 * entries once, before any member is used.
 */
using TellaRa.Enums;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Utils;
using MonkeyCache;
using MonkeyCache.SQLite;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.Services.WebUtils;

public class RequestCachingService : SimpleService
{
    /// <summary>
    /// ApplicationId is assigned before DeleteExpiredData, which goes through Barrel.Current.
    /// </summary>
    static RequestCachingService()
    {
        Barrel.ApplicationId = "com.calsavik.tellaraprivate";
        DeleteExpiredData();
    }

    /// <summary>
    /// Entries expire after the given number of days. The default of 1 keeps them 24 hours, and
    /// days = 3 keeps them 72 hours.
    /// </summary>
    public async Task<AulaServiceResponse<T>> GetAndCacheRequest<T>(AulaUrl url, object queryObject = null,
        Func<JToken, T> manualDataMapping = null, CancellationToken ctoken = default, LoginData localAccount = null,
        int days = 1, bool forceRefresh = false)
    {
        AulaServiceResponse<T> rettype;
        AulaServiceResponse<T> response = null;
        
        // The key includes the query, so calls with different queryObject values get separate
        // entries.
        string cacheKey = GetFullQuery(url, queryObject).Url;
        // A cache hit needs no forced refresh, an unexpired entry and an existing key.
        if (!forceRefresh && (!Barrel.Current.IsExpired(key: cacheKey)) && Barrel.Current.Exists(key: cacheKey))
        {
            response =
                Barrel.Current
                    .Get<AulaServiceResponse<T>>(key: cacheKey);
        }
        try
        {
            // Reached on a miss, on a forced refresh, or when the stored response is not
            // successful.
            if ((response == null) || (response.Success == false))
            {
                response = await Get<T>(url, queryObject, manualDataMapping, ctoken, localAccount);
                if (response.Success)
                {
                    Barrel.Current.Empty(cacheKey); // Clear existing cached response.
                    Barrel.Current.Add(key: cacheKey, data: response,
                        expireIn: TimeSpan.FromDays(days));
                }
            }
            rettype = response;
        }
        catch (Exception e)
        {
            LogUtils.LogExceptionForReport(e, "In GetAndCacheRequestAndQuery: error when send GET and cache response by endpoint", LogLevel.Warning);
            // Callers must handle null here as well as responses whose Success is false.
            rettype = null;
        }
        return rettype;
    }
    

    /// <summary>
    /// Same flow as GetAndCacheRequest, but the lifetime is given as a TimeSpan and expired entries
    /// are purged on every call.
    /// </summary>
    public async Task<AulaServiceResponse<T>> GetAndCacheRequestAndQuery<T>(AulaUrl url, TimeSpan time, object queryObject = null,
        Func<JToken, T> manualDataMapping = null, CancellationToken ctoken = default,
        LoginData localAccount = null, bool forceRefresh = false)
    {
        AulaServiceResponse<T> rettype;
        AulaServiceResponse<T> response = null;
        
        Barrel.Current.EmptyExpired();
        
        if (forceRefresh)
        {
            // DeleteCachedResponse removes only keys that are already expired under the base URL.
            // The current key is replaced below through Empty and Add.
            DeleteCachedResponse(url);
        }
        
        AulaUrl workingUrl = GetFullQuery(url, queryObject);
        
        if (!forceRefresh && !Barrel.Current.IsExpired(key: workingUrl.Url) && Barrel.Current.Exists(key: workingUrl.Url))
        {
            response =
                Barrel.Current
                    .Get<AulaServiceResponse<T>>(key: workingUrl.Url);
        }
        try
        {
            if ((response == null) || (response.Success == false))
            {
                // Gets the original url and queryObject. workingUrl only serves as the cache key.
                response = await this.Get<T>(url, queryObject, manualDataMapping, ctoken, localAccount);
                if (response.Success)
                {
                    Barrel.Current.Empty(workingUrl.Url); // Clear existing cached response.
                    Barrel.Current.Add(key: workingUrl.Url, data: response,
                        expireIn: time);
                }
            }
            rettype = response;
        }
        catch (Exception e)
        {
            LogUtils.LogExceptionForReport(e, "In GetAndCacheRequestAndQuery: error when send GET and cache response by endpoint and params", LogLevel.Warning);
            rettype = null;
        }
        return rettype;

    }

    /// <summary>
    /// Returns url unchanged when there is no query object or it yields an empty query.
    /// </summary>
    protected AulaUrl GetFullQuery(AulaUrl url, object queryObject = null)
    {
        AulaUrl workingUrl = url;
        if (queryObject != null)
        {
            var newQuery = ConvertObjectToQueryUrl(queryObject);
            if (!string.IsNullOrEmpty(newQuery))
            {
                // Example: "…/a" with "x=1" gives "…/a?x=1", and "…/a?b=2" gives "…/a?b=2&x=1".
                var prefix = !workingUrl.Url.Contains("?") ? "?" : "&";
                workingUrl = workingUrl.Add(prefix + newQuery);
            }
        }

        return workingUrl;
    }

    /// <summary>
    /// A successful POST is cached, so the same URL and query are not posted again until the entry
    /// expires or forceRefresh is set.
    /// </summary>
    public async Task<AulaServiceResponse<bool>> PostAndCacheRequest(AulaUrl url, object queryObject = null,
        CancellationToken ctoken = default, LoginData localAccount = null, int days = 1,
        bool forceRefresh = false)
    {
        AulaServiceResponse<bool> rettype;
        AulaServiceResponse<bool> response = null;
        string cacheKey = GetFullQuery(url, queryObject).Url;
        // Tests expiry only, and the null check below covers a missing entry.
        if (!forceRefresh && (!Barrel.Current.IsExpired(key: cacheKey)))

        {
            response =
                Barrel.Current
                    .Get<AulaServiceResponse<bool>>(
                        key: cacheKey);
        }

        try
        {
            if ((response == null) || (response.Success == false))
            {
                response = await SimplePost(url, queryObject, ctoken, localAccount);

                if (response.Success)
                {
                    Barrel.Current.Empty(cacheKey); // Clear existing cached response.
                    Barrel.Current.Add(key: cacheKey, data: response, expireIn: TimeSpan.FromDays(days));
                }
            }

            rettype = response;
        }

        catch (Exception e)
        {
            LogUtils.LogExceptionForReport(e, "In PostAndCacheRequest: error when send POST and cache response", LogLevel.Warning);
            rettype = null;
        }

        return rettype;
    }

    public static void DeleteAllCachedData()
    {
        Barrel.Current.EmptyAll();
    }

    public static void DeleteExpiredData()
    {
        Barrel.Current.EmptyExpired();
    }

    /// <summary>
    /// Scans only keys in the expired state. It keeps those starting with the base URL and, when
    /// resourceId is given, those containing it anywhere, so 42 also matches a key holding 420.
    /// </summary>
    public static void DeleteCachedResponse(AulaUrl url, long? resourceId = null)
    {
        var oldResponsesKeys = Barrel.Current.GetKeys(CacheState.Expired);
        CollectionUtils.ForEach(
            oldResponsesKeys.Where(
                key => key.StartsWith(url.BaseUrl) && (resourceId == null || key.Contains(resourceId.ToString()))),
            key => Barrel.Current.Empty(key));
    }
}
