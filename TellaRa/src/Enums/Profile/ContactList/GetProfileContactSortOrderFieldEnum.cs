/*
 * Contact list sort fields: Birthday 0, Name 1, GuardianRolesThenName 2.
 */
namespace TellaRa.Enums.Profile.ContactList;

public enum GetProfileContactSortOrderFieldEnum
{
    Birthday,
    Name,
    GuardianRolesThenName
}
