/*
 * Post list filters, numbered All 0 through OwnPost 6.
 */
namespace TellaRa.Enums.Posts;

public enum PostFilterTypeEnum
{
    All,
    Unread,
    IsImportant,
    FromStaff,
    FromParents,
    FromStudents,
    OwnPost
}
