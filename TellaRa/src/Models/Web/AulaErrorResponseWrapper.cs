/*
 * Generic shape of an error response whose Status carries ErrorInformation typed as T.
 */
namespace TellaRa.Models.Web;

public class AulaErrorResponseWrapper<T>
{
	public AulaErrorResponseWrapperStatus<T>? Status { get; set; }
}

public class AulaErrorResponseWrapperStatus<T>
{
	public T? ErrorInformation { get; set; }
}
