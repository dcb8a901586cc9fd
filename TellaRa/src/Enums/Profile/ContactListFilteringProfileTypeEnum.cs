/*
 * Contact list profile filters, numbered AllChildren 0 through Guardian 4.
 */
namespace TellaRa.Enums.Profile;

public enum ContactListFilteringProfileTypeEnum
{
    AllChildren,
    Boy,
    Girl,
    Employee,
    Guardian
}
