/*
 * Exception that requires both a message and the inner exception being wrapped.
 */
namespace TellaRa.Exceptions;

public class AulaMissingTokenException : System.Exception
{
    public AulaMissingTokenException(string message, System.Exception innerException) : base(message, innerException)
    {
        
    }
}
