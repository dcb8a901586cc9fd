/*
 * A page of typed results, together with the reported total hit count.
 */
namespace TellaRa.Models.Web;

public class DataArrayResponse<TDataDetails> where TDataDetails : class
{
	public DataArrayResponse()
	{
	}

	public int TotalHits { get; set; }

	public IEnumerable<TDataDetails> Results { get; set; }
}
