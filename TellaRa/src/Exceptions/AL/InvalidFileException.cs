/*
 * Parameterless exception whose type alone signals the failure; it carries no message.
 */
namespace TellaRa.Exceptions.AL;

public class InvalidFileException : System.Exception
{
    public InvalidFileException(): base()
    {
    }
}
