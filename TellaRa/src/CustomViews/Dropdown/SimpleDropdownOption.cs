/*
 * Two dropdown choices, Edit and Delete, fixed at 0 and 1.
 */
namespace TellaRa.CustomViews.Dropdown;

public enum SimpleDropdownOption
{
    Edit = 0,
    Delete = 1
}
