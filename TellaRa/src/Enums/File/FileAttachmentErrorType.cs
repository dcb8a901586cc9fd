/*
 * Reasons a file attachment fails, ending with GenericError as value 3.
 */
namespace TellaRa.Enums.File;

public enum FileAttachmentErrorType
{
    UnsupportedFileType,
    FileSizeTooBig,
    MediaSizeTooBig,
    GenericError
}
