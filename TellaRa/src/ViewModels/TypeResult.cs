/*
 * Result kinds: a recipient or a resource.
 */
namespace TellaRa.ViewModels
{
	public enum TypeResult
	{
		Recipient,
		Resource
	}
}
