namespace TellaRa.Models.Web;

/// <summary>
/// The reply of a create call: the id of the new entity.
/// </summary>
public class IdWrapperResultModel
{
	public int? Data { get; set; }
}
