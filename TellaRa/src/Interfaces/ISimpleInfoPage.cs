/*
 * Opens a simple page built from a title and a content string, asynchronously.
 */
namespace TellaRa.Interfaces
{
	using System.Threading.Tasks;
	public interface ISimpleInfoPage
	{
		Task OpenSimplePage(string title, string content);
	}
}
