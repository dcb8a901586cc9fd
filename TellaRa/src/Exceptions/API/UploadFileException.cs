/*
 * Exception tagged with a category code; message and inner exception are optional and passed
 * straight to the base.
 */
namespace TellaRa.Exceptions.API;

public class UploadFileException : System.Exception
{
    public enum UploadFileExceptionEnum
    {
        VideoTooLong,
        General,
    }

    #region Constructors

    public UploadFileException(UploadFileExceptionEnum code, string? message = null, System.Exception? innerException = null) : base(
        message, innerException)
    {
        Code = code;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Set only by the constructor, since the setter is private.
    /// </summary>
    public UploadFileExceptionEnum Code { get; private set; }    
    #endregion
}
