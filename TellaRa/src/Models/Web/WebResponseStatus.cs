/*
 * Status details of a service response. BackendErrorCode maps from JSON "code" and defaults to -1,
 * and PresentedMessage is never serialized.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Web;

public class WebResponseStatus
{
	public int HttpCode { get; set; }
	public string Message { get; set; }

	[JsonProperty("code")]
	public int BackendErrorCode { get; set; } = -1;
	[JsonIgnore]
	public string PresentedMessage { get; set; }
	public int? SubCode { get; set; }

	public string? HtmlContentIfError { get; set; }

	public object? ErrorInformation { get; set; }

	public Exception? Exception { get; set; }
}
