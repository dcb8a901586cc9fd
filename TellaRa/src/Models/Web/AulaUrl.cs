/*
 * Holds an endpoint URL and its code. Add returns a new instance whose Url has the parameters
 * appended and whose BaseUrl is the Url from before that Add.
 */
namespace TellaRa.Models.Web;

public class AulaUrl
{
	public string BaseUrl { get; }

	public string Url { get; }
	public int UrlCode { get; }

	public string? MethodFromUrl
	{
		get
		{
			if (BaseUrl is null || !BaseUrl.Contains("method="))
			{
				return BaseUrl;
			}
			// For "x?method=a.b" this gives "a.b".
			return BaseUrl.Split(new[] {"method="}, StringSplitOptions.None)[1];
		}
	}

	public AulaUrl(int code, string url, string? newUrl = null)
	{
		BaseUrl = url;
		Url = newUrl ?? url;
		UrlCode = code;
	}

	public AulaUrl Add(string urlParams)
	{
		return new AulaUrl(UrlCode, Url, Url + urlParams);
	}
}
