/*
 * Exception pairing a message with an integer status code, which stays settable after
 * construction.
 */
namespace TellaRa.Exceptions.API;

public class IsAppDeprecatedException : System.Exception
{
    public IsAppDeprecatedException(string message, int responseStatusCode) : base(message)
    {
        StatusCode = responseStatusCode;
    }

    public int StatusCode { get; set; }
}
