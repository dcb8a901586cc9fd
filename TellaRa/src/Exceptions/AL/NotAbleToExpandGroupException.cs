/*
 * Exception with no message or data; callers identify the failure by type.
 */
namespace TellaRa.Exceptions.AL;

public class NotAbleToExpandGroupException : System.Exception
{
    public NotAbleToExpandGroupException() : base()
    {
        
    }
    
}
