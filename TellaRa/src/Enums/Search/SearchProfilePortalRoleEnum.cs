/*
 * Portal-role flag bits Employee 1 and Child 2, which combine to 3.
 */
namespace TellaRa.Enums.Search;

[Flags]
public enum SearchProfilePortalRoleEnum
{
    Employee = 1,
    Child = 2,
}
