/*
 * An empty class with only a parameterless constructor.
 */
namespace TellaRa.Services.WebUtils;

public class NullServiceObject
{
    public NullServiceObject()
    {
    }
}
