/*
 * A response body that carries only an optional WebResponseStatus.
 */
namespace TellaRa.Models.Web;

public class PostResponse
{
	public WebResponseStatus? Status { get; set; }
}
