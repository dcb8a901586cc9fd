/*
 * Exception that carries only a caller-supplied message and no other data.
 */
namespace TellaRa.Exceptions.API;

public class PushAttachmentException : System.Exception
{
    public PushAttachmentException(string message) : base(message)
    {
        
    }
}
