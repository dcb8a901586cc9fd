/*
 * Tests the HTTP service against a real HttpListener on a loopback port picked at run time. Each
 * step starts Answer before calling the service, so the listener is already waiting; it then
 * awaits Answer's task to inspect what arrived. Answer takes exactly one request per call, so
 * every service call needs its own Answer. The cases cover how GET parameters join the query, how
 * POST fields form the body, how status and data are mapped, a reply that is not JSON, and a
 * cached GET whose parameters change.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Tests.Plumbing;

public class SimpleServiceTests
{
    private class Item { public long Id { get; set; } public string Name { get; set; } }

    /// <summary>
    /// Binding port 0 makes the system choose an unused port; the listener is stopped so
    /// HttpListener can bind the same number.
    /// </summary>
    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Answers each request on this machine with the given status and body, and records the
    /// request line and body it got.
    /// </summary>
    private static async Task<(string url, string body)> Answer(HttpListener listener, int status, string json)
    {
        var context = await listener.GetContextAsync();
        using var reader = new StreamReader(context.Request.InputStream);
        var requestBody = await reader.ReadToEndAsync();
        var bytes = Encoding.UTF8.GetBytes(json);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        await context.Response.OutputStream.WriteAsync(bytes);
        context.Response.Close();
        return (context.Request.RawUrl, requestBody);
    }

    [Fact]
    public async Task GetSendsTheQueryAndMapsDataAndStatusOfTheReply()
    {
        var port = FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var service = new SimpleService();
        var url = new AulaUrl(7, $"http://127.0.0.1:{port}/api/v22/?method=items.getItem");

        var served = Answer(listener, 200, "{\"status\":{\"code\":0,\"message\":\"OK\"},\"data\":{\"id\":5,\"name\":\"x\"}}");
        var ok = await service.Get<Item>(url, new { ItemId = 5 });
        // The anonymous object's ItemId is appended with '&' because the URL already has a query,
        // and its name is camel-cased to itemId.
        Assert.Equal("/api/v22/?method=items.getItem&itemId=5", (await served).url);
        Assert.True(ok.Success);
        Assert.Equal(5, ok.Data.Id);
        Assert.Equal("x", ok.Data.Name);

        served = Answer(listener, 403, "{\"status\":{\"code\":20,\"subCode\":9,\"message\":\"denied\"},\"data\":null}");
        var post = await service.Post<Item>(url, new { Name = "y" });
        // A POST sends the object's fields as a form body, so Name = "y" arrives as name=y.
        Assert.Equal("name=y", (await served).body);
        Assert.False(post.Success);
        // The backend's code and subCode are mapped alongside the HTTP status, and Data stays
        // null.
        Assert.Equal(403, post.Status.HttpCode);
        Assert.Equal(20, post.Status.BackendErrorCode);
        Assert.Equal(9, post.Status.SubCode);
        Assert.Null(post.Data);

        served = Answer(listener, 200, "not json");
        var broken = await service.Get<Item>(url);
        await served;
        Assert.False(broken.Success);
        // A body that cannot be parsed counts as no response even though the HTTP status was 200,
        // and the exception is kept on the status.
        Assert.Equal(SimpleService.NoResponseCode, broken.Status.HttpCode);
        Assert.NotNull(broken.Status.Exception);
    }

    [Fact]
    public async Task CachedGetOfAnotherQueryAsksTheServerAgain()
    {
        var port = FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var service = new RequestCachingService();
        var url = new AulaUrl(7, $"http://127.0.0.1:{port}/api/v22/?method=items.getItem");

        var served = Answer(listener, 200, "{\"status\":{\"code\":0,\"message\":\"OK\"},\"data\":{\"id\":5,\"name\":\"x\"}}");
        Assert.Equal("x", (await service.GetAndCacheRequest<Item>(url, new { ItemId = 5 })).Data.Name);
        // The first request must be served before Answer is called again, because each call takes
        // only one request.
        await served;
        served = Answer(listener, 200, "{\"status\":{\"code\":0,\"message\":\"OK\"},\"data\":{\"id\":6,\"name\":\"y\"}}");
        Assert.Equal("y", (await service.GetAndCacheRequest<Item>(url, new { ItemId = 6 })).Data.Name);
        // The second request reached the server with itemId=6, so a cached result is not reused
        // when the parameters differ.
        Assert.Equal("/api/v22/?method=items.getItem&itemId=6", (await served).url);
    }
}
