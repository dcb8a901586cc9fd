/*
 * Records the outcome of one service call: the request URL, method and bodies, the raw result, and
 * a WebResponseStatus that decides success. Success counts HTTP 0 and 200 as success.
 * SetManualErrorMessage marks a client-side failure, and ToBackendLogString builds a log line from
 * the status or exception. The generic subclass adds typed Data and a list of collected
 * exceptions.
 */
using TellaRa.Utils;

using System.Net;

namespace TellaRa.Models.Web;

public class AulaServiceResponse
{
	private WebResponseStatus _status;
	public AulaUrl? Url;

	public string? HttpMethod;

	public string? RequestBody;

	public string? ResultBody;

	public string? ApiTransactionTrace;

	/// <summary>
	/// A code outside the HTTP range, used to turn a response that counts as successful into a
	/// failed one.
	/// </summary>
	private const int ManualClientErrorCode = 700;

	public AulaServiceResponse()
	{
		_status = new WebResponseStatus();
	}

	public WebResponseStatus Status
	{
		get => _status;
		// Null is replaced by a fresh status and a warning, so readers of Status never get null.
		set
		{
			if (value is null)
			{
				LogUtils.Warn("AulaServiceResponse.Status was set to null, defaulting to new WebResponseStatus()");
				_status = new WebResponseStatus();
				return;
			}
			_status = value;
		}
	}

	public bool Success => Status.HttpCode == 200 || Status.HttpCode == 0;

	public void SetManualErrorMessage(string message)
	{
		// Only a success code is overwritten, so a real HTTP error keeps its code: 404 stays 404,
		// while 200 or 0 becomes 700.
		if (Success)
		{
			Status.HttpCode = ManualClientErrorCode;
		}
		Status.PresentedMessage = message;
	}

	public bool IsExceptionOfType<ExceptionType>()
	{
		return Status.Exception is ExceptionType;
	}
	public bool IsExceptionOfTypeWithMessage<ExceptionType>(string message)
	{
		if (Status.Exception is not ExceptionType) return false;
		var errMessage = Status.Exception.Message;
		return !string.IsNullOrEmpty(errMessage) && errMessage.Contains(message, StringComparison.Ordinal);
	}

	public string ToBackendLogString()
	{
		if (Status.Exception is null)
		{
			if (Url is null)
			{
				return $"Service call failed with HttpStatus {Status.HttpCode}";
			}
			return $"Service call failed with HttpStatus {Status.HttpCode} for endpoint {Url.MethodFromUrl}";
		}

		var log = "Service call failed with an Exception in the client after receiving the response. Exception: "
			  + Status.Exception.GetType().Name;

		if (Status.Exception is HttpRequestException)
		{
			if (Status.Exception.InnerException is WebException webException)
			{
				log += $". Inner WebException with status {webException.Status}";
			}
		}

		return log;
	}
}

public class AulaServiceResponse<T> : AulaServiceResponse
{
	public T? Data { get; set; }
	public List<Exception> ErrorContainer { get; set; } = new List<Exception>();

	public AulaServiceResponse()
	{
		Data = default;
	}
}
