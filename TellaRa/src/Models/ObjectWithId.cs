/*
 * A plain holder of a numeric Id, which can be set directly or through the constructor.
 */
namespace TellaRa.Models;

public class ObjectWithId
{
	public ObjectWithId()
	{
	}

	public ObjectWithId(long id)
	{
		Id = id;
	}

	public long Id { get; set; }
}
