/*
 * Options in a comment drop-down: Delete 0, Edit 1 and Report 2.
 */
namespace TellaRa.Enums.Comments;

public enum CommentDropDownEnumeration
{
    Delete,
    Edit,
    Report
}
