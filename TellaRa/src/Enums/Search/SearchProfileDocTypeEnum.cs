/*
 * Flag bits for searchable document types, where All is 1 | 2 | 4 = 7.
 */
namespace TellaRa.Enums.Search;

[Flags]
public enum SearchProfileDocTypeEnum
{
    Profile = 1,
    Group = 2,
    CommonInbox = 4,

    All = Profile | Group | CommonInbox
}
