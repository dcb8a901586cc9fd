/*
 * Exception that carries only a caller-supplied message and no other data.
 */
namespace TellaRa.Exceptions.AL;

public class MaximumRetryReachException : System.Exception
{
    public MaximumRetryReachException(string message) : base(message)
    {
    }
}
