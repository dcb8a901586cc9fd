/*
 * Exception with no message or data, raised only to signal its type.
 */
namespace TellaRa.Exceptions.AL;

public class BlockCommunicationException : System.Exception
{
    public BlockCommunicationException() : base()
    {
        
    }
}
