/*
 * Post detail more-menu options; ReportPost is the only member, with value 0.
 */
namespace TellaRa.Enums.Posts;

public enum PostDetailMoreMenuEnum
{
    ReportPost
}
